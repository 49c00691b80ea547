/*
 * Fills a result column's description for a local statement by querying the native library, with
 * Populate called from the constructor. Both the column description and the table name use a
 * two-call pattern: the first call passes no buffers to learn a name's length, and the second
 * passes a buffer one character larger to receive the name. Each native call runs while holding a
 * lock on the statement's Rsql object, serializing it with other code that locks that object.
 */
using System;
using System.Text;

namespace Garrovia.Rdm.Sql
{
    public sealed class RsqlLocalDescriptor : RsqlDescriptor
    {
        public RsqlLocalDescriptor(RsqlLocalStatement statement, int column)
            : base(statement, column)
        {
            this.Populate();
        }

        /// <summary>
        /// Gets the column description.
        /// </summary>
        protected override void SqlGetColDescr()
        {
            SqlType type;
            Int16 size, length, prec, scale, flags;
            UInt64 nameLength;
            StringBuilder sb;
            RsqlErrorCode status;

            // The lock covers each native call separately, not the whole method, so other threads
            // using that Rsql object can run between the length query and the data query.
            lock (Statement.Rsql) {
                // First call: only nameLength is requested, and every other output is a null
                // pointer.
                status = NativeSql.rdm_stmtGetColDescr((IntPtr)(Int64)Statement.Handle,
                                                        ColumnNumber,
                                                        IntPtr.Zero, 0, out nameLength,
                                                        IntPtr.Zero,
                                                        IntPtr.Zero, IntPtr.Zero,
                                                        IntPtr.Zero,
                                                        IntPtr.Zero, IntPtr.Zero);
            }

            // A failed length query throws before any buffer is allocated.
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "SqlGetColDescr");

            // The capacity is the reported length plus one for the terminator, and that same size
            // is passed as the buffer length; a 7-character name gets capacity 8.
            sb = new StringBuilder(((int)nameLength) + 1);  //make room for null character
            lock (Statement.Rsql) {
                // The status of this second call is not checked.
                status = NativeSql.rdm_stmtGetColDescr((IntPtr)(Int64)Statement.Handle,
                                                        ColumnNumber,
                                                        sb, nameLength + 1, IntPtr.Zero,
                                                        out type, out size, out length, out prec,
                                                        out scale,
                                                        out flags);
            }
            this.ColumnName = sb.ToString();
            this.ColumnType = type;
            this.Width = length;
            this.Precision = prec;
            this.Scale = scale;
            // Any nonzero flags value marks the column nullable, whichever bits are set.
            this.Nullable = flags != 0;
        }

        protected override void SqlGetTableName()
        {
            UInt64 dbNameLen;
            UInt64 tableNameLen;
            StringBuilder stringBuilderDb;
            StringBuilder stringBuilderTable;
            RsqlErrorCode status;

            // Call get table name with nothing set for the strings just to get the size of the database and table.
            lock (Statement.Rsql) {
                status = NativeSql.rdm_stmtGetTableName((System.IntPtr)(Int64)this.Statement.Handle,
                                                        this.ColumnNumber,
                                                        System.IntPtr.Zero,
                                                        0,
                                                        out dbNameLen,
                                                        System.IntPtr.Zero,
                                                        0,
                                                        out tableNameLen);
            }

            // Check the status; if there was an error, throw an exception.
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "SqlGetColDescr");

            //Add 1 for the null terminator
            stringBuilderDb = new StringBuilder((int)dbNameLen + 1);
            stringBuilderTable = new StringBuilder((int)tableNameLen + 1);

            // Call again with real buffers to get the string data.
            lock (Statement.Rsql) {
                // The lengths are not requested again; each buffer size passed equals the capacity
                // set just above.
                status = NativeSql.rdm_stmtGetTableName((IntPtr)(Int64)this.Statement.Handle,
                                                        this.ColumnNumber,
                                                        stringBuilderDb,
                                                        dbNameLen + 1,
                                                        System.IntPtr.Zero,
                                                        stringBuilderTable,
                                                        tableNameLen + 1,
                                                        System.IntPtr.Zero);
            }
            // Unlike the column description, this second call's status is checked, so a failure
            // leaves DatabaseName and TableName as they were.
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "SqlGetTableName");
            this.DatabaseName = stringBuilderDb.ToString();
            this.TableName = stringBuilderTable.ToString();
        }
    }
}
