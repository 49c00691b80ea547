/*
 * Runs one scripted job against any Rsql connection, so the in-process and TCP tests exercise the
 * same calls. CreateItemTable builds a nine-column table and inserts two rows using one parameter
 * of each kind. Run then reads the rows back with their column descriptions and checks rollback,
 * savepoint and commit behaviour, cursor names and errors. It ends by freeing the statement.
 */
using System;
using System.IO;
using System.Linq;
using Garrovia.Rdm.Sql;
using Xunit;

namespace Garrovia.Rdm.Tests
{
    /// <summary>
    /// The RSQL-layer job, the same through RsqlLocal and RsqlTCP.
    /// </summary>
    public static class RsqlJob
    {
        /// <summary>
        /// 3000 bytes, where the cast keeps only the low byte of i * 7.
        /// </summary>
        public static readonly byte[] Blob = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        /// <summary>
        /// 500 lines of 7 to 9 characters each, 4390 characters in all.
        /// </summary>
        public static readonly string Clob = string.Concat(Enumerable.Range(0, 500).Select(i => "line " + i + "\n"));

        public static RsqlStatement CreateItemTable(Rsql sql)
        {
            sql.AutoCommit = true;
            RsqlStatement stmt = sql.CreateStatement();
            stmt.ExecDirect("create table item (id int primary key, name varchar(20), price decimal(10,2), made date, " +
                "seen timestamp, tag uuid, data blob, notes clob, extra varchar(10))");
            stmt.Prepare("insert into item values (?, ?, ?, ?, ?, ?, ?, ?, ?)");
            Assert.Equal(9, stmt.ParameterCount);
            for (int i = 1; i <= 2; i++)
            {
                // Row i gets price -12.5 × i and a made date of 27 + i February 2024, so row 2
                // falls on the leap day; the last column is bound as SQL null.
                stmt.Execute(new RsqlParameter[]
                {
                    new RsqlIntParameter(stmt, "id", i),
                    new RsqlStringParameter(stmt, "name", "name " + i),
                    new RsqlDecimalParameter(stmt, "price", -12.5m * i),
                    new RsqlDateParameter(stmt, "made", new DateTime(2024, 2, 27 + i)),
                    new RsqlTimestampParameter(stmt, "seen", new DateTime(2020, 1, i, 10, 20, 30, 400)),
                    new RsqlGuidParameter(stmt, "tag", Tag(i)),
                    new RsqlBlobParameter(stmt, "data", new MemoryStream(Blob)),
                    new RsqlClobParameter(stmt, "notes", new StringReader(Clob)),
                    new RsqlNullParameter(stmt, "extra"),
                });
                Assert.Equal(1UL, stmt.RowCount);
            }
            // The statement stays open for callers, which reuse it for later ExecDirect calls.
            return stmt;
        }

        public static Guid Tag(int i)
        {
            // Only a single-digit i keeps the first group at eight hex digits; i = 10 would give
            // nine, and the Guid constructor would throw.
            return new Guid("0102030" + i + "-0506-0708-090a-0b0c0d0e0f10");
        }

        public static void Run(Rsql sql)
        {
            RsqlStatement stmt = CreateItemTable(sql);

            stmt.ExecDirect("select id, name, price, made, seen, tag, data, notes, extra from item order by id");
            Assert.Equal(9, stmt.ColumnCount);
            // Column descriptions are numbered from 1, so 2 is name, whereas the row values below
            // are indexed from 0.
            RsqlDescriptor name = stmt.DescribeCol(2);
            Assert.Equal("name", name.ColumnName);
            Assert.Equal(SqlType.tVARCHAR, name.ColumnType);
            Assert.Equal("item", name.TableName);
            Assert.Equal(new[] { SqlType.tINT32, SqlType.tBCD, SqlType.tDATE, SqlType.tTIMESTAMP, SqlType.tUUID, SqlType.tBLOB, SqlType.tCLOB },
                new[] { 1, 3, 4, 5, 6, 7, 8 }.Select(n => stmt.DescribeCol(n).ColumnType));
            Assert.Equal("notes", stmt.DescribeCol(8).ColumnName);

            for (int i = 1; i <= 2; i++)
            {
                RsqlRow row = stmt.Fetch();
                Assert.Equal(i, row[0].AsInt32());
                Assert.Equal("name " + i, row[1].AsString());
                Assert.Equal(-12.5m * i, row[2].AsDecimal());
                Assert.Equal(new DateTime(2024, 2, 27 + i), row[3].AsDate());
                Assert.Equal(new DateTime(2020, 1, i, 10, 20, 30, 400), row[4].AsTimestamp());
                Assert.Equal(Tag(i), row[5].AsGuid());
                Assert.Equal(Blob, row[6].AsBytes());
                Assert.Equal(Clob, row[7].AsString());
                Assert.True(row[8].Null);
            }
            Assert.Null(stmt.Fetch());
            stmt.Close();

            // An explicit update transaction is used even though AutoCommit is on; rolling it back
            // leaves row 2 in place, which the second Fetch after the commit confirms.
            sql.BeginUpdate("t1");
            Assert.Equal(TransactionType.transTypeUpdate, sql.TransStatus);
            stmt.ExecDirect("delete from item where id = 2");
            sql.Rollback(TransactionType.transTypeUpdate);
            Assert.Equal(TransactionType.transTypeNone, sql.TransStatus);
            sql.BeginUpdate("t2");
            stmt.ExecDirect("update item set name = 'kept' where id = 1");
            sql.CreateSavePoint("sp");
            stmt.ExecDirect("update item set name = 'lost' where id = 1");
            // Rolling back to sp undoes only the 'lost' update, so the commit keeps 'kept'.
            sql.RollbackToSavePoint("sp");
            sql.ReleaseSavePoint("sp");
            sql.Commit(TransactionType.transTypeUpdate);
            stmt.ExecDirect("select name from item order by id");
            Assert.Equal("kept", stmt.Fetch()[0].AsString());
            Assert.NotNull(stmt.Fetch());
            stmt.Close();

            Assert.False(string.IsNullOrEmpty(stmt.GetCursorName()));
            stmt.SetCursorName("items");
            Assert.Equal("items", stmt.GetCursorName());

            // A misspelled keyword reports eSYNTAX and leaves the message text on the connection.
            RdmException e = Assert.Throws<RdmException>(() => stmt.ExecDirect("selec id from item"));
            Assert.Equal(RsqlErrorCode.eSYNTAX, e.RsqlErrorCode);
            Assert.Contains("syntax error", sql.ErrorMsgInfo);
            stmt.Free();
            // Once freed, the statement can no longer run SQL.
            Assert.Throws<RdmException>(() => stmt.ExecDirect("select 1"));
        }
    }
}
