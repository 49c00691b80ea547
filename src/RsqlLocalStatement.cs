/*
 * Binds one native statement handle to the managed statement base. Each override makes its native
 * call while locking the connection object, turns unexpected result codes into an RdmException,
 * and copies outputs into base properties such as StatementType, ParameterCount, ColumnCount,
 * RowCount and NextParameter. The handle is kept as an unsigned 64-bit value and turned back into
 * an IntPtr through long at every call. SqlAllocStmt sets it, SqlFreeStmt and disposal reset it to
 * Rsql.InvalidHandle, and the dispose path frees only a handle not yet marked invalid. Fetching
 * returns a new RsqlLocalRow carrying this statement's MaxFieldSize.
 */
using System;
using System.Data;
using System.Text;

using Garrovia.Rdm.Sql;
using Garrovia.Rdm.Util;


namespace Garrovia.Rdm.Sql
{
    public sealed class RsqlLocalStatement : RsqlStatement, IDisposable
    {
        /// <summary>
        /// Constructs local RSQL Statement object associated with a given
        /// local RSQL Connection object
        /// </summary>
        public RsqlLocalStatement(RsqlLocal sql)
            : base(sql)
        {
            Create();
        }

        /// <summary>
        /// Destructs local RSQL Statement object
        /// </summary>
        ~RsqlLocalStatement()
        {
            // The finalizer uses the same guarded release as Dispose, so a handle already released
            // by Dispose or SqlFreeStmt is not freed again.
            _Dispose();
        }

        /// <summary>
        /// Disposes local RSQL statement.
        /// </summary>
        public override void Dispose()
        {
            _Dispose();
            // Finalization is suppressed only after the handle has been released, so the finalizer
            // does not repeat that work.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Actual implementation of the dispose method
        /// </summary>
        private void _Dispose()
        {
            if (Handle != Rsql.InvalidHandle)
            {
                // The handle is copied and replaced with InvalidHandle before the native free, so
                // the check above sees it as released from then on. The free's result code is not
                // examined and nothing is thrown, which keeps this path quiet when it runs from
                // the finalizer.
                IntPtr hnd = (IntPtr)(long)Handle;
                Handle = Rsql.InvalidHandle;
                lock (Rsql)
                {
                    NativeSql.rdm_stmtFree(hnd);
                }
            }
        }

        protected override void SqlAllocStmt()
        {
            IntPtr outHandle = new IntPtr(0);
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // The engine writes the new handle into outHandle by ref. Handle is assigned only
                // after sOKAY, so after a failure it keeps its earlier value.
                sqlCode = NativeSql.rdm_sqlAllocStmt((IntPtr)(long)Rsql.Handle, ref outHandle);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAllocStmt");
            }
            // Stored through long so the pointer's bits fit the unsigned field; every call site
            // reverses the same casts.
            Handle = (ulong)(long)outHandle;
        }

        protected override void SqlCloseStmt()
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // Unlike SqlFreeStmt, this leaves Handle unchanged.
                sqlCode = NativeSql.rdm_stmtClose((IntPtr)(long)Handle);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlCloseStmt");
            }
        }

        protected override void SqlFreeStmt()
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtFree((IntPtr)(long)Handle);
            }
            // Handle is marked invalid before the result is checked, so even when the free fails
            // and throws, a later Dispose or finalizer will not call rdm_stmtFree on it again.
            Handle = Rsql.InvalidHandle;
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlFreeStmt");
            }
        }

        /// <summary>
        /// Compiles the command and records what the engine reports about it: statement type,
        /// number of parameters and number of result columns. The locals start at sqlNOSTMT and
        /// zero. The base properties are set only after sOKAY, so a failed prepare leaves their
        /// previous values in place.
        /// </summary>
        protected override void SqlPrepare(string sqlCommand)
        {
            StmtType stmtType = StmtType.sqlNOSTMT;
            ushort numParams = 0;
            ushort numCols = 0;
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // The 0 and null arguments are passed as constants; only the three ref outputs are
                // read back.
                sqlCode = NativeSql.rdm_stmtPrepareEx((IntPtr)(long)Handle, sqlCommand, 0, null, ref stmtType, ref numParams, ref numCols);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlPrepare");
            }
            StatementType = stmtType;
            ParameterCount = numParams;
            ColumnCount = numCols;
        }

        /// <summary>
        /// Runs the command in one native call and records the same three values as SqlPrepare.
        /// sTRUNCATE is accepted along with sOKAY, and in both cases the values are stored.
        /// </summary>
        protected override void SqlExecDirect(string sqlCommand)
        {
            RsqlErrorCode sqlCode;
            StmtType stmtType = StmtType.sqlNOSTMT;
            ushort numParams = 0;
            ushort numCols = 0;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtExecuteDirectEx((IntPtr)(long)Handle, sqlCommand, ref stmtType, ref numParams, ref numCols, IntPtr.Zero);
            }
            if ((sqlCode != RsqlErrorCode.sOKAY) && (sqlCode != RsqlErrorCode.sTRUNCATE))
            {
                throw new RdmException(sqlCode, "SqlExecDirect");
            }
            StatementType = stmtType;
            ParameterCount = numParams;
            ColumnCount = numCols;
        }

        /// <summary>
        /// sNEEDDATA and sTRUNCATE are returned rather than thrown so the caller can act on them;
        /// for sNEEDDATA, SqlParamData and SqlPutData below report the next parameter and send its
        /// bytes.
        /// </summary>
        protected override RsqlErrorCode SqlExecute()
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtExecute((IntPtr)(long)Handle);
            }
            if ((sqlCode != RsqlErrorCode.sOKAY) &&
                (sqlCode != RsqlErrorCode.sNEEDDATA) &&
                (sqlCode != RsqlErrorCode.sTRUNCATE))
            {
                throw new RdmException(sqlCode, "rsqlExecute");
            }
            return sqlCode;
        }

        /// <summary>
        /// Moves to the next result set. ColumnCount is recomputed only on sOKAY. On sNODATA it
        /// keeps its old value and the code is returned, while any other code throws after the lock
        /// is released.
        /// </summary>
        protected override RsqlErrorCode SqlMoreResults()
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rsqlMoreResults((IntPtr)(long)Handle);
                // The native call gives no column count: the columns of the new result are
                // counted by describing them until the engine refuses one.
                if (sqlCode == RsqlErrorCode.sOKAY)
                {
                    ushort numCols = 0;
                    ulong nameLength;
                    // Describe calls use one-based column numbers and pass null for every output
                    // except the name length. With three columns, numbers 1, 2 and 3 succeed,
                    // number 4 fails, and numCols ends at 3; the whole loop runs under the lock.
                    while (NativeSql.rdm_stmtGetColDescr((IntPtr)(long)Handle, (short)(numCols + 1), IntPtr.Zero, 0, out nameLength,
                               IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) == RsqlErrorCode.sOKAY)
                    {
                        numCols++;
                    }
                    ColumnCount = numCols;
                }
            }
            switch (sqlCode)
            {
                case RsqlErrorCode.sOKAY:
                case RsqlErrorCode.sNODATA:
                    break;
                default:
                    throw new RdmException(sqlCode, "SqlMoreResults");
            }
            return sqlCode;
        }

        protected override void SqlAssignNullParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // Every assigner identifies the parameter to the engine by both ParameterName and
                // parameterNumber, and any code other than sOKAY throws with this method's name.
                sqlCode = NativeSql.rdm_stmtAssignNullParam((IntPtr)(long)Handle, parameter.ParameterName, parameterNumber);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignNullParam");
            }
        }

        protected override void SqlAssignStringParam(ushort parameterNumber, RsqlParameter parameter)
        {
            // The text comes from AsString() and goes to the narrow-character assigner;
            // SqlAssignWStringParam sends the same kind of string through the wide-character
            // assigner.
            string value = parameter.AsString();
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignStringParam((IntPtr)(long)Handle, parameter.ParameterName, parameterNumber, value);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignStringParam");
            }
        }

        protected override void SqlAssignWStringParam(ushort parameterNumber, RsqlParameter parameter)
        {
            string value = parameter.AsString();
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignWStringParam((IntPtr)(long)Handle, parameter.ParameterName, parameterNumber, value);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignWStringParam");
            }
        }

        protected override void SqlAssignBinaryParam(ushort parameterNumber, RsqlParameter parameter)
        {
            // The array's own length is passed as the byte count, so the whole result of AsBytes()
            // is bound.
            byte[] value = parameter.AsBytes();
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignBinaryParam(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber,
                    value,
                    (ulong)value.Length);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignBinaryParam");
            }
        }

        protected override void SqlAssignInt8Param(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // The numeric, date, time and timestamp assigners convert the parameter with its
                // As... accessor inside the lock and pass that value straight through.
                sqlCode = NativeSql.rdm_stmtAssignInt8Param(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsSByte());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignInt8Param");
            }
        }

        protected override void SqlAssignInt16Param(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignInt16Param(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsInt16());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignInt16Param");
            }
        }

        protected override void SqlAssignInt32Param(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignInt32Param(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsInt32());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignInt32Param");
            }
        }

        protected override void SqlAssignInt64Param(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignInt64Param(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsInt64());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignInt64Param");
            }
        }

        protected override void SqlAssignFloatParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignFloatParam(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsSingle());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignFloatParam");
            }
        }

        protected override void SqlAssignDoubleParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignDoubleParam(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsDouble());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignDoubleParam");
            }
        }

        protected override void SqlAssignDateParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignDateParam(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsDate());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignDateParam");
            }
        }

        protected override void SqlAssignTimeParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignTimeParam(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsTime());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignTimeParam");
            }
        }

        protected override void SqlAssignTimestampParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignTimestampParam(
                    (IntPtr)(long)Handle, parameter.ParameterName, 
                    parameterNumber, parameter.AsTimestamp());
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignTimestampParam");
            }
        }

        protected override void SqlAssignGuidParam(ushort parameterNumber, RsqlParameter parameter)
        {
            // The Guid is turned into a byte array by RsqlConvertGuid before the lock is taken,
            // and that array is what the engine receives.
            byte[] bytes = RsqlConvertGuid(parameter.AsGuid());
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtAssignGuidParam(
                    (IntPtr)(long)Handle, parameter.ParameterName,
                    parameterNumber, bytes);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignGuidParam");
            }
        }

        protected override void SqlAssignDecimalParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // DecimalToBcd runs inside the lock and is the reverse of the BcdToDecimal step
                // that the row reader uses.
                sqlCode = NativeSql.rdm_stmtAssignDecimalParam(
                    (IntPtr)(long)Handle, parameter.ParameterName,
                    parameterNumber, DecimalConverter.DecimalToBcd(parameter.AsDecimal()));
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignDecimalParam");
            }
        }

        protected override void SqlAssignBlobParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // Only the name and number are sent, with no content; SqlPutData is this class's
                // method for sending raw bytes to the statement.
                sqlCode = NativeSql.rdm_stmtAssignBlobParam(
                    (IntPtr)(long)Handle, parameter.ParameterName,
                    parameterNumber);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignBlobParam");
            }
        }
        
        protected override void SqlAssignClobParam(ushort parameterNumber, RsqlParameter parameter)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // Like the blob assigner, this binds the parameter without sending any data.
                sqlCode = NativeSql.rdm_stmtAssignClobParam(
                    (IntPtr)(long)Handle, parameter.ParameterName,
                    parameterNumber);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlAssignClobParam");
            }
        }
        
        /// <summary>
        /// Asks which parameter the engine wants data for next. NextParameter is set on sOKAY and
        /// on sNEEDDATA, and the code is returned so the caller can tell whether more data is
        /// wanted. Other codes throw and leave NextParameter unchanged.
        /// </summary>
        protected override RsqlErrorCode SqlParamData()
        {
            RsqlErrorCode sqlCode;
            ushort nextParameter = 0;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtParamData((IntPtr)(long)Handle, ref nextParameter, IntPtr.Zero);
            }
            if ((sqlCode == RsqlErrorCode.sOKAY) ||
                (sqlCode == RsqlErrorCode.sNEEDDATA))
            {
                NextParameter = nextParameter;
                return sqlCode;
            }
            throw new RdmException(sqlCode, "SqlParamData");
        }

        
        protected override void SqlPutData(SqlType type, byte[] data)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                // The whole array is sent, with its length as the byte count.
                sqlCode = NativeSql.rdm_stmtPutData((IntPtr)(long)Handle, data, (ulong)data.Length);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlPutData");
            }
          
        }

        protected override void SqlGetRowCount()
        {
            RsqlErrorCode sqlCode;
            ulong count = 0;
            lock (Rsql)
            {
                // The engine writes the count by ref, and RowCount is assigned only after sOKAY.
                sqlCode = NativeSql.rdm_stmtGetRowCount((IntPtr)(long)Handle, ref count);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlGetRowCount");
            }
            RowCount = count;
        }

        protected override RsqlRow SqlFetch()
        {
            // Each call builds a new row object carrying the current MaxFieldSize, which that row
            // applies to every column it builds.
            return new RsqlLocalRow(this, MaxFieldSize);
        }

        protected override RsqlDescriptor SqlDescribeCol(int col)
        {
            // The column number is passed on unchanged, without the +1 that the row readers add
            // before native calls.
            return new RsqlLocalDescriptor(this, col);
        }

        protected override string SqlGetCursorName()
        {
            RsqlErrorCode sqlCode;
            StringBuilder name = new StringBuilder(256);
            lock (Rsql)
            {
                // The builder's capacity of 256 is passed as the buffer size, and the last
                // argument is IntPtr.Zero.
                sqlCode = NativeSql.rdm_stmtGetCursorName((IntPtr)(long)Handle, name, (ulong)name.Capacity, IntPtr.Zero);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlGetCursorName");
            }
            return name.ToString();
        }
 
        protected override void SqlSetCursorName(string cursorName)
        {
            RsqlErrorCode sqlCode;
            lock (Rsql)
            {
                sqlCode = NativeSql.rdm_stmtSetCursorName((IntPtr)(long)Handle, cursorName);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "SqlSetCursorName");
            }
        }

        protected override string SqlGetErrorInfo()
        {
            RsqlErrorCode sqlCode;
            int nativeError = 0;
            StringBuilder errorInfo = new StringBuilder(1024);
            lock (Rsql)
            {
                // Copies the statement's last error text into a 1024-character buffer; nativeError
                // is filled in, but only the text is returned. If reading the error itself fails,
                // an RdmException is thrown instead of a message being returned.
                sqlCode = NativeSql.rdm_stmtGetLastError((IntPtr)(long)Handle, ref nativeError, errorInfo, errorInfo.Capacity);
            }
            if (sqlCode != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(sqlCode, "RsqlGetErrorInfo");
            }
            return errorInfo.ToString();
        }
    }    
}
