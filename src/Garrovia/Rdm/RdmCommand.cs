/*
 * RdmCommand runs SQL through an RsqlStatement that it gets lazily from its RdmConnection.
 * _validate creates the statement, Prepare compiles the text, and _execute runs it with the bound
 * parameters. Readers then pull rows back through Fetch, DescribeCol and MoreResults. Changing
 * CommandText or CommandType clears the prepared flag, so the next execution compiles again.
 * Changing Connection frees the statement and moves the command's registration to the new
 * connection. Only one reader is kept per command: storing a new one in Reader closes the one
 * before it.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using Garrovia.Rdm.Sql;

namespace Garrovia.Rdm
{
    public sealed class RdmCommand : DbCommand, IDbCommand
    {
        private RdmConnection   myConnection;
        /// <summary>
        /// Reader open over this command's statement. Replacing it through the Reader property
        /// closes the old one.
        /// </summary>
        private RdmDataReader   myReader;
        private RdmParameterCollection	myParameterCollection;
        
        /// <summary>
        /// True once mySqlStmt holds a compiled form of the current text. It is cleared by
        /// CommandText and CommandType changes and whenever _validate obtains a fresh statement.
        /// </summary>
        bool			        myPrepared;
        /// <summary>
        /// Set by _updateData after each execution and by MoreResults. Zero marks a statement
        /// without result columns, which ExecuteNonQuery relies on.
        /// </summary>
        int			            myColumnCount;
		private int myTimeout;
        
        private string myText = "";
        private CommandType myType = CommandType.Text;
        private bool myVisible = true;
        private UpdateRowSource myUpdatedRowSource;
        /// <summary>
        /// Null until the first _validate, and set back to null when FreeSqlStmt runs.
        /// </summary>
        private RsqlStatement mySqlStmt;

        public RdmCommand()
        {
            init(null, null);
        }

        public RdmCommand(RdmConnection connection)
        {
            init(null, connection);
        }

        public RdmCommand(string text)
        {
            init(text, null);
        }

        public RdmCommand(string text, RdmConnection connection)
        {
            init(text, connection);
        }

        public override String CommandText
        {
            get
            {
                return myText;
            }
            set
            {
                // Every assignment clears the prepared flag, even one that repeats the current
                // text, so the next execution compiles again. A null value is stored as an empty
                // string.
                myPrepared = false;
                myText = (value == null) ? "" : value;
            }
        }

        public override int CommandTimeout
        {
            get
            {
                return myTimeout;
            }

            set
            {
                // Only zero is accepted, so the getter can only ever return 0. A negative value
                // throws ArgumentException and any positive value throws NotSupportedException.
                if (value < 0)
                {
                    throw new ArgumentException("Invalid CommandTimeout value");
                }
                else if (value != 0)
                {
                    throw new NotSupportedException();
                }
                else
                {
                    myTimeout = value;
                }
            }
        }

        public override CommandType CommandType
        {
            get
            {
                return myType;
            }
            set
            {
                // Setting the current type again does nothing and keeps the prepared statement.
                // TableDirect is rejected, and any other change forces a new Prepare.
                if (value != myType)
                {
                    if (value == CommandType.TableDirect)
                    {
                        throw new NotSupportedException("The specified command type is not supported");
                    }
                    else
                    {
                        myPrepared = false;
                        myType = value;
                    }
                }
            }
        }

        protected override DbConnection DbConnection
        {
            get
            {
                return Connection;
            }
            set
            {
                // Null is allowed and detaches the command. A connection of any other provider
                // type throws.
                RdmConnection conn = value as RdmConnection;
                if (conn == null && value != null)
                {
                    throw new ArgumentException("Invalid connection type", "value");
                }
                Connection = conn;
            }
        }

        public RdmConnection Connection
        {
            get
            {
                return myConnection;
            }
            set
            {
                // The statement handle is freed on the old connection before the command
                // unregisters from it. A replacement statement is only created later, by
                // _validate.
                if ((myConnection != value))
                {
                    if (myConnection != null)
                    {
                        FreeSqlStmt();
                        myConnection.RemoveCommand(this);
                    }
                    myConnection = value;
                    if (myConnection != null)
                    {
                        myConnection.AddCommand(this);
                    }
                }
            }
        }

        IDbConnection IDbCommand.Connection
        {
            get
            {
                return myConnection;
            }
            set
            {
                RdmConnection conn = value as RdmConnection;
                if (conn == null && value != null)
                {
                    throw new ArgumentException("Invalid connection type", "value");
                }
                Connection = conn;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get
            {
                return myParameterCollection;
            }
        }

        public RdmParameterCollection Parameters
        {
            get
            {
                return myParameterCollection;
            }
        }

        IDataParameterCollection IDbCommand.Parameters
        {
            get
            {
                return this.Parameters;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get
            {
                return Transaction;
            }
            set
            {
                // This setter can never succeed. Null throws ArgumentNullException, a foreign type
                // throws ArgumentException, and an RdmTransaction throws
                // InvalidOperationException.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (!(value is RdmTransaction))
                {
                    throw new ArgumentException("Invalid transaction type");
                }
                throw new InvalidOperationException("transactions must be set at the connection level");
            }
        }


        internal bool IsSelectStatement
        {
            get
            {
                return mySqlStmt.IsSelectStatement;
            }
        }

        public RdmTransaction Transaction
        {
            get
            {
                // The transaction is read from the connection. The command holds none of its own.
                return myConnection.Transaction;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbTransaction IDbCommand.Transaction
        {
            get
            {
                return Transaction;
            }
            set
            {
                // The type check runs first, so a foreign transaction gets ArgumentException. Null
                // or an RdmTransaction then reaches the Transaction setter, which throws
                // NotSupportedException.
                RdmTransaction trans = value as RdmTransaction;
                if (trans == null && value != null)
                {
                    throw new ArgumentException("The specified IDbTransaction is not an instance of an RdmTransaction", "value");
                }
                Transaction = trans;
            }
        }

        public override bool DesignTimeVisible
        {
            get
            {
                return myVisible;
            }
            set
            {
                myVisible = value;
            }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get
            {
                return myUpdatedRowSource;
            }
            set
            {
                myUpdatedRowSource = value;
            }
        }

        internal RsqlStatement Statement
        {
            get
            {
                return mySqlStmt;
            }
        }

        /// <summary>
        /// Frees sql statement handle, no cleanup software parameters
        /// </summary>
        internal void FreeSqlStmt()
        {
            if (mySqlStmt != null)
            {
                mySqlStmt.Free();
                mySqlStmt = null;
            }
        }

        /// <summary>
        /// Number of result columns from the last execution or the last MoreResults call.
        /// </summary>
        internal int ColumnCount
        {
            get
            {
                return myColumnCount;
            }
        }


        internal RdmDataReader Reader
        {
            get
            {
                return myReader;
            }

            set
            {
                // The field is cleared before Close, so it no longer points at the reader while
                // that reader closes. Assigning the same reader again leaves it open.
                if (myReader != null && value != myReader)
                {
                    RdmDataReader r = myReader;
                    myReader = null;
                    r.Close();
                }
                myReader = value;
            }
        }

        public override void Cancel()
        {
            // Interruption of command not allowed in Garrovia SQL API
        }

        protected override DbParameter CreateDbParameter()
        {
            return CreateParameter();
        }

        public new RdmParameter CreateParameter()
        {
            return new RdmParameter();
        }

        IDbDataParameter IDbCommand.CreateParameter()
        {
            return CreateParameter();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the statement is disposed here. The command stays registered with its
            // connection and any reader is left as it is.
            if (Statement != null)
            {
                Statement.Dispose();
            }
        }

        private void executeWithParams()
        {
            // Copies the underlying RsqlParameter of each parameter in collection order, so
            // positional ? markers match by index. For example, three parameters give an array of
            // three, with index 0 feeding the first marker.
            RsqlParameter[] rsqlParams = new RsqlParameter[Parameters.Count];
            for (int ii = 0; ii < Parameters.Count; ++ii)
                rsqlParams[ii] = Parameters[ii].Parameter;
            mySqlStmt.Execute(rsqlParams);
        }

        private void _execute(CommandBehavior behavior)
        {
            // _validate guarantees a statement on an open connection. Close resets any earlier
            // result on that statement before it is compiled again or run.
            _validate();
            mySqlStmt.Close();
            if (!myPrepared)
                Prepare();

            // SchemaOnly or KeyInfo skip execution, so only the prepared statement is described.
            // For example, SchemaOnly|CloseConnection passes the bit test and no execution
            // happens.
            if(((behavior & CommandBehavior.SchemaOnly) != CommandBehavior.SchemaOnly) &&
               ((behavior & CommandBehavior.KeyInfo) != CommandBehavior.KeyInfo))
                executeWithParams();

            // The column count is refreshed from this execution, then setting Reader to null
            // closes any reader left over from an earlier run.
            _updateData();
            Reader = null;
        }

        public override int ExecuteNonQuery()
        {
            _execute(CommandBehavior.Default);
            // A non-zero column count means the statement returns rows.
            if(myColumnCount != 0)
                // driver is supposed to return -1 for SELECTS
                return -1;

            return GetRowCount();
        }

        internal int GetRowCount()
        {
            // The row count is unsigned 64-bit and is capped to fit an int. For example,
            // 3,000,000,000 becomes 2,147,483,647.
            ulong rc = mySqlStmt.RowCount;
            if (rc > int.MaxValue)
                rc = int.MaxValue;
            return (int)rc;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        public new RdmDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new RdmDataReader ExecuteReader(System.Data.CommandBehavior behavior)
        {
            _execute(behavior);
            // The new reader is stored in Reader, so the next execution, Close or ConnectionClosed
            // will close it.
            Reader = new RdmDataReader(this, behavior);
            return Reader;
        }

        IDataReader IDbCommand.ExecuteReader()
        {
            return ExecuteReader();
        }

        IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        public override Object ExecuteScalar()
        {
            // An empty result gives null. The reader is closed however the read ends.
            using (RdmDataReader reader = ExecuteReader(CommandBehavior.Default))
            {
                if (!reader.Read())
                    return null;

                // Only the first column of the first row is returned, and any further rows are
                // ignored.
                return reader.GetValue(0);
            }
        }

        private void PrepareStatement(string text)
        {
            mySqlStmt.Prepare(text);
            myPrepared = true;
        }

        public override void Prepare()
        {
            _validate();
            // Text is compiled as given. Any other type is turned into a call that passes one
            // placeholder per parameter.
            if (CommandType == CommandType.Text)
            {
                PrepareStatement(CommandText);
            }
            else
            {
                // Build string for table_name([par1][, par2][, par3]...) syntax;
                StringBuilder cmd = new StringBuilder(CommandText);

                // For example, CommandText "proc" with three parameters gives "proc(?,?,?)". With
                // no parameters the text stays "proc" and no parentheses are added.
                if (Parameters.Count > 0)
                {
                    cmd.Append("(");
                    for (int ii = 0; ii < Parameters.Count; ++ii)
                    {
                        if (ii > 0)
                            cmd.Append(",");
                        cmd.Append("?");
                    }
                    cmd.Append(")");
                }
                PrepareStatement(cmd.ToString());
            }
        }

        internal RsqlRow Fetch()
        {
            // Each row fetch first checks that the connection is still set and open.
            _validate();
            return mySqlStmt.Fetch();
        }

        internal void Close()
        {
            // The reader is closed first, then the statement is freed, and finally the command
            // leaves its connection.
            Reader = null;
            if (mySqlStmt != null)
            {
                mySqlStmt.Free();
            }
            if (Connection != null)
            {
                Connection.RemoveCommand(this);
                Connection = null;
            }
        }

        internal void ConnectionClosed()
        {
            // Called when the connection closes. The command stays attached, so the next execution
            // obtains a fresh statement through _validate.
            Reader = null;
            FreeSqlStmt();
        }

        private void _validate()
        {
            // Every statement operation passes through here. A missing or closed connection throws
            // RdmException before the statement is touched.
            if (Connection == null)
            {
                throw new RdmException(RsqlErrorCode.eSQL_SYSTEM, "Command not associated with a connection");
            }
            else if (Connection.State == ConnectionState.Closed)
            {
                throw new RdmException(RsqlErrorCode.eCONNNOTOPEN);
            }
            if (mySqlStmt == null)
            {
                // A new handle has nothing compiled, which is why the prepared flag is reset
                // below.
                mySqlStmt = Connection.NewSQLStatement();
                if (mySqlStmt == null)
                {
                    throw new RdmException(RsqlErrorCode.eSQL_SYSTEM,
                        "Could not get a new SQL Statment");
                }
                myPrepared = false;
            }
        }

        private void _updateData()
        {
            StmtType t = mySqlStmt.StatementType;

            // Only SELECT and EXECUTE statements report columns. Any other type yields 0, so
            // ExecuteNonQuery returns the row count for it.
            if(t == StmtType.sqlSELECT || t == StmtType.sqlEXECUTE)
                myColumnCount = mySqlStmt.ColumnCount;
            else
                myColumnCount = 0;
        }

        internal RsqlDescriptor DescribeCol(int ii)
        {
            _validate();
            return mySqlStmt.DescribeCol(ii);
        }

        internal bool MoreResults()
        {
            _validate();
            // Returns false when there are no further results, and the column count is left
            // unchanged.
            if (!mySqlStmt.MoreResults())
                return false;
            // Each further result has its own columns, whatever the first statement's type.
            myColumnCount = mySqlStmt.ColumnCount;
            return true;
        }

        private void init(string text, RdmConnection connection)
        {
            // The CommandText setter turns null into "", and the Connection setter registers the
            // command with the connection. The parameter collection is created last and bound to
            // this command.
            CommandText = text;
            Connection = connection;
            myParameterCollection = new RdmParameterCollection(this);
        }
    }
}
