/*
 * Runs the provider's jobs end to end against a real engine: connections, non-queries, parameters
 * of every type, readers with large objects and several results, schema collections, transactions,
 * connection options and strings, data adapters and errors. Subclasses differ only in the
 * connection string. One points at a TCP server shared by the server test collection, the other at
 * an embedded engine under a temporary folder. Helpers build commands whose parameter types follow
 * their values, and they open databases under a random prefix, so each test works in databases of
 * its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Xunit;

namespace Garrovia.Rdm.Tests
{
    /// <summary>
    /// The provider's jobs through RdmConnection, run once over TCP and once in process.
    /// </summary>
    public abstract class AdoJobs
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh prefix of "d" plus
        /// eight hex digits.
        /// </summary>
        protected readonly string myPrefix = "d" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// The connection string of a database, with the CREAT open mode unless extra gives one.
        /// </summary>
        protected abstract string ConnectionString(string database, string extra = "");

        protected RdmConnection Connect(string database, string extra = "")
        {
            // The name passed in is only a suffix; the prefix keeps tests from sharing a database.
            return new RdmConnection(ConnectionString(myPrefix + database, extra));
        }

        protected RdmConnection Open(string database, string extra = "")
        {
            RdmConnection conn = Connect(database, extra);
            conn.Open();
            return conn;
        }

        protected static int Execute(RdmConnection conn, string sql, params object[] values)
        {
            // The command is disposed after the non-query, and its result is the row count the
            // engine reports.
            using (RdmCommand cmd = Command(conn, sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        protected static RdmCommand Command(RdmConnection conn, string sql, params object[] values)
        {
            RdmCommand cmd = new RdmCommand(sql, conn);
            foreach (object value in values)
            {
                // No type is set, so each type is inferred from the value, for example 1 as Int32
                // and a StringReader as Clob. Parameters bind by position to the ? markers.
                cmd.Parameters.Add(new RdmParameter { Value = value });
            }
            return cmd;
        }

        protected static long Count(RdmConnection conn, string table)
        {
            // count(*) comes back boxed as a long, so the unboxing cast needs exactly long.
            return (long)Command(conn, "select count(*) from " + table).ExecuteScalar();
        }

        /// <summary>
        /// 5000 bytes cycling from 0 to 250, long enough to need several chunked GetBytes calls.
        /// </summary>
        public static readonly byte[] Blob = Enumerable.Range(0, 5000).Select(i => (byte)(i % 251)).ToArray();
        /// <summary>
        /// 800 pieces from "clob 0;" to "clob 799;", 7090 characters in all: 10 pieces of 7
        /// characters, 90 of 8 and 700 of 9.
        /// </summary>
        public static readonly string Clob = string.Concat(Enumerable.Range(0, 800).Select(i => "clob " + i + ";"));
        /// <summary>
        /// A timestamp with a millisecond part, so the round trip also checks sub-second precision.
        /// </summary>
        public static readonly DateTime Stamp = new DateTime(2024, 2, 29, 23, 59, 58, 250);

        /// <summary>
        /// A table with a column of each type, a row with a parameter of each RdmType (id 1) and a
        /// row of nulls (id 2).
        /// </summary>
        protected static void CreateTyped(RdmConnection conn)
        {
            // One column per provider type, in the same order as the types array and each row's
            // values below.
            Execute(conn, "create table typed (id int primary key, rid bigint, ansi varchar(20), str nvarchar(20), bin varbinary(16), " +
                "b boolean, i8 tinyint, i16 smallint, i64 bigint, f real, d double, m decimal(12,3), dt date, tm time, ts timestamp, " +
                "bl blob, cl clob, g uuid)");
            // One command runs for both rows, with only the values changed between runs.
            RdmCommand cmd = new RdmCommand("insert into typed values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", conn);
            object[][] rows =
            {
                new object[] { 1, 99L, "ansi", "wide \u00e9", new byte[] { 1, 2, 3 }, true, (sbyte)-8, (short)-16, 64L, 1.5f, 2.25, 12.345m,
                    Stamp.Date, new DateTime(1, 1, 1, 12, 34, 56, 500), Stamp, new MemoryStream(Blob), new StringReader(Clob),
                    new Guid("00112233-4455-6677-8899-aabbccddeeff") },
                new object[] { 2, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null },
            };
            // The types are set explicitly, so they stay fixed as the values change, and row 2's
            // nulls are sent as nulls whatever the type.
            RdmType[] types = { RdmType.Int32, RdmType.Rowid, RdmType.AnsiString, RdmType.String, RdmType.Binary, RdmType.Boolean,
                RdmType.SByte, RdmType.Int16, RdmType.Int64, RdmType.Single, RdmType.Double, RdmType.Decimal, RdmType.Date,
                RdmType.Time, RdmType.Timestamp, RdmType.Blob, RdmType.Clob, RdmType.Guid };
            foreach (RdmType type in types)
            {
                cmd.Parameters.Add(new RdmParameter { RdmType = type });
            }
            // The statement is prepared once, before any value is set, and then run twice, which
            // checks that values assigned afterwards are the ones sent.
            cmd.Prepare();
            foreach (object[] row in rows)
            {
                for (int i = 0; i < row.Length; i++)
                {
                    // Parameters are overwritten in place by index, so the RdmType each one was
                    // given above stays fixed.
                    cmd.Parameters[i].Value = row[i];
                }
                // Each insert must report exactly one row.
                Assert.Equal(1, cmd.ExecuteNonQuery());
            }
        }

        [Fact]
        public void ConnectionsOpenCloseAndChangeDatabase()
        {
            RdmConnection conn = Connect("first");
            List<ConnectionState> states = new List<ConnectionState>();
            // Records each state change so the test can check which transitions raise the event.
            conn.StateChange += (sender, e) => states.Add(e.CurrentState);
            conn.Open();
            Assert.Equal(ConnectionState.Open, conn.State);
            Execute(conn, "create table only_first (id int)");
            // The new database name needs the prefix too, because ChangeDatabase takes the full
            // name.
            conn.ChangeDatabase(myPrefix + "second");
            Assert.Equal(myPrefix + "second", conn.Database);
            // The table created in the first database cannot be seen after the switch, which shows
            // that the connection really changed database.
            RdmException e = Assert.Throws<RdmException>(() => Execute(conn, "select * from only_first"));
            Assert.Equal(RsqlErrorCode.eTABNOTFOUND, e.RsqlErrorCode);
            conn.Close();
            Assert.Equal(ConnectionState.Closed, conn.State);
            // Only Open and Close raise StateChange; ChangeDatabase raises none.
            Assert.Equal(new[] { ConnectionState.Open, ConnectionState.Closed }, states);
        }

        [Fact]
        public void NonQueriesReportTheirRowCounts()
        {
            using (RdmConnection conn = Open("nonquery"))
            {
                // A create reports 0 rows, and a multi-row insert then reports both of its rows.
                Assert.Equal(0, Execute(conn, "create table t (id int primary key, name varchar(10))"));
                Assert.Equal(2, Execute(conn, "insert into t values (1, 'a'), (2, 'b')"));
                Assert.Equal(2, Execute(conn, "update t set name = 'c'"));
                // The id goes in as an Int32 parameter inferred from the value 1.
                Assert.Equal(1, Execute(conn, "delete from t where id = ?", 1));
                Assert.Equal(1L, Count(conn, "t"));
            }
        }

        [Fact]
        public void ParametersOfEachTypeGoInAndComeBack()
        {
            using (RdmConnection conn = Open("params"))
            {
                CreateTyped(conn);
                using (RdmDataReader reader = Command(conn, "select * from typed order by id").ExecuteReader())
                {
                    Assert.True(reader.Read());
                    object[] values = new object[reader.FieldCount];
                    // GetValues returns how many of the 18 columns it copied.
                    Assert.Equal(18, reader.GetValues(values));
                    // Values come back with the .NET types they went in with. The blob and clob
                    // come back whole as byte[] and string, not as the stream and reader that sent
                    // them, and the time value compares equal down to its milliseconds.
                    Assert.Equal(new object[] { 1, 99L, "ansi", "wide \u00e9", new byte[] { 1, 2, 3 }, true, (sbyte)-8, (short)-16, 64L,
                        1.5f, 2.25, 12.345m, Stamp.Date, new DateTime(1, 1, 1, 12, 34, 56, 500), Stamp, Blob, Clob,
                        new Guid("00112233-4455-6677-8899-aabbccddeeff") }, values);
                    Assert.True(reader.Read());
                    reader.GetValues(values);
                    // Every column except the id comes back as DBNull.
                    Assert.All(values.Skip(1), v => Assert.Equal(DBNull.Value, v));
                    Assert.False(reader.Read());
                }

                // A stored-procedure command names the routine in CommandText and passes its
                // argument as a named parameter.
                RdmCommand proc = new RdmCommand("json_each", conn) { CommandType = CommandType.StoredProcedure };
                proc.Parameters.Add(new RdmParameter { ParameterName = "json", Value = "[1,2,3]" });
                using (RdmDataReader reader = proc.ExecuteReader())
                {
                    List<object> seen = new List<object>();
                    while (reader.Read())
                    {
                        seen.Add(reader["value"]);
                    }
                    // The JSON numbers come back as longs.
                    Assert.Equal(new object[] { 1L, 2L, 3L }, seen);
                }

                // A surrogate pair that falls across the clob's 1024-character chunks stays whole.
                string split = new string('a', 1023) + "\U0001F600b";
                // 'a' fills indexes 0 to 1022, so the surrogate pair sits at 1023 and 1024, with
                // one half in each chunk. The StringReader makes the inferred type Clob.
                Execute(conn, "update typed set cl = ? where id = 2", new StringReader(split));
                // The plain string is compared as a parameter, so the count is 1 only if the
                // stored text kept the pair intact.
                Assert.Equal(1L, Command(conn, "select count(*) from typed where cl = ?", split).ExecuteScalar());
            }
        }

        [Fact]
        public void ReadersGiveTypedValuesLargeObjectsAndSeveralResults()
        {
            using (RdmConnection conn = Open("reader"))
            {
                CreateTyped(conn);
                // The column list picks a column for each typed getter used below, plus the blob
                // and clob at ordinals 10 and 11.
                using (RdmDataReader reader = Command(conn, "select id, b, i16, i64, d, m, dt, ts, g, str, bl, cl from typed order by id").ExecuteReader())
                {
                    Assert.True(reader.HasRows);
                    Assert.True(reader.Read());
                    Assert.Equal(1, reader.GetInt32(0));
                    Assert.True(reader.GetBoolean(1));
                    Assert.Equal(-16, reader.GetInt16(2));
                    Assert.Equal(64L, reader.GetInt64(3));
                    Assert.Equal(2.25, reader.GetDouble(4));
                    Assert.Equal(12.345m, reader.GetDecimal(5));
                    Assert.Equal(Stamp.Date, reader.GetDateTime(6));
                    Assert.Equal(Stamp, reader.GetDateTime(7));
                    Assert.Equal(new Guid("00112233-4455-6677-8899-aabbccddeeff"), reader.GetGuid(8));
                    // The lookup asks for "STR" while the column is named "str", so the test
                    // expects a match that ignores case.
                    Assert.Equal("wide \u00e9", reader.GetString(reader.GetOrdinal("STR")));
                    // A null buffer asks only for the length, 5000.
                    Assert.Equal(Blob.Length, reader.GetBytes(10, 0, null, 0, 0));
                    byte[] bytes = new byte[Blob.Length];
                    // Reads in slices of at most 700 bytes: seven full slices, then a last one of
                    // 100. Each call's return moves the offset on, and the loop relies on it being
                    // positive.
                    for (int offset = 0; offset < bytes.Length; )
                    {
                        offset += (int)reader.GetBytes(10, offset, bytes, offset, Math.Min(700, bytes.Length - offset));
                    }
                    Assert.Equal(Blob, bytes);
                    char[] chars = new char[Clob.Length];
                    // The same approach with 300-character slices: 7090 characters take 23 full
                    // slices and a final one of 190.
                    for (int offset = 0; offset < chars.Length; )
                    {
                        offset += (int)reader.GetChars(11, offset, chars, offset, Math.Min(300, chars.Length - offset));
                    }
                    Assert.Equal(Clob, new string(chars));
                    // A large object's value reads whole however often it is asked for.
                    Assert.Equal(Blob, reader.GetValue(10));
                    Assert.Equal(Blob, reader.GetValue(10));
                    Assert.Equal(Clob, reader.GetString(11));
                    Assert.Equal(Clob, reader.GetString(11));
                    Assert.Equal(typeof(decimal), reader.GetFieldType(5));
                    // A decimal column reports the engine type name BCD while its field type is
                    // decimal.
                    Assert.Equal("BCD", reader.GetDataTypeName(5));
                    Assert.Throws<IndexOutOfRangeException>(() => reader.GetOrdinal("nothing"));

                    Assert.True(reader.Read());
                    // Ordinals 1 to 11 of the null row are all DBNull.
                    Assert.All(Enumerable.Range(1, 11), i => Assert.True(reader.IsDBNull(i)));
                    Assert.False(reader.Read());
                    // A select reports -1 rows affected.
                    Assert.Equal(-1, reader.RecordsAffected);

                    // Schema rows keep the select list's order and lowercase names; row 8 is the
                    // uuid column and row 11 the clob.
                    DataTable schema = reader.GetSchemaTable();
                    Assert.Equal(new[] { "id", "b", "i16", "i64", "d", "m", "dt", "ts", "g", "str", "bl", "cl" },
                        schema.Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
                    Assert.Equal(typeof(Guid), schema.Rows[8]["DataType"]);
                    Assert.Equal("typed", schema.Rows[0]["BaseTableName"]);
                    Assert.Equal(true, schema.Rows[11]["IsLong"]);
                }

                Assert.Equal(2L, Command(conn, "select count(*) from typed").ExecuteScalar());
                Execute(conn, "create table wide (w nclob)");
                Execute(conn, "insert into wide values (?)", Clob);
                using (RdmDataReader reader = Command(conn, "select w from wide").ExecuteReader())
                {
                    Assert.True(reader.Read());
                    // An nclob column reports WCLOB and reads back as the same string twice.
                    Assert.Equal("WCLOB", reader.GetDataTypeName(0));
                    Assert.Equal(Clob, reader.GetString(0));
                    Assert.Equal(Clob, reader.GetString(0));
                }
                // A surrogate pair across the 1024-character chunks reads back whole, narrow and wide.
                string split = new string('a', 1023) + "\U0001F33Ftail";
                // 'a' again fills indexes 0 to 1022, so the pair lies across the chunk boundary;
                // one column is narrow and the other wide.
                Execute(conn, "create table pair (c clob, w nclob)");
                RdmCommand insert = new RdmCommand("insert into pair values (?, ?)", conn);
                // The type is set to Clob explicitly, so the string value goes through a
                // StringReader.
                insert.Parameters.Add(new RdmParameter { RdmType = RdmType.Clob, Value = split });
                insert.Parameters.Add(new RdmParameter { RdmType = RdmType.Clob, Value = split });
                insert.ExecuteNonQuery();
                // ExecuteScalar on the clob column returns the whole string.
                Assert.Equal(split, Command(conn, "select c from pair").ExecuteScalar());
                using (RdmDataReader reader = Command(conn, "select w from pair").ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(split, reader.GetString(0));
                }
                // A non-query run through ExecuteReader still reports its row count, 2, in
                // RecordsAffected.
                using (RdmDataReader reader = Command(conn, "update typed set i16 = 5").ExecuteReader())
                {
                    Assert.Equal(2, reader.RecordsAffected);
                }
                // Two statements separated by a semicolon give two results, read one after the
                // other with NextResult.
                using (RdmDataReader reader = Command(conn, "select id, i16 from typed where id = 1; select count(*) from typed").ExecuteReader())
                {
                    Assert.Equal(2, reader.FieldCount);
                    Assert.True(reader.Read());
                    Assert.Equal(new object[] { 1, (short)5 }, new[] { reader.GetValue(0), reader.GetValue(1) });
                    Assert.False(reader.Read());
                    Assert.True(reader.NextResult());
                    Assert.Equal(1, reader.FieldCount);
                    Assert.True(reader.Read());
                    Assert.Equal(2L, reader.GetValue(0));
                    // NextResult gives false after the last result.
                    Assert.False(reader.NextResult());
                }
                // The update comes first and gives a result with no columns, and NextResult moves
                // on to the select.
                using (RdmDataReader reader = Command(conn, "update typed set i16 = i16 where id = 1; select id, i16, ansi from typed where id = 1").ExecuteReader())
                {
                    Assert.Equal(0, reader.FieldCount);
                    Assert.True(reader.NextResult());
                    Assert.Equal(3, reader.FieldCount);
                    Assert.True(reader.Read());
                    Assert.Equal(new object[] { 1, (short)5, "ansi" }, new[] { reader.GetValue(0), reader.GetValue(1), reader.GetValue(2) });
                    Assert.False(reader.NextResult());
                }
            }
        }

        [Fact]
        public void SchemaCollectionsDescribeTheDatabase()
        {
            using (RdmConnection conn = Open("schema"))
            {
                Execute(conn, "create table dept (id int primary key, name varchar(20))");
                Execute(conn, "create table emp (id int primary key, dept_id int references dept(id), name varchar(20))");
                Execute(conn, "create index emp_name on emp(name)");

                // GetSchema with no name lists the metadata collections, of which there are eight.
                Assert.Equal(8, conn.GetSchema().Rows.Count);
                DataTable tables = conn.GetSchema(RdmMetaDataCollectionNames.Tables);
                // Only the two tables created here are listed, in name order.
                Assert.Equal(new[] { "dept", "emp" }, tables.Rows.Cast<DataRow>().Select(r => (string)r["TableName"]));
                // DatabaseName holds the full prefixed name.
                Assert.Equal(myPrefix + "schema", tables.Rows[0]["DatabaseName"]);
                // The second restriction is a table-name pattern with % as the wildcard, so "em%"
                // matches only emp.
                Assert.Single(conn.GetSchema(RdmMetaDataCollectionNames.Tables, new[] { null, "em%" }).Rows);
                // Two columns from dept and three from emp.
                Assert.Equal(5, conn.GetSchema(RdmMetaDataCollectionNames.Columns).Rows.Count);
                DataTable columns = conn.GetSchema(RdmMetaDataCollectionNames.Columns, new[] { null, "emp" });
                Assert.Equal(new[] { "id", "dept_id", "name" }, columns.Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
                Assert.Equal("System.Int32", columns.Rows[1]["DataType"]);
                Assert.Equal(3, conn.GetSchema(RdmMetaDataCollectionNames.Indexes).Rows.Count);
                // Restricting to table emp, with "False" as the fourth restriction, leaves a
                // single index.
                Assert.Single(conn.GetSchema(RdmMetaDataCollectionNames.Indexes, new[] { null, "emp", null, "False" }).Rows);
                Assert.Equal(3, conn.GetSchema(RdmMetaDataCollectionNames.IndexColumns).Rows.Count);
                DataRow fk = conn.GetSchema(RdmMetaDataCollectionNames.ForeignKeys).Rows.Cast<DataRow>().Single();
                Assert.Equal("dept", fk["PrimaryKeyTableName"]);
                // The one foreign key has the single column dept_id.
                Assert.Equal("dept_id", conn.GetSchema(RdmMetaDataCollectionNames.ForeignKeyColumns).Rows.Cast<DataRow>().Single()["ColumnName"]);
                DataTable types = conn.GetSchema(RdmMetaDataCollectionNames.DataTypes);
                Assert.Contains(types.Rows.Cast<DataRow>(), r => (string)r["TypeName"] == "BLOB" && (string)r["DataType"] == "System.Byte[]");
            }
        }

        [Fact]
        public void TransactionsCommitRollBackAndKeepTheirNames()
        {
            using (RdmConnection conn = Open("trans"))
            {
                Execute(conn, "create table t (id int)");
                // BeginTransaction with no level gives an update transaction, and Commit keeps its
                // insert.
                RdmTransaction tx = conn.BeginTransaction();
                Execute(conn, "insert into t values (1)");
                tx.Commit();
                tx = conn.BeginTransaction();
                Execute(conn, "insert into t values (2)");
                // The second insert is rolled back, so the count stays at 1.
                tx.Rollback();
                Assert.Equal(1L, Count(conn, "t"));

                tx = conn.BeginTransaction("named");
                Execute(conn, "insert into t values (3)");
                // A wrong name throws ArgumentException and leaves the transaction open, so the
                // right name can still commit it.
                Assert.Throws<ArgumentException>(() => tx.Commit("other"));
                tx.Commit("named");
                Assert.Equal(2L, Count(conn, "t"));

                // Snapshot begins a read transaction: reads work and writes fail with eREADONLY.
                tx = conn.BeginTransaction(IsolationLevel.Snapshot);
                Assert.Equal(2L, Count(conn, "t"));
                RdmException e = Assert.Throws<RdmException>(() => Execute(conn, "insert into t values (4)"));
                Assert.Equal(RsqlErrorCode.eREADONLY, e.RsqlErrorCode);
                tx.Commit();

                // This transaction is never committed, so leaving the using block discards row 5,
                // as the final check shows.
                conn.BeginTransaction();
                Execute(conn, "insert into t values (5)");
            }
            // With AutoCommit off, the data committed earlier is still there: rows 1 and 3.
            using (RdmConnection conn = Open("trans", "AutoCommit=false"))
            {
                Assert.Equal(2L, Count(conn, "t"));
                RdmTransaction tx = conn.BeginTransaction();
                Execute(conn, "insert into t values (6)");
                tx.Commit();
                // Outside an explicit transaction and with AutoCommit off, this insert is not kept
                // once the connection is disposed.
                Execute(conn, "insert into t values (7)");
            }
            using (RdmConnection conn = Open("trans"))
            {
                // Only committed rows remain: 2 was rolled back, 4 refused, and 5 and 7 never
                // committed.
                Assert.Equal(new object[] { 1, 3, 6 }, Values(conn, "select id from t order by id"));
            }
        }

        protected static List<object> Values(RdmConnection conn, string sql)
        {
            List<object> values = new List<object>();
            using (RdmDataReader reader = Command(conn, sql).ExecuteReader())
            {
                while (reader.Read())
                {
                    values.Add(reader.GetValue(0));
                }
            }
            return values;
        }

        [Fact]
        public void OptionsReachTheEngine()
        {
            // Options from the connection string are then changed through properties, both before
            // and after Open.
            using (RdmConnection conn = Connect("options", "LockTimeout=0;SnapshotMode=true;AutoCommit=false"))
            {
                // Set while closed, then set to 0 after Open, so the insert below fails at once
                // instead of waiting.
                conn.LockTimeout = 1;
                conn.Open();
                conn.LockTimeout = 0;
                conn.SnapshotMode = false;
                conn.AutoCommit = true;
                Execute(conn, "create table t (id int)");
                using (RdmConnection other = Open("options"))
                {
                    // The second connection's open update transaction holds the table while its
                    // insert is uncommitted.
                    other.BeginTransaction();
                    Execute(other, "insert into t values (1)");
                    // With a lock timeout of 0 the blocked insert fails with eSQL_TIMEOUT.
                    RdmException busy = Assert.Throws<RdmException>(() => Execute(conn, "insert into t values (2)"));
                    Assert.Equal(RsqlErrorCode.eSQL_TIMEOUT, busy.RsqlErrorCode);
                }
                // On an open connection a negative timeout is refused as an RdmException, while an
                // unusable date separator is refused as an ArgumentException.
                Assert.Throws<RdmException>(() => conn.LockTimeout = -1);
                Assert.Throws<ArgumentException>(() => conn.DateSeparator = '.');
            }
            // The same negative timeout given in the connection string makes Open fail.
            RdmConnection refused = Connect("options", "LockTimeout=-5");
            Assert.Throws<RdmException>(() => refused.Open());
            // Close on a connection whose Open failed is expected not to throw.
            refused.Close();
        }

        [Fact]
        public void ConnectionStringsAreComposedAndRefused()
        {
            // Properties set on the builder are written into its connection string.
            RdmConnectionStringBuilder built = new RdmConnectionStringBuilder(ConnectionString(myPrefix + "built"));
            built.LockTimeout = 3;
            built.DateFormat = RdmDateFormat.RDM_YYYYMMDD;
            using (RdmConnection conn = new RdmConnection(built.ConnectionString))
            {
                conn.Open();
                Assert.Equal(3, conn.LockTimeout);
                // The open connection's string parses back to the same host, port, database, open
                // mode and timeout, with AutoCommit at its default of true.
                RdmConnectionStringBuilder parsed = new RdmConnectionStringBuilder(conn.ConnectionString);
                Assert.Equal(built.Host, parsed.Host);
                Assert.Equal(built.Port, parsed.Port);
                Assert.Equal(myPrefix + "built", parsed.Database);
                Assert.Equal(RdmOpenMode.OPEN_SHARED_CREAT, parsed.OpenMode);
                Assert.Equal(3, parsed.LockTimeout);
                Assert.True(parsed.AutoCommit);

                // GetFactory on a connection returns the provider's single instance, and the
                // factory's command and parameter work like the Rdm classes they create.
                DbProviderFactory factory = DbProviderFactories.GetFactory(conn);
                Assert.Same(RdmProviderFactory.Instance, factory);
                DbCommand cmd = factory.CreateCommand();
                cmd.Connection = conn;
                cmd.CommandText = "select ? + 1";
                DbParameter p = factory.CreateParameter();
                p.Value = 41;
                cmd.Parameters.Add(p);
                // The int 41 plus 1 comes back as the long 42.
                Assert.Equal(42L, cmd.ExecuteScalar());
            }

            RdmConnection closed = new RdmConnection(built.ConnectionString);
            // A port that is not a number and an unknown key are both refused.
            Assert.Throws<ArgumentException>(() => closed.ConnectionString = "Port=abc");
            Assert.Throws<ArgumentException>(() => closed.ConnectionString = "Colour=red");
            // The refused strings leave the earlier connection string and its timeout in place.
            Assert.Equal(built.ConnectionString, closed.ConnectionString);
            Assert.Equal(3, closed.LockTimeout);
        }

        [Fact]
        public void ADataAdapterFillsAndWritesBack()
        {
            using (RdmConnection conn = Open("adapter"))
            {
                Execute(conn, "create table t (id int primary key, name varchar(10))");
                Execute(conn, "insert into t values (1, 'one'), (2, 'two')");
                RdmDataAdapter adapter = new RdmDataAdapter(new RdmCommand("select id, name from t order by id", conn));
                adapter.InsertCommand = Bound(conn, "insert into t (id, name) values (?, ?)", "id", "name");
                adapter.UpdateCommand = Bound(conn, "update t set name = ? where id = ?", "name", "id");
                adapter.DeleteCommand = Bound(conn, "delete from t where id = ?", "id");
                List<StatementType> updating = new List<StatementType>(), updated = new List<StatementType>();
                adapter.RowUpdating += (sender, e) => updating.Add(e.StatementType);
                adapter.RowUpdated += (sender, e) => updated.Add(e.StatementType);

                DataTable table = new DataTable();
                // Fill returns the 2 rows it loaded.
                Assert.Equal(2, adapter.Fill(table));
                table.Rows[0]["name"] = "uno";
                table.Rows[1].Delete();
                table.Rows.Add(3, "three");
                // One modified, one deleted and one added row make 3 updates, run in the table's
                // row order.
                Assert.Equal(3, adapter.Update(table));
                // RowUpdating and RowUpdated each fire once per row, in the same order.
                Assert.Equal(new[] { StatementType.Update, StatementType.Delete, StatementType.Insert }, updating);
                Assert.Equal(updating, updated);

                DataTable again = new DataTable();
                adapter.Fill(again);
                Assert.Equal(new[] { "1 uno", "3 three" }, again.Rows.Cast<DataRow>().Select(r => r["id"] + " " + r["name"]));
            }
        }

        /// <summary>
        /// Builds a command whose parameters take their values from columns of the changed row, in
        /// the order of the ? markers.
        /// </summary>
        private static RdmCommand Bound(RdmConnection conn, string sql, params string[] columns)
        {
            RdmCommand cmd = new RdmCommand(sql, conn);
            foreach (string column in columns)
            {
                // Each parameter starts with the row's original value, which is what a key in a
                // where clause needs.
                cmd.Parameters.Add(new RdmParameter { SourceColumn = column, SourceVersion = DataRowVersion.Original });
            }
            // For update and insert the first parameter is a new value, so it switches to Current.
            if (sql.StartsWith("update") || sql.StartsWith("insert"))
            {
                cmd.Parameters[0].SourceVersion = DataRowVersion.Current;
                // The last parameter is a new value for insert and the key for update. For
                // example, in update t set name = ? where id = ?, name is Current and id Original.
                // For insert, id and name are both Current, and for delete, id stays Original.
                cmd.Parameters[columns.Length - 1].SourceVersion = sql.StartsWith("insert") ? DataRowVersion.Current : DataRowVersion.Original;
            }
            return cmd;
        }

        [Fact]
        public void ErrorsReachTheUser()
        {
            using (RdmConnection conn = Open("errors"))
            {
                // A misspelled keyword gives eSYNTAX, with SQLSTATE 42000 and a message containing
                // "Syntax error".
                RdmException e = Assert.Throws<RdmException>(() => Execute(conn, "create tabel t (id int)"));
                Assert.Equal(RsqlErrorCode.eSYNTAX, e.RsqlErrorCode);
                Assert.Equal("42000", e.SqlState);
                Assert.Contains("Syntax error", e.Message);
                Execute(conn, "create table t (id int primary key)");
                Execute(conn, "insert into t values (1)");
                // Inserting the same key again, here through a parameter, gives eDUPLICATE.
                e = Assert.Throws<RdmException>(() => Execute(conn, "insert into t values (?)", 1));
                Assert.Equal(RsqlErrorCode.eDUPLICATE, e.RsqlErrorCode);
                conn.Close();
                // After Close, a command fails with eCONNNOTOPEN.
                e = Assert.Throws<RdmException>(() => Execute(conn, "select * from t"));
                Assert.Equal(RsqlErrorCode.eCONNNOTOPEN, e.RsqlErrorCode);
            }
            // A database that can't be opened fails the Open, and the connection stays closed.
            using (RdmConnection conn = Connect("missing", "OpenMode=OPEN_SHARED"))
            {
                // With OPEN_SHARED given in place of the CREAT mode, a database that does not
                // exist gives eNODB.
                RdmException e = Assert.Throws<RdmException>(() => conn.Open());
                Assert.Equal(RsqlErrorCode.eNODB, e.RsqlErrorCode);
                Assert.Equal(ConnectionState.Closed, conn.State);
            }
        }
    }

    /// <summary>
    /// Tests in the server collection share one RdmServer, received through the constructor.
    /// </summary>
    [Collection("server")]
    public class AdoJobsOverTcp : AdoJobs
    {
        private readonly RdmServer myServer;

        public AdoJobsOverTcp(RdmServer server)
        {
            myServer = server;
        }

        protected override string ConnectionString(string database, string extra = "")
        {
            // Connects to the shared server on localhost at its port, with the CREAT open mode
            // placed before any extra settings.
            return "Host=localhost;Port=" + myServer.Port + ";Database=" + database + ";OpenMode=OPEN_SHARED_CREAT;" + extra;
        }
    }

    public class AdoJobsInProcess : AdoJobs, IDisposable
    {
        /// <summary>
        /// Each instance, and so each test, gets its own temporary document root.
        /// </summary>
        private readonly string myRoot = Directory.CreateTempSubdirectory("rdmlocal").FullName;

        protected override string ConnectionString(string database, string extra = "")
        {
            // Host=local with TfsTypeEmbed runs the engine in process, keeping the databases under
            // the temporary root.
            return "Host=local;DocumentRoot=" + myRoot + ";TfsType=TfsTypeEmbed;Database=" + database + ";OpenMode=OPEN_SHARED_CREAT;" + extra;
        }

        /// <summary>
        /// Deletes the temporary root and every database under it after the test.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(myRoot, true);
        }
    }
}
