/*
 * Defines the statement wrapper that the parameter and row classes work against. Each public call
 * checks that a handle is set and then hands off to an abstract Sql method that a subclass
 * implements. Create clears the counters and the handle before asking the subclass to allocate,
 * Prepare or ExecDirect sends the SQL, Execute binds parameters through their stored delegates and
 * answers data-at-execution requests, and Fetch returns rows until it yields null. Free releases
 * the handle, after which every checked call throws eINVHANDLE, and the internal Assign wrappers
 * expose the protected binders so parameter constructors can capture them as delegates.
 */
using System;
using System.Data.SqlTypes;
using Garrovia.Rdm.Util;

namespace Garrovia.Rdm.Sql
{
    // RsqlStatement is the interface to the SQL API.
    // Methods are named SqlXXXX where XXXX is the
    // equivalent of the corresponding ODBC method.
    //
    public abstract class RsqlStatement
    {
        /// <summary>
        /// Owning Rsql object, set once by the constructor; GetRsqlError forwards to it.
        /// </summary>
        private Rsql myRsql;

        /// <summary>
        /// Set to Rsql.InvalidHandle by Create; CheckHandle rejects calls until a different value
        /// is assigned through Handle.
        /// </summary>
        private UInt64 myHandle;
        private StmtType myStatementType;
        private UInt16 myColumnCount;
        private UInt16 myParameterCount;
        private UInt16 myOutParameterCount;
        /// <summary>
        /// 1-based number of the parameter that needs data during execution. Execute reads it after
        /// each sNEEDDATA from SqlParamData, so the subclass must set it there.
        /// </summary>
        private UInt16 myNextParameter;
        private UInt64 myRowCount;
        private int myMaxFieldSize;

        protected abstract void SqlAllocStmt();

        protected abstract void SqlAssignBinaryParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignBlobParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignDateParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignDecimalParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignDoubleParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignFloatParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignGuidParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignInt16Param(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignInt32Param(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignInt64Param(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignInt8Param(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignNullParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignStringParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignTimeParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignTimestampParam(UInt16 parameterNumber, RsqlParameter parameter);
        
        protected abstract void SqlAssignClobParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlAssignWStringParam(UInt16 parameterNumber, RsqlParameter parameter);

        protected abstract void SqlCloseStmt();

        protected abstract RsqlDescriptor SqlDescribeCol(int col);

        protected abstract void SqlExecDirect(string sqlCommand);

        protected abstract RsqlErrorCode SqlExecute();

        protected abstract RsqlRow SqlFetch();

        protected abstract void SqlFreeStmt();

        protected abstract String SqlGetCursorName();

        protected abstract String SqlGetErrorInfo();
        protected abstract void SqlGetRowCount();

        protected abstract RsqlErrorCode SqlMoreResults();
        
        protected abstract RsqlErrorCode SqlParamData();

        protected abstract void SqlPrepare(String sqlCommand);

        protected abstract void SqlPutData(SqlType type, byte[] data);

        protected abstract void SqlSetCursorName(String cursorName);

        /// <summary>
        /// The argument is stored before the check, but a null one still aborts construction with
        /// RdmException.
        /// </summary>
        protected RsqlStatement(Rsql sql)
        {
            myRsql = sql;
            if (sql == null)
            {
                throw new RdmException(RsqlErrorCode.eINVHANDLE);
            }
        }

        /// <summary>
        /// Resets the counts and invalidates the handle before SqlAllocStmt, so if allocation fails
        /// before a handle is assigned, checked calls keep throwing eINVHANDLE.
        /// </summary>
        protected void Create()
        {
            myParameterCount = 0;
            myOutParameterCount = 0;
            myColumnCount = 0;
            myRowCount = 0;
            myMaxFieldSize = 0;
            myHandle = Rsql.InvalidHandle;
            SqlAllocStmt();
        }
        
        internal Rsql Rsql
        {
            get
            {
                return myRsql;
            }
        }

        public UInt64 Handle
        {
            get
            {
                return myHandle;
            }
            set
            {
                myHandle = value;
            }
        }

        public StmtType StatementType
        {
            get
            {
                return myStatementType;
            }
            protected set
            {
                myStatementType = value;
            }
        }

        public UInt16 ParameterCount
        {
            get
            {
                return myParameterCount;
            }
            protected set
            {
                myParameterCount = value;
            }
        }
        
        public UInt16 OutParameterCount
        {
            get
            {
                return myOutParameterCount;
            }
            protected set
            {
                myOutParameterCount = value;
            }
        }

        public UInt16 ColumnCount
        {
            get
            {
                return myColumnCount;
            }
            protected set
            {
                myColumnCount = value;
            }
        }

        public UInt64 RowCount
        {
            get
            {
                return myRowCount;
            }

            protected set
            {
                myRowCount = value;
            }
        }

        public UInt16 NextParameter
        {
            get
            {
                return myNextParameter;
            }
            protected set
            {
                myNextParameter = value;
            }
        }

        public int MaxFieldSize
        {
            get
            {
                return myMaxFieldSize;
            }
            protected set
            {
                myMaxFieldSize = value;
            }
        }

        /// <summary>
        /// Reading this property throws RdmException when no handle is set, as the other checked
        /// members do.
        /// </summary>
        public String ErrorMessageInfo
        {
            get
            {
                CheckHandle();
                return SqlGetErrorInfo();
            }
        }

        internal bool IsSelectStatement
        {
            get
            {
                // True only when StatementType has been set to sqlSELECT; the base class never
                // sets StatementType itself.
                return myStatementType == StmtType.sqlSELECT;
            }
        }
        //Method
        public RsqlError GetRsqlError(RsqlErrorCode err)
        {
            // Looks up the error through the owning Rsql object without touching the statement
            // handle, so it still works after Free.
            return this.Rsql.GetRsqlError(err);
        }

        public String GetCursorName()
        {
            CheckHandle();
            return SqlGetCursorName();
        }

        public void SetCursorName(String name)
        {
            CheckHandle();
            SqlSetCursorName(name);
        }

        public void Close()
        {
            // Close does nothing on an invalid handle instead of throwing, and it leaves the
            // handle set; only Free invalidates it.
            if (myHandle != Rsql.InvalidHandle)
            {
                SqlCloseStmt();
            }
        }

        public void Free()
        {
            if (myHandle != Rsql.InvalidHandle)
            {
                SqlFreeStmt();
                // Invalidating the handle makes a second Free a no-op and makes later checked
                // calls throw eINVHANDLE.
                myHandle = Rsql.InvalidHandle;
            }
        }

        public void ExecDirect(String sqlCommand)
        {
            CheckHandle();
            SqlExecDirect(sqlCommand);
            // Called after direct and prepared execution so the subclass can refresh RowCount
            // through its protected setter.
            SqlGetRowCount(); 
        }
        
        public void Prepare(String sqlCommand)
        {
            CheckHandle();
            // Prepare only sends the text; Execute binds the parameters and runs the statement
            // later.
            SqlPrepare(sqlCommand);
        }

        public void Execute(RsqlParameter[] parameters)
        {
            CheckHandle();

            // Set all the inputs
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters[i].AssignMethod((UInt16)(i + 1), parameters[i]);
            }

            RsqlErrorCode err = SqlExecute();
            // On sNEEDDATA, SqlParamData is polled until it returns another code, and each
            // sNEEDDATA sends the data of the parameter NextParameter names, so with NextParameter
            // 2 the second array element's SendDataAtExec runs. Other codes from SqlExecute and
            // the last SqlParamData code do not change the flow here.
            if (err == RsqlErrorCode.sNEEDDATA)
            {
                while ((err = SqlParamData()) == RsqlErrorCode.sNEEDDATA)
                {
                    parameters[myNextParameter - 1].SendDataAtExec(this);
                }
            }
            SqlGetRowCount();
        }

        /// <summary>
        /// Internal pass-throughs to the protected binders; parameter constructors capture them as
        /// AssignMethod delegates, as RsqlLongParameter does with AssignInt64Param.
        /// </summary>
        internal void AssignBinaryParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignBinaryParam(parameterNumber, parameter);
        }

        internal void AssignBlobParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignBlobParam(parameterNumber, parameter);
        }

        internal void AssignDateParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignDateParam(parameterNumber, parameter);
        }


        internal void AssignDoubleParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignDoubleParam(parameterNumber, parameter);
        }

        internal void AssignFloatParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignFloatParam(parameterNumber, parameter);
        }

        internal void AssignInt16Param(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignInt16Param(parameterNumber, parameter);
        }

        internal void AssignInt32Param(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignInt32Param(parameterNumber, parameter);
        }

        internal void AssignInt64Param(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignInt64Param(parameterNumber, parameter);
        }

        internal void AssignInt8Param(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignInt8Param(parameterNumber, parameter);
        }

        internal void AssignNullParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignNullParam(parameterNumber, parameter);
        }

        internal void AssignStringParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignStringParam(parameterNumber, parameter);
        }

        internal void AssignTimeParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignTimeParam(parameterNumber, parameter);
        }

        internal void AssignTimestampParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignTimestampParam(parameterNumber, parameter);
        }

        internal void AssignGuidParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignGuidParam(parameterNumber, parameter);
        }

        internal void AssignDecimalParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignDecimalParam(parameterNumber, parameter);
        }

        internal void AssignClobParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignClobParam(parameterNumber, parameter);
        }

        internal void AssignWStringParam(UInt16 parameterNumber, RsqlParameter parameter)
        {
            SqlAssignWStringParam(parameterNumber, parameter);
        }

        /// <summary>
        /// Guid.ToByteArray stores the first three fields little-endian. The swaps reverse bytes
        /// 0-3, 4-5 and 6-7 so the bytes follow the textual order, and bytes 8-15 stay unchanged.
        /// For 00112233-4455-6677-8899-aabbccddeeff the array goes from 33 22 11 00 55 44 77 66 88
        /// 99 to 00 11 22 33 44 55 66 77 88 99.
        /// </summary>
        internal Byte[] RsqlConvertGuid(Guid guid)
        {
            byte temp;
            byte[] b = guid.ToByteArray();
            // guid has to be byte swapped 
            temp = b[0]; b[0] = b[3]; b[3] = temp;
            temp = b[1]; b[1] = b[2]; b[2] = temp;
            temp = b[4]; b[4] = b[5]; b[5] = temp;
            temp = b[6]; b[6] = b[7]; b[7] = temp;
            return b;
        }

        /// <summary>
        /// End of data arrives as RdmNoMoreDataException and becomes a null return, while any other
        /// exception propagates, so a caller can read rows until it gets null.
        /// </summary>
        public RsqlRow Fetch()
        {
            CheckHandle();
            try
            {
                return SqlFetch();
            }
            catch (RdmNoMoreDataException)
            {
                return null;
            }            
        }

        public RsqlDescriptor DescribeCol(int col)
        {
            CheckHandle();
            return SqlDescribeCol(col);
        }

        public bool MoreResults()
        {
            CheckHandle();
            // Only sOKAY counts as another result set; every other code, error codes included,
            // gives false without throwing.
            return SqlMoreResults() == RsqlErrorCode.sOKAY;
        }

        public void PutData(SqlType type, Byte[] barr)
        {
            CheckHandle();
            SqlPutData(type, barr);
        }

        /// <summary>
        /// Guard for the operations that need an allocated statement; Close, Free, GetRsqlError and
        /// the internal Assign wrappers do not call it.
        /// </summary>
        private void CheckHandle()
        {
            if (myHandle == Rsql.InvalidHandle)
            {
                throw new RdmException(RsqlErrorCode.eINVHANDLE);
            }
        }

        /// <summary>
        /// Does nothing here and does not call Free; subclasses may override it.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
