/*
 * Turns the fetched rows of a command into DbDataReader values, working one result set at a time.
 * The first row of each result is fetched up front, so HasRows is known before the first Read;
 * Read hands out that row and only then calls Fetch. Column descriptions are requested lazily and
 * cached per result. The type mappings in typeOf, GetValue and GetDateTime line up, so
 * GetFieldType matches the type GetValue returns. Close gives up the command's reader slot and can
 * close the connection too.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Garrovia.Rdm.Sql;

namespace Garrovia.Rdm
{
    /// <summary>
    /// Reads the rows of an executed <see cref="RdmCommand"/>, one result after another.
    /// </summary>
    public sealed class RdmDataReader : DbDataReader
    {
        private RdmCommand myCommand;
        private CommandBehavior myBehavior;
        private RsqlRow myRow;
        /// <summary>
        /// Holds the row fetched ahead by startResult until the first Read takes it.
        /// </summary>
        private RsqlRow myFirstRow;
        /// <summary>
        /// Per-result cache of column descriptions, filled on first use by descriptor.
        /// </summary>
        private RsqlDescriptor[] myDescriptors;
        private bool myHasRows;
        private bool myClosed;
        /// <summary>
        /// Counts the rows Read has returned from the current result; SingleRow and the Fetch gate
        /// in Read both use it.
        /// </summary>
        private int myRowsRead;

        /// <summary>
        /// Creates the reader of a command that has just been executed, or only prepared with
        /// CommandBehavior.SchemaOnly or KeyInfo.
        /// </summary>
        /// <param name="command">The command whose rows are read.</param>
        /// <param name="behavior">How the command was executed.</param>
        public RdmDataReader(RdmCommand command, CommandBehavior behavior)
        {
            myCommand = command;
            myBehavior = behavior;
            // Starting the first result here makes HasRows correct before any Read.
            startResult();
        }

        /// <summary>
        /// Takes up the current result: its first row is fetched now, so that HasRows knows it.
        /// </summary>
        private void startResult()
        {
            myRow = null;
            myRowsRead = 0;
            // A new array for every result, because each result can have different columns.
            myDescriptors = new RsqlDescriptor[FieldCount];
            // Only a real execution can be fetched from. With SchemaOnly or KeyInfo set, nothing
            // is fetched and HasRows is false.
            bool executed = (myBehavior & (CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo)) == 0;
            // A statement without columns, such as an insert, has FieldCount 0 and is never
            // fetched from.
            myFirstRow = (executed && FieldCount > 0) ? myCommand.Fetch() : null;
            myHasRows = myFirstRow != null;
        }

        private RsqlDescriptor descriptor(int ordinal)
        {
            // Ordinals are zero-based here, but DescribeCol is one-based: ordinal 0 asks for
            // column 1.
            if (ordinal < 0 || ordinal >= FieldCount)
            {
                throw new IndexOutOfRangeException("No column " + ordinal);
            }
            if (myDescriptors[ordinal] == null)
            {
                myDescriptors[ordinal] = myCommand.DescribeCol(ordinal + 1);
            }
            return myDescriptors[ordinal];
        }

        private RsqlColumn column(int ordinal)
        {
            // myRow is null before the first Read, after Read has returned false, and after Close.
            if (myRow == null)
            {
                throw new InvalidOperationException("No current row");
            }
            return myRow[ordinal];
        }

        public override int Depth
        {
            get
            {
                // Results never nest, so the depth is always 0.
                return 0;
            }
        }

        public override int FieldCount
        {
            get
            {
                // Read from the command each time, so after NextResult it reflects the new result.
                return myCommand.ColumnCount;
            }
        }

        public override bool HasRows
        {
            get
            {
                return myHasRows;
            }
        }

        public override bool IsClosed
        {
            get
            {
                return myClosed;
            }
        }

        public override int RecordsAffected
        {
            get
            {
                // Select statements report -1; any other statement reports the command's row
                // count.
                return myCommand.IsSelectStatement ? -1 : myCommand.GetRowCount();
            }
        }

        public override object this[int ordinal]
        {
            get
            {
                return GetValue(ordinal);
            }
        }

        public override object this[string name]
        {
            get
            {
                return GetValue(GetOrdinal(name));
            }
        }

        public override bool Read()
        {
            // With SingleRow, once one row has been returned Read stops, without fetching again.
            if (myClosed || ((myBehavior & CommandBehavior.SingleRow) != 0 && myRowsRead > 0))
            {
                myRow = null;
                return false;
            }
            // The first Read hands out the row that startResult fetched ahead.
            if (myFirstRow != null)
            {
                myRow = myFirstRow;
                myFirstRow = null;
            }
            else
            {
                // If no row has been returned yet and none is waiting, the result is empty or was
                // never executed, so Fetch is skipped. For two rows: startResult fetches row 1,
                // Read 1 returns it, Read 2 fetches row 2, and Read 3 gets null and returns false.
                myRow = (myRowsRead > 0) ? myCommand.Fetch() : null;
            }
            if (myRow == null)
            {
                return false;
            }
            myRowsRead++;
            return true;
        }

        public override bool NextResult()
        {
            // When the command has another result, startResult clears the row, the count and the
            // descriptors, then fetches that result's first row.
            if (myClosed || !myCommand.MoreResults())
            {
                return false;
            }
            startResult();
            return true;
        }

        public override void Close()
        {
            if (myClosed)
            {
                return;
            }
            myClosed = true;
            myRow = null;
            // The command's reader is only cleared while it is still this one.
            if (myCommand.Reader == this)
            {
                myCommand.Reader = null;
            }
            // With CloseConnection, closing the reader closes the command's connection as well.
            if ((myBehavior & CommandBehavior.CloseConnection) != 0 && myCommand.Connection != null)
            {
                myCommand.Connection.Close();
            }
        }

        public override string GetName(int ordinal)
        {
            return descriptor(ordinal).ColumnName;
        }

        public override int GetOrdinal(string name)
        {
            for (int ii = 0; ii < FieldCount; ++ii)
            {
                // The match ignores case and stops at the first hit, so of two columns with the
                // same name the lower ordinal wins. Each column it passes is described and cached
                // on the way.
                if (string.Equals(GetName(ii), name, StringComparison.OrdinalIgnoreCase))
                {
                    return ii;
                }
            }
            throw new IndexOutOfRangeException("No column named '" + name + "'");
        }

        public override string GetDataTypeName(int ordinal)
        {
            // Drops the first letter of the enum name, so tINT32 becomes "INT32".
            return descriptor(ordinal).ColumnType.ToString().Substring(1);
        }

        public override Type GetFieldType(int ordinal)
        {
            return typeOf(descriptor(ordinal).ColumnType);
        }

        /// <summary>
        /// The .NET type of the values of an SQL type.
        /// </summary>
        private static Type typeOf(SqlType type)
        {
            switch (type)
            {
                case SqlType.tBOOL: return typeof(bool);
                case SqlType.tINT8: return typeof(sbyte);
                case SqlType.tINT16: return typeof(short);
                case SqlType.tINT32: return typeof(int);
                case SqlType.tINT64:
                // Row ids are read as long, the same as 64-bit integers.
                case SqlType.tROWID: return typeof(long);
                case SqlType.tFLOAT: return typeof(float);
                case SqlType.tDOUBLE: return typeof(double);
                case SqlType.tBCD: return typeof(decimal);
                case SqlType.tDATE:
                case SqlType.tTIME:
                case SqlType.tTIMESTAMP: return typeof(DateTime);
                case SqlType.tUUID: return typeof(Guid);
                case SqlType.tBINARY:
                case SqlType.tVARBINARY:
                case SqlType.tBLOB: return typeof(byte[]);
                // Every type not listed, including the character and CLOB types, is given as
                // string.
                default: return typeof(string);
            }
        }

        public override object GetValue(int ordinal)
        {
            RsqlColumn col = column(ordinal);
            // GetValue checks for null before choosing by type and returns DBNull. The typed
            // getters below skip this check and go straight to the column.
            if (col.Null)
            {
                return DBNull.Value;
            }
            switch (descriptor(ordinal).ColumnType)
            {
                case SqlType.tBOOL: return col.AsBoolean();
                case SqlType.tINT8: return col.AsSByte();
                case SqlType.tINT16: return col.AsInt16();
                case SqlType.tINT32: return col.AsInt32();
                case SqlType.tINT64:
                case SqlType.tROWID: return col.AsInt64();
                case SqlType.tFLOAT: return col.AsSingle();
                case SqlType.tDOUBLE: return col.AsDouble();
                case SqlType.tBCD: return col.AsDecimal();
                case SqlType.tDATE:
                case SqlType.tTIME:
                // Date, time and timestamp values go through GetDateTime, which picks the
                // conversion for the exact type.
                case SqlType.tTIMESTAMP: return GetDateTime(ordinal);
                case SqlType.tUUID: return col.AsGuid();
                case SqlType.tBINARY:
                case SqlType.tVARBINARY:
                case SqlType.tBLOB: return col.AsBytes();
                default: return col.AsString();
            }
        }

        public override int GetValues(object[] values)
        {
            // Fills only as many values as both sides have room for: a two-element array with
            // three columns gets two values and the method returns 2.
            int count = Math.Min(values.Length, FieldCount);
            for (int ii = 0; ii < count; ++ii)
            {
                values[ii] = GetValue(ii);
            }
            return count;
        }

        public override bool IsDBNull(int ordinal)
        {
            return column(ordinal).Null;
        }

        public override bool GetBoolean(int ordinal)
        {
            return column(ordinal).AsBoolean();
        }

        public override byte GetByte(int ordinal)
        {
            return (byte)column(ordinal).AsSByte();
        }

        public override char GetChar(int ordinal)
        {
            return column(ordinal).AsChar();
        }

        public override short GetInt16(int ordinal)
        {
            return column(ordinal).AsInt16();
        }

        public override int GetInt32(int ordinal)
        {
            return column(ordinal).AsInt32();
        }

        public override long GetInt64(int ordinal)
        {
            return column(ordinal).AsInt64();
        }

        public override float GetFloat(int ordinal)
        {
            return column(ordinal).AsSingle();
        }

        public override double GetDouble(int ordinal)
        {
            return column(ordinal).AsDouble();
        }

        public override decimal GetDecimal(int ordinal)
        {
            return column(ordinal).AsDecimal();
        }

        public override DateTime GetDateTime(int ordinal)
        {
            switch (descriptor(ordinal).ColumnType)
            {
                case SqlType.tDATE: return column(ordinal).AsDate();
                case SqlType.tTIME: return column(ordinal).AsTime();
                // The default branch serves tTIMESTAMP, and also any other type that is asked for
                // a DateTime.
                default: return column(ordinal).AsTimestamp();
            }
        }

        public override Guid GetGuid(int ordinal)
        {
            return column(ordinal).AsGuid();
        }

        public override string GetString(int ordinal)
        {
            return column(ordinal).AsString();
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return column(ordinal).GetBytes(dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return column(ordinal).GetChars(dataOffset, buffer, bufferOffset, length);
        }

        public override IEnumerator GetEnumerator()
        {
            // The enumerator is asked to close the reader when it is done only if the reader was
            // opened with CloseConnection.
            return new DbEnumerator(this, (myBehavior & CommandBehavior.CloseConnection) != 0);
        }

        /// <summary>
        /// A row for each column: its name, ordinal, size, precision, scale, .NET and provider
        /// type, nullability, base table and database, and whether it is a large object.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            DataTable table = new DataTable("SchemaTable");
            // An invariant locale keeps the table's sorting and comparisons independent of the
            // current culture.
            table.Locale = System.Globalization.CultureInfo.InvariantCulture;
            table.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
            table.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int));
            table.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int));
            table.Columns.Add(SchemaTableColumn.NumericPrecision, typeof(short));
            table.Columns.Add(SchemaTableColumn.NumericScale, typeof(short));
            table.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
            table.Columns.Add(SchemaTableColumn.ProviderType, typeof(int));
            table.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool));
            table.Columns.Add(SchemaTableColumn.BaseTableName, typeof(string));
            table.Columns.Add(SchemaTableOptionalColumn.BaseCatalogName, typeof(string));
            table.Columns.Add(SchemaTableColumn.IsLong, typeof(bool));
            for (int ii = 0; ii < FieldCount; ++ii)
            {
                RsqlDescriptor desc = descriptor(ii);
                // ProviderType holds the SqlType's integer value. IsLong is true only for BLOB,
                // CLOB and WCLOB columns.
                SqlType type = desc.ColumnType;
                // A width of 0 is not known, which DataTable.Load takes as no limit only as -1.
                table.Rows.Add(desc.ColumnName, ii, desc.Width > 0 ? (int)desc.Width : -1, desc.Precision, desc.Scale, typeOf(type), (int)type,
                    desc.Nullable, desc.TableName, desc.DatabaseName,
                    type == SqlType.tBLOB || type == SqlType.tCLOB || type == SqlType.tWCLOB);
            }
            return table;
        }
    }
}
