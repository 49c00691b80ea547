using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Garrovia.Rdm.Util;
using Garrovia.Rdm.Sql;
using System.Transactions;

namespace Garrovia.Rdm
{
// designed to meet the ado.net connection object specification 
// for .NET Framework 3.0 System.Data namespace         
    public sealed class RdmConnection :
                         DbConnection,
                         IDbConnection
    {
        private static string myDefaultDatabaseName = "";
        private static bool   myDefaultAutoCommit = true;
        private static RdmOpenMode myDefaultOpenMode = RdmOpenMode.OPEN_SHARED;
        private static RdmDateFormat myDefaultDateFormat = RdmDateFormat.RDM_YYYYMMDD;
        private static char   myDefaultDateSeparator = '-';
        private static int    myDefaultLockTimeout = 10;
        private static bool   myDefaultSnapshotMode = false;
        private static RdmTfsType myDefaultTfsType = RdmTfsType.TfsTypeUnspecified;
        private static string myDefaultDocumentRoot = "";

        private ConnectionState myState;
        private string myConnectionString;
        private string myDatabaseName = myDefaultDatabaseName;
        private RdmHostInfo myHostinfo;
        private bool myAutoCommit = myDefaultAutoCommit;
        private RdmOpenMode myOpenMode = myDefaultOpenMode;
        private Garrovia.Rdm.Sql.Rsql mySql;
        private RdmDateFormat myDateFormat = myDefaultDateFormat;
        private char myDateSeparator = myDefaultDateSeparator;
        private int    myLockTimeout = myDefaultLockTimeout;
        private bool   mySnapshotMode = myDefaultSnapshotMode;
        private RdmTfsType myTfsType = myDefaultTfsType;
        private string myDocumentRoot = myDefaultDocumentRoot;
        private RdmTransaction myTransaction;
        private List<RdmCommand> myCommandList;
        private RdmCommand mySchemaCommand;


        /// <summary>
        /// Create a RdmConnection instance.
        /// </summary>
        public RdmConnection()
        {
            init("");
        }

        /// <summary>
        /// Create a RdmConnection instance.
        /// </summary>
        /// <param name="connectionString">
        ///  The connection string used to create a new instance of a <code>RdmConnection</code> object.  
        /// Once the connection is closed, a call to Open will create a new instance of the database and open it.
        /// See <see cref="RdmConnection.ConnectionString"/> for more information about the connection string.
        /// </param>
        public RdmConnection(string connectionString)
        {
            init(connectionString);
        }

        private void init(string connectionString)
        {
            mySql = null;
            // The state is assigned through the property. Because myState already starts as
            // Closed, no StateChange event fires during construction.
            ConnectionState = ConnectionState.Closed;
            myHostinfo = null;
            // The connection string is assigned through the property, which also resets all
            // options. Because mySql is set to null just before, this assignment cannot hit the
            // "connected" check.
            ConnectionString = connectionString;
            Transaction = null;
            myCommandList = new List<RdmCommand>();
        }

        /// <summary>
        /// Get the current <see cref="RdmTransaction"/> object.
        /// </summary>
        internal RdmTransaction Transaction
        {
            get { return myTransaction; }
            set { myTransaction = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="AutoCommit"/> option for this connection.
        /// </summary>
        /// <returns>
        /// The <see cref="AutoCommit"/> option for this connection. 
        /// The initial property value is true.
        /// </returns>
        /// <remarks>
        /// While the <see cref="AutoCommit"/> options is true (the initial value), all updates to the database or transactions made using this
        /// connection are automatically committed when it <see cref="RdmConnection.Close">Closed</see>.
        /// When the <see cref="AutoCommit"/> option is false, all updates and <see cref="RdmTransaction">transactions</see> must be explicitly committed.     
        /// </remarks>
        public bool AutoCommit
        {
            get { return myAutoCommit; }
            set {
                // While open, the new value is sent to the engine before it is stored, so a
                // throwing engine leaves the old value in place. While closed, the value is only
                // stored and is applied by Open.
                if (myAutoCommit != value)
                {
                    if (mySql != null)
                    {
                        mySql.AutoCommit = value;
                     }
                    myAutoCommit = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the database open mode for this connection.
        /// </summary>
        /// <returns>
        /// The database open mode for this connection. 
        /// The initial value is <see cref="RdmOpenMode.OPEN_SHARED"/>.
        /// </returns>
        /// <remarks>
        /// The open mode can be either <see cref="RdmOpenMode.OPEN_EXCLUSIVE">OPEN_EXCLUSIVE</see>  
        /// or <see cref="RdmOpenMode.OPEN_SHARED">OPEN_SHARED</see> (the default).
        /// </remarks>
        public RdmOpenMode OpenMode
        {
            get { return myOpenMode; }
            set {
                // The open mode is fixed once the engine session exists, because Open passes it to
                // the engine constructor.
                if (myOpenMode != value)
                {
                    if (mySql != null)
                    {
                        throw new System.ArgumentException("Cannot change the open mode while the connection is open");
                     }
                    myOpenMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the date format for this connection. 
        /// </summary>
        /// <returns>
        /// The date format for this connection. 
        /// The initial value is <see cref="RdmDateFormat.RDM_YYYYMMDD"/>.
        /// </returns>
        /// <remarks>
        /// The date format can be any <see cref="RdmDateFormat">enumerated</see> format.
        /// </remarks>
        public RdmDateFormat DateFormat
        {
            get { return myDateFormat; }
            set {
                if (myDateFormat != value)
                {
                    if (mySql != null)
                    {
                        mySql.RDateFormat = value;
                    }
                    myDateFormat = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the date separator character for this connection. 
        /// </summary>
        /// <returns>
        /// The date separator character for this connection. 
        /// The initial value is a hyphen character ('-').
        /// </returns>
        /// <remarks>
        /// Only a hyphen ('-') or slash  ('/') character is a valid date separator character.
        /// </remarks>
        public char DateSeparator
        {
            get { return myDateSeparator; }
            set {
                // The separator is validated first, so '.' throws even while the connection is
                // closed.
                char newSeparator = ValidateDateSeparator(value);
                if (myDateSeparator != newSeparator)
                {
                    if (mySql != null)
                    {
                        mySql.RDateSeparator = newSeparator;
                    }
                    myDateSeparator = newSeparator;
                }
            }
        }

        /// <summary>
        /// Gets or sets the lock timeout (in seconds) for this connection. 
        /// </summary>
        /// <returns>
        /// The lock timeout ( in seconds) for this connection. 
        /// The initial value is 10.
        /// </returns>
        /// <remarks>
        /// The lock timeout is the number of seconds that transactions wait when they require a lock that cannot be granted 
        /// because other transactions have an incompatible lock. 
        /// </remarks>
        public int LockTimeout
        {
            get { return myLockTimeout; }
            set {
                if (myLockTimeout != value)
                {
                    if (mySql != null)
                    {
                        mySql.LockTimeout = value;
                    }
                    myLockTimeout = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the snapshot mode for this connection. 
        /// </summary>
        /// <returns>
        /// The snapshot mode for this connection. 
        /// The initial value is false.
        /// </returns>
        /// <remarks>
        /// If snapshot mode is enabled (true), then all read-only transactions will see a
        /// snapshot version of the database representing the state of the database prior to
        /// the currently active updating transaction even if the updating transaction has
        /// been committed. If there is no currently active updating transaction, the
        /// read-only transaction will see the current database state.
        /// If snapshot mode is not enabled (false), then read-only transactions also lock
        /// the database. If a read-only transaction has started and an updating transaction becomes
        /// active, then the updating transaction will block until the read-only transaction completes.
        /// </remarks>
        public bool SnapshotMode
        {
            get { return mySnapshotMode; }
            set {
                if (mySnapshotMode != value)
                {
                    if (mySql != null)
                    {
                        mySql.SnapshotMode = value;
                    }
                    mySnapshotMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the TFS type to be used for this connection.
        /// </summary>
        /// <returns>
        /// The TFS type for this connection. 
        /// The initial value is  RdmTfsType.TfsTypeUnspecified.
        /// </returns>
        /// <remarks>
        /// See the ConnectionString document for information on <see cref="RdmConnectionStringBuilder.TfsType">TFS_TYPE</see> values.
        /// <para/>
        /// The TFS type cannot be changed while the connection is active.
        /// </remarks>
        public RdmTfsType TfsType
        {
            get { return myTfsType; }
            set {
                if (myTfsType != value)
                {
                    // The TFS type and document root are constructor arguments of the local
                    // engine, so they cannot change while a session exists.
                    if (mySql != null)
                    {
                        throw new System.ArgumentException("Cannot change the TFS type while the connection is open");
                     }
                    myTfsType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the document root path for this connection.
        /// </summary>
        /// <returns>
        /// The document root path for this connection. 
        /// The initial value is  empty/undefined.
        /// </returns>
        /// <remarks>
        /// See the ConnectionString document for information on <see cref="RdmConnectionStringBuilder.DocumentRoot">DOCUMENT_ROOT</see> values.
        /// <para/>
        /// The document root path cannot be changed while the connection is active.
        /// </remarks>
        public string DocumentRoot
        {
            get { return myDocumentRoot; }
            set {
                if (myDocumentRoot != value)
                {
                    if (mySql != null)
                    {
                        throw new System.ArgumentException("Cannot change the DocumentRoot while the connection is open");
                    }
                    myDocumentRoot = value;
                }
            }
        }

        /* validate the date separator character */
        private static char ValidateDateSeparator(char dateSeparator)
        {
            // Only '-' and '/' are accepted. Any other character throws ArgumentException.
            switch (dateSeparator)
            {
                case '-':
                case '/':
                    return dateSeparator;
                default:
                    throw new System.ArgumentException("Invalid date separator");
            }
        }

        /* find/validate Rdm and create a new Sql statement */
        internal RsqlStatement NewSQLStatement()
        {
            // Only Closed is rejected. Any other state dereferences mySql, which Open sets before
            // reporting Open.
            if (ConnectionState == ConnectionState.Closed)
            {
                throw new System.InvalidOperationException("Connection is closed");
            }

            return mySql.CreateStatement();
        }

        internal void AddCommand(RdmCommand cmd)
        {
            lock (myCommandList)
            {
                myCommandList.Add(cmd);
            }
        }

        internal void RemoveCommand(RdmCommand cmd)
        {
            lock (myCommandList)
            {
                myCommandList.Remove(cmd);
            }
        }

        /* return the transaction type to be used starting a transaciton  */
        internal TransactionType getTransactionType(bool ro)
        {
            // Maps the read-only flag to the engine transaction type used by Commit and Rollback.
            // The ro value passed there must match the one passed to Begin.
            TransactionType transType;
            if (ro)
                transType = TransactionType.transTypeRead;
            else
                transType = TransactionType.transTypeUpdate;
            return transType;
        }

        /* start a transaction */
        internal void Begin(string id, bool ro)
        {
            if (ro)
                mySql.BeginRead(id);
            else
                mySql.BeginUpdate(id);
        }

        /* commit a transaction */
        internal void Commit(bool ro)
        {
            // Transaction is cleared before the engine call, so even if the commit throws, a new
            // transaction can still be started.
            Transaction = null;
            mySql.Commit(getTransactionType(ro));
        }

        /* roll back a transaction */
        internal void Rollback(bool ro)
        {
            // Transaction is cleared before the engine call, so a failed rollback does not block
            // the next BeginTransaction.
            Transaction = null;
            mySql.Rollback(getTransactionType(ro));
        }

        /* start a transaction */
        [ComVisibleAttribute(true)]
        protected override DbTransaction BeginDbTransaction(
                           System.Data.IsolationLevel il)
        {
            return BeginTransaction(null, il);
        }

        /// <summary>
        /// Begin a new transaction using <see cref="IsolationLevel"/> of <see cref="System.Data.IsolationLevel.Serializable"/>.
        /// </summary>
        /// <returns>
        /// A new <see cref="RdmTransaction"/> object, representing the new transaction.
        /// </returns>
        /// <remarks>
        /// Once a transaction is committed or rolled back, then you must access the database again 
        /// using the original <see cref="RdmConnection"/> object in order to continue processing. 
        /// </remarks>
        [ComVisibleAttribute(true)]
        public RdmTransaction BeginTransaction()
        {
            return BeginTransaction(null, System.Data.IsolationLevel.Serializable);
        }

        /// <summary>
        /// Begin a new transaction using <see cref="IsolationLevel"/> specified by <paramref name="il"/>.
        /// </summary>
        /// <param name="il">
        /// The  <see cref="IsolationLevel"/> to use while executing the <see cref="RdmTransaction"/> object.
        /// </param>
        /// <returns>
        /// A new <see cref="RdmTransaction"/> object, representing the new transaction.
        /// </returns>
        /// <remarks>
        /// Once a transaction is committed or rolled back, then you must access the database again 
        /// using the original <see cref="RdmConnection"/> object in order to continue processing.  
        /// </remarks>
        [ComVisibleAttribute(true)]
        public RdmTransaction BeginTransaction(System.Data.IsolationLevel il)
        {
            return BeginTransaction(null, il);
        }

        /// <summary>
        /// Begin a new named transaction using <see cref="IsolationLevel"/> of <see cref="System.Data.IsolationLevel.Serializable"/>.
        /// </summary>
        /// <param name="name">
        /// The name to use for this transaction.  For the transaction to be committed by the database, this name
        /// must match the name used in the corresponding <see cref="RdmTransaction.Commit(string)"/> or
        /// <see cref="RdmTransaction.Rollback(string)"/> method call.
        /// </param>
        /// <returns>
        /// A new <see cref="RdmTransaction"/> object, representing the new transaction.
        /// </returns>
        /// <remarks>
        /// Once a transaction is committed or rolled back, then you must access the database again 
        /// using the original <see cref="RdmConnection"/> object in order to continue processing. 
        /// </remarks>
        public RdmTransaction BeginTransaction(string name)
        {
            return BeginTransaction(name, System.Data.IsolationLevel.Serializable);
        }

        /// <summary>
        /// Begin a new named transaction using <see cref="IsolationLevel"/> specified by <paramref name="il"/>.
        /// </summary>
        /// <param name="name">
        /// The name to use for this transaction.  For the transaction to be committed by the database, this name
        /// must match the name used in the corresponding <see cref="RdmTransaction.Commit(string)"/> or
        /// <see cref="RdmTransaction.Rollback(string)"/> method call.
        /// </param>
        /// <param name="il">
        /// The  <see cref="IsolationLevel"/> to use while executing the <see cref="RdmTransaction"/> object.
        /// </param>
        /// <returns>
        /// A new <see cref="RdmTransaction"/> object, representing the new transaction.
        /// </returns>
        /// <remarks>
        /// Once a transaction is committed or rolled back, then you must access the database again 
        /// using the original <see cref="RdmConnection"/> object in order to continue processing. 
        /// </remarks>
        public RdmTransaction BeginTransaction(string name, System.Data.IsolationLevel il)
        {
            // Only one transaction can be active per connection. It stays active until
            // Commit(bool) or Rollback(bool) clears it.
            if (ConnectionState != ConnectionState.Open)
            {
                throw new System.InvalidOperationException("Connection is closed");
            }
            if (Transaction != null)
            {
                throw new System.InvalidOperationException("Another transaction is already active");
            }
            // The isolation level and name are passed to RdmTransaction. The read-only or update
            // choice is made later through Begin(id, ro).
            Transaction = new RdmTransaction(this, name, il);

            return Transaction;
        }

        IDbTransaction IDbConnection.BeginTransaction()
        {
            return BeginTransaction();
        }
        IDbTransaction IDbConnection.BeginTransaction(System.Data.IsolationLevel il)
        {
            return BeginTransaction(il);
        }

        /// <summary>
        /// Gets or sets the connection string for this connection. 
        /// </summary>
        /// <returns>
        /// The connection string for this connection. 
        /// The initial value is an empty string.
        /// </returns>
        /// <remarks>
        /// This string has the syntax described in the ConnectionString document in the Analysis folder of the distribution.
        /// There are two synonymous methods of creating a connection string, described in <see cref="ConnectionString"/> 
        /// and <see cref="RdmConnectionStringBuilder"/>.
        /// </remarks>
        [ComVisibleAttribute(true)]
        public override string ConnectionString
        {
            get
            {
                return myConnectionString;
            }
            set
            {
                // The connection string can only be changed while no engine session exists.
                if (mySql != null)
                {
                    throw new System.ArgumentException("Cannot change the ConnectionString on a connected Connection");
                 }

                // The string is parsed before anything is stored. A parse failure leaves the
                // previous string and all settings untouched.
                RdmConnectionStringBuilder csb = new RdmConnectionStringBuilder(value);

                myConnectionString = value;

                // Only the exact, case-sensitive Host value "local" selects the embedded engine. A
                // missing host still builds host info with its default host.
                if (csb.Host != null && csb.Host.Equals("local"))
                {
                    myHostinfo = null;
                }
                else
                {
                    myHostinfo = new RdmHostInfo();
                    if (csb.Host != null)
                    {
                        myHostinfo.Host = csb.Host;
                    }
                    // A port of -1 from the builder means "not given", so the RdmHostInfo default
                    // port is kept.
                    if (csb.Port != -1)
                    {
                        myHostinfo.Port = csb.Port;
                    }
                }
                myDatabaseName = csb.Database;

                // Assigning the connection string resets every option to the value from the
                // builder, discarding anything set through the properties earlier.
                myAutoCommit = csb.AutoCommit;
                myOpenMode = csb.OpenMode;
                myDateFormat = csb.DateFormat;
                myDateSeparator = csb.DateSeparator;
                myLockTimeout = csb.LockTimeout;
                mySnapshotMode = csb.SnapshotMode;
                myTfsType = csb.TfsType;
                myDocumentRoot = csb.DocumentRoot;
            }
        }

        /// <summary>
        /// Create a <see cref="RdmCommand">command</see> object associated with this <see cref="RdmConnection"/>.
        /// </summary>
        [ComVisibleAttribute(true)]
        protected override System.Data.Common.DbCommand CreateDbCommand()
        {
            // Every command created here is registered, so Close can notify it and Dispose can
            // close it.
            RdmCommand cmd = new RdmCommand(this);
            lock (myCommandList)
            {
                myCommandList.Add(cmd);
            }
            return (cmd);
        }

        /// <summary>
        /// Create a <see cref="RdmCommand">command</see> object associated with this <see cref="RdmConnection"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="RdmCommand"/> object.
        /// </returns>
        [ComVisibleAttribute(true)]
        public new RdmCommand CreateCommand()
        {
            return (RdmCommand)base.CreateCommand();
        }

        IDbCommand IDbConnection.CreateCommand()
        {
            return CreateCommand();
        }


        /// <summary>
        /// Open the <see cref="RdmConnection"/> using the the parameters defined in the <see cref="RdmConnection.ConnectionString"/> property.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void Open()
        {
            // Reopening an open connection closes it first, so any active transaction is rolled
            // back and every registered command is told the connection closed before the new
            // engine session is created.
            if (ConnectionState != System.Data.ConnectionState.Closed)
            {
                Close();
            }
            // A non-null myHostinfo selects the networked engine. The ConnectionString setter
            // leaves it null only for Host "local", so an empty connection string also goes over
            // TCP with the default host and port.
            if (myHostinfo != null)
            {
                mySql = new Garrovia.Rdm.Sql.RsqlTCP(myHostinfo, myDatabaseName, OpenMode);
            }
            else
            {
                mySql = new Garrovia.Rdm.Sql.RsqlLocal(myDatabaseName, OpenMode, TfsType, DocumentRoot);
            }
            // The state is set to Open before the settings are pushed. If one of the assignments
            // below throws, the connection still reports Open with mySql set, and Close can
            // release it.
            ConnectionState = System.Data.ConnectionState.Open;
            // Only settings that differ from what the session is assumed to start with are pushed.
            // AutoCommit is pushed only when true, and SnapshotMode only when true. The other
            // values are compared with the static defaults, so changing a myDefault field also
            // changes which values get sent here.
            if (AutoCommit)
            {
                mySql.AutoCommit = AutoCommit;
            }
            if (DateFormat != myDefaultDateFormat)
            {
                mySql.RDateFormat = DateFormat;
            }
            if (DateSeparator != myDefaultDateSeparator)
            {
                mySql.RDateSeparator = DateSeparator;
            }
            if (LockTimeout != myDefaultLockTimeout)
            {
                mySql.LockTimeout = myLockTimeout;
            }
            if (SnapshotMode)
            {
                mySql.SnapshotMode = SnapshotMode;
            }
        }

        /// <summary>
        /// Set the name of the database to be used when calling <see cref="RdmConnection.Open()"/>
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void ChangeDatabase(string databaseName)
        {
            // The database name is stored even while closed and is used by the next Open. While
            // open, it is also forwarded to the engine.
            if (databaseName == null)
                throw new System.ArgumentNullException("databaseName");
            myDatabaseName = databaseName;
            if (ConnectionState == ConnectionState.Open)
            {
                mySql.Database = myDatabaseName;
            }
        }

        /// <summary>
        /// Close the <see cref="RdmConnection"/>.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void Close()
        {
            // The schema command is dropped even when the connection is already closed, so the
            // next GetSchema creates a fresh command.
            mySchemaCommand = null;
            // The state is set to Closed before anything else. Commands are notified and the
            // transaction is rolled back while mySql is still alive, and the engine session is
            // freed last. Calling Close on a closed connection only drops the cached schema
            // command.
            if (ConnectionState != System.Data.ConnectionState.Closed)
            {
                ConnectionState = System.Data.ConnectionState.Closed;
                lock (myCommandList)
                {
                    foreach (RdmCommand cmd in myCommandList)
                    {
                        cmd.ConnectionClosed();
                    }
                }
                // Rollback runs through the transaction object, which is expected to call back
                // into Rollback(bool) here and clear Transaction. This has to happen before
                // mySql.Free, because Rollback(bool) uses mySql.
                if (Transaction != null)
                {
                     Transaction.Rollback();
                }
                mySql.Free();
                mySql = null;
            }
        }

        public override void EnlistTransaction(Transaction transaction)
        {
            throw new System.NotSupportedException();
        }

        /* escape single quotes in a value used inside a SQL string literal */
        private static string EscapeLiteral(string s)
        {
            // Single quotes are doubled so the value stays inside the quoted literal: O'Neil
            // becomes O''Neil. Callers only pass non-null strings.
            return s.Replace("'", "''");
        }

        private static DataTable GetMetaDataCollection(string[] restrictionValues)
        {
            // The collection list accepts no restrictions, but null and a zero-length array are
            // both fine.
            if (restrictionValues != null && restrictionValues.Length != 0)
                throw new ArgumentOutOfRangeException("restrictionValues", "Too many restriction values");

            DataTable tbl = new DataTable();
            tbl.Locale = System.Globalization.CultureInfo.InvariantCulture;
            DataColumn col = new DataColumn("CollectionName", System.Type.GetType("System.String"));
            tbl.Columns.Add(col);

            col = new DataColumn("NumberOfRestrictions", System.Type.GetType("System.Int32"));
            tbl.Columns.Add(col);

            col = new DataColumn("NumberOfIdentifierParts", System.Type.GetType("System.Int32"));
            tbl.Columns.Add(col);

            DataRow row = tbl.NewRow();
            // Each row gives the collection name, the number of restriction values its query
            // builder accepts, and the identifier parts. For example, Indexes accepts 4
            // restrictions: database, table, index name and IsPrimary.
            row[0] = RdmMetaDataCollectionNames.Columns;
            row[1] = 3;
            row[2] = 3;
            tbl.Rows.Add(row);

            row = tbl.NewRow();
            row[0] = RdmMetaDataCollectionNames.DataTypes;
            row[1] = 1;
            row[2] = 0;
            tbl.Rows.Add(row);

            row = tbl.NewRow();
            row[0] = RdmMetaDataCollectionNames.ForeignKeys;
            row[1] = 3;
            row[2] = 3;
            tbl.Rows.Add(row);

            row = tbl.NewRow();
            row[0] = RdmMetaDataCollectionNames.ForeignKeyColumns;
            row[1] = 4;
            row[2] = 4;
            tbl.Rows.Add(row);

            row = tbl.NewRow();
            row[0] = RdmMetaDataCollectionNames.IndexColumns;
            row[1] = 4;
            row[2] = 4;
            tbl.Rows.Add(row);

            row = tbl.NewRow();
            row[0] = RdmMetaDataCollectionNames.Indexes;
            row[1] = 4;
            row[2] = 3;
            tbl.Rows.Add(row);

            row = tbl.NewRow();
            row[0] = RdmMetaDataCollectionNames.MetaDataCollections;
            row[1] = 0;
            row[2] = 0;
            tbl.Rows.Add(row);

            row = tbl.NewRow();
            row[0] = RdmMetaDataCollectionNames.Tables;
            row[1] = 3;
            row[2] = 2;
            tbl.Rows.Add(row);

            return tbl;
        }

        private static string GetTablesQuery(string[] restrictionValues)
        {
            StringBuilder qry = new StringBuilder();

            qry.Append("select dbname 'DatabaseName', ");
            qry.Append("name 'TableName', ");
            qry.Append("type 'TableType' ");

            qry.Append("from sys$table");

            // Restriction positions are fixed: a null entry is skipped but still uses up its
            // position. For example, {null, "T%"} produces " where name like 'T%'". The first
            // non-null entry adds "where", and later ones add "and".
            if (restrictionValues != null)
            {
                int i = 0;
                string op = " where";

                foreach (string s in restrictionValues)
                {
                    if (s != null)
                    {
                        qry.Append(op);

                        switch (i)
                        {
                            case 0:
                                qry.Append(" dbname like");
                                break;

                            case 1:
                                qry.Append(" name like");
                                break;

                            case 2:
                                // TableType is compared with "=" rather than "like", so wildcards
                                // are not expanded for it.
                                qry.Append(" type =");
                                break;

                            // A non-null value beyond the last supported position throws. Trailing
                            // nulls past that position are accepted.
                            default:
                                throw new ArgumentOutOfRangeException("restrictionValues", "Too many restriction values");
                        }

                        qry.Append(" '" + EscapeLiteral(s) + "'");

                        op = " and";
                    }

                    i++;
                }
            }

            // The ORDER BY uses the column aliases from the select list, so renaming an alias
            // requires changing it here too.
            qry.Append(" order by TableType, DatabaseName, TableName");

            return qry.ToString();
        }



        private static string GetColumnsQuery(string[] restrictionValues)
        {
            StringBuilder qry = new StringBuilder();

            qry.Append("select dbname 'DatabaseName', tabname 'TableName', name 'ColumnName', colno 'OrdinalPosition', ado_type 'DataType', convert(nullable,boolean) 'Nullable' from sys$column");

            if (restrictionValues != null)
            {
                int i = 0;
                string op = " where";

                foreach (string s in restrictionValues)
                {
                    if (s != null)
                    {
                        qry.Append(op);

                        switch (i)
                        {
                            case 0:
                                qry.Append(" dbname");
                                break;

                            case 1:
                                qry.Append(" tabname");
                                break;

                            case 2:
                                qry.Append(" name");
                                break;


                            default:
                                throw new ArgumentOutOfRangeException("restrictionValues", "Too many restriction values");
                        }

                        qry.Append(" like '" + EscapeLiteral(s) + "'");

                        op = " and";
                    }

                    i++;
                }
            }

            qry.Append(" order by DatabaseName, TableName, OrdinalPosition");

            return qry.ToString();
        }


        private static string GetIndexesQuery(string[] restrictionValues)
        {
            StringBuilder qry = new StringBuilder();

            // DISTINCT folds the per-column rows of sys$key into one row per index. No ORDER BY is
            // added, so the row order is whatever the engine returns.
            qry.Append("select distinct dbname 'DatabaseName', tabname 'TableName', name 'IndexName', convert(is_primary,boolean) 'IsPrimary' from sys$key");

            if (restrictionValues != null)
            {
                int i = 0;
                string op = " where";

                foreach (string s in restrictionValues)
                {
                    if (s != null)
                    {
                        qry.Append(op);

                        switch (i)
                        {
                            case 0:
                                qry.Append(" dbname");
                                break;

                            case 1:
                                qry.Append(" tabname");
                                break;

                            case 2:
                                qry.Append(" name");
                                break;

                            // The IsPrimary restriction accepts only the exact strings "True" and
                            // "False". Any other value becomes "is_primary = 2", and no quoted
                            // literal is appended for this position.
                            case 3:
                                if (s.Equals("True"))
                                    qry.Append(" is_primary = 1");
                                else if (s.Equals("False"))
                                    qry.Append(" is_primary = 0");
                                else
                                    qry.Append(" is_primary = 2");
                                break;

                            default:
                                throw new ArgumentOutOfRangeException("restrictionValues", "Too many restriction values");
                        }
                        if (i != 3)
                        {
                            qry.Append(" like '" + EscapeLiteral(s) + "'");
                        }
                        op = " and";
                    }

                    i++;
                }
            }

            return qry.ToString();
        }


        private static string GetIndexColumnsQuery(string[] restrictionValues)
        {
            StringBuilder qry = new StringBuilder();

            qry.Append("select dbname 'DatabaseName', tabname 'TableName', name 'IndexName', colname 'ColumnName', colno 'OrdinalPosition' from sys$key ");

            if (restrictionValues != null)
            {
                int i = 0;
                string op = " where";

                foreach (string s in restrictionValues)
                {
                    if (s != null)
                    {
                        qry.Append(op);

                        switch (i)
                        {
                            case 0:
                                qry.Append(" dbname");
                                break;

                            case 1:
                                qry.Append(" tabname");
                                break;

                            case 2:
                                qry.Append(" name");
                                break;

                            case 3:
                                qry.Append(" colname");
                                break;

                            default:
                                throw new ArgumentOutOfRangeException("restrictionValues", "Too many restriction values");
                        }

                        qry.Append(" like '" + EscapeLiteral(s) + "'");

                        op = " and";
                    }

                    i++;
                }
            }

            qry.Append(" order by DatabaseName, TableName, IndexName, OrdinalPosition");

            return qry.ToString();
        }



        private static string GetForeignKeysQuery(string[] restrictionValues)
        {
            StringBuilder qry = new StringBuilder();

            // DISTINCT folds the per-column rows of sys$fkey into one row per foreign key.
            qry.Append("select distinct fkdbname 'DatabaseName', fktabname 'ForeignKeyTableName', fk_name 'ForeignKeyName', pktabname 'PrimaryKeyTableName', pk_name 'PrimaryKeyName', update_rule 'UpdateRule', delete_rule 'DeleteRule' from sys$fkey");

            if (restrictionValues != null)
            {
                int i = 0;
                string op = " where";

                foreach (string s in restrictionValues)
                {
                    if (s != null)
                    {
                        qry.Append(op);

                        switch (i)
                        {
                            case 0:
                                qry.Append(" fkdbname");
                                break;

                            case 1:
                                qry.Append(" fktabname");
                                break;

                            case 2:
                                qry.Append(" fk_name");
                                break;

                            default:
                                throw new ArgumentOutOfRangeException("restrictionValues", "Too many restriction values");
                        }

                        qry.Append(" like '" + EscapeLiteral(s) + "'");

                        op = " and";
                    }

                    i++;
                }
            }

            return qry.ToString();
        }


        private static string GetForeignKeyColumnsQuery(string[] restrictionValues)
        {
            StringBuilder qry = new StringBuilder();

            qry.Append("select fkdbname 'DatabaseName', fktabname 'TableName', fk_name 'ForeignKeyName', fkcolname 'ColumnName', key_seq 'OrdinalPosition' from sys$fkey ");

            if (restrictionValues != null)
            {
                int i = 0;
                string op = " where";

                foreach (string s in restrictionValues)
                {
                    if (s != null)
                    {
                        qry.Append(op);

                        switch (i)
                        {
                            case 0:
                                qry.Append(" fkdbname");
                                break;

                            case 1:
                                qry.Append(" fktabname");
                                break;

                            case 2:
                                qry.Append(" fk_name");
                                break;

                            case 3:
                                qry.Append(" fkcolname");
                                break;

                            default:
                                throw new ArgumentOutOfRangeException("restrictionValues", "Too many restriction values");
                        }

                        qry.Append(" like '" + EscapeLiteral(s) + "'");

                        op = " and";
                    }

                    i++;
                }
            }

            qry.Append(" order by DatabaseName, TableName, ForeignKeyName, OrdinalPosition");

            return qry.ToString();
        }

        /// <summary>
        /// Each engine column is aliased to the standard DbMetaDataColumnNames column name, so the
        /// DataTypes table uses the column names that ADO.NET consumers expect.
        /// </summary>
        private static readonly string getTypesQueryInit =
            "select type_name '" + DbMetaDataColumnNames.TypeName +
            "', data_type '" + DbMetaDataColumnNames.ProviderDbType +
            "', column_size '" + DbMetaDataColumnNames.ColumnSize +
            "', create_format '" + DbMetaDataColumnNames.CreateFormat +
            "', create_parameters '" + DbMetaDataColumnNames.CreateParameters +
            "', ado_type '" + DbMetaDataColumnNames.DataType +
            "', auto_increment '" + DbMetaDataColumnNames.IsAutoIncrementable +
            "', best_match '" + DbMetaDataColumnNames.IsBestMatch +
            "', case_sensitive '" + DbMetaDataColumnNames.IsCaseSensitive +
            "', fixed_length '" + DbMetaDataColumnNames.IsFixedLength +
            "', fixed_prec_scale '" + DbMetaDataColumnNames.IsFixedPrecisionScale +
            "', long_type '" + DbMetaDataColumnNames.IsLong +
            "', nullable '" + DbMetaDataColumnNames.IsNullable +
            "', searchable '" + DbMetaDataColumnNames.IsSearchable +
            "', searchable_like '" + DbMetaDataColumnNames.IsSearchableWithLike +
            "', unsigned '" + DbMetaDataColumnNames.IsUnsigned +
            "', max_scale '" + DbMetaDataColumnNames.MaximumScale +
            "', min_scale '" + DbMetaDataColumnNames.MinimumScale +
            "', concurrency_type '" + DbMetaDataColumnNames.IsConcurrencyType +
            "', supports_literals '" + DbMetaDataColumnNames.IsLiteralSupported +
            "', literal_prefix '" + DbMetaDataColumnNames.LiteralPrefix +
            "', literal_suffix '" + DbMetaDataColumnNames.LiteralSuffix +
            "' from sys$type_ado ";

        private static string GetDataTypesQuery(string[] restrictionValues)
        {
            StringBuilder qry = new StringBuilder(getTypesQueryInit);

            if (restrictionValues != null)
            {
                int i = 0;

                foreach (string s in restrictionValues)
                {
                    if (s != null)
                    {
                        // Only position 0 (the type name) is accepted. Any later non-null value
                        // throws, so at most one WHERE clause is ever appended.
                        qry.Append(" where");

                        if (i == 0)
                            qry.Append(" type_name");
                        else
                            throw new System.ArgumentOutOfRangeException("restrictionValues", "Too many restriction values");

                        qry.Append(" like '" + EscapeLiteral(s) + "'");
                    }

                    i++;
                }
            }

            return qry.ToString();
        }

        [ComVisibleAttribute(true)]
        public override DataTable GetSchema()
        {
            return GetSchema(RdmMetaDataCollectionNames.MetaDataCollections);
        }

        [ComVisibleAttribute(true)]
        public override DataTable GetSchema(string collectionName)
        {
            return GetSchema(collectionName, null);
        }

        [ComVisibleAttribute(true)]
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            if (collectionName == null)
                throw new ArgumentNullException("collectionName", "The collection name must be specified");

            // The collection list is built in memory and needs no open connection. Every other
            // collection runs a query through the cached schema command.
            if (collectionName.Equals(RdmMetaDataCollectionNames.MetaDataCollections))
            {
                return GetMetaDataCollection(restrictionValues);
            }

            // One command is reused for all schema queries on this connection until Close clears
            // it.
            if (mySchemaCommand == null)
                mySchemaCommand = CreateCommand();

            if (collectionName.Equals(RdmMetaDataCollectionNames.Tables))
            {
                mySchemaCommand.CommandText = GetTablesQuery(restrictionValues);
            }
            else if (collectionName.Equals(RdmMetaDataCollectionNames.Columns))
            {
                mySchemaCommand.CommandText = GetColumnsQuery(restrictionValues);
            }
            else if (collectionName.Equals(RdmMetaDataCollectionNames.Indexes))
            {
                mySchemaCommand.CommandText = GetIndexesQuery(restrictionValues);
            }
            else if (collectionName.Equals(RdmMetaDataCollectionNames.IndexColumns))
            {
                mySchemaCommand.CommandText = GetIndexColumnsQuery(restrictionValues);
            }
            else if (collectionName.Equals(RdmMetaDataCollectionNames.ForeignKeys))
            {
                mySchemaCommand.CommandText = GetForeignKeysQuery(restrictionValues);
            }
            else if (collectionName.Equals(RdmMetaDataCollectionNames.ForeignKeyColumns))
            {
                mySchemaCommand.CommandText = GetForeignKeyColumnsQuery(restrictionValues);
            }
            else if (collectionName.Equals(RdmMetaDataCollectionNames.DataTypes))
            {
                mySchemaCommand.CommandText = GetDataTypesQuery(restrictionValues);
            }
            else
            {
                // The collection name is matched exactly and case-sensitively against the
                // RdmMetaDataCollectionNames values.
                throw new ArgumentOutOfRangeException("collectionName", "collection name not found");
            }

            DbDataReader reader = mySchemaCommand.ExecuteReader();

            DataTable tbl = new DataTable();
            tbl.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // The table is filled from the reader, and its locale is fixed to the invariant
            // culture so formatting does not depend on the calling thread.
            tbl.Load(reader);

            return tbl;
        }

        // IDbConnection overrides

        /// <summary>
        /// Get the name of the database for this connection.
        /// </summary>
        /// <returns>
        /// The name of the database for this connection.
        /// </returns>
        /// <remarks>
        /// Database is a read-only property.  To change the database for a new connection, 
        /// call <see cref="ChangeDatabase"/>.
        /// </remarks>
        [ComVisibleAttribute(true)]
        public override string Database
        {
            // IDbConnection override
            get { return myDatabaseName; }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        [ComVisibleAttribute(true)]
        public override string DataSource
        {
            // IDbConnection override
            get { return ""; }
        }

        // DbConnection override

        [ComVisibleAttribute(true)]
        protected override DbProviderFactory DbProviderFactory
        {
            get { return RdmProviderFactory.Instance; }
        }


        // DbConnection: IDbConnection override
        /// <summary>
        /// Get the version of the database server.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override string ServerVersion
        {
            get
            {
                // get the RDM version
                return RdmVersion.Version;
            }
        }

        /// <summary>
        /// Get the current state of the connection
        /// </summary>
        /// <returns>
        /// Current state of the connection.
        /// </returns>
        [ComVisibleAttribute(true)]
        public override ConnectionState State
        {
            // IDbConnection
            get
            {
                return ConnectionState;
            }
        }

        /* ADO.NET Connection state */
        private ConnectionState ConnectionState
        {
            get
            {
                return myState;
            }
            set
            {
                // Listeners get the old and new state before myState changes, so a handler that
                // reads State during the event still sees the old value. Setting the same state
                // twice raises no event.
                if (myState != value)
                {
                    OnStateChange(new StateChangeEventArgs(myState, value));
                    myState = value;
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The connection is closed first so commands are notified and the engine session
                // is freed. Afterwards Transaction is only non-null if Close did not clear it.
                if (ConnectionState != ConnectionState.Closed)
                {
                    Close();
                }
                if (Transaction != null)
                {
                    Transaction.Rollback();
                }
                lock (myCommandList)
                {
                    // This loop ends only if each command's Close removes that command from
                    // myCommandList, presumably through RemoveCommand. The lock on the same thread
                    // can be re-entered, so that removal does not deadlock.
                    while (myCommandList.Count >0)
                    {
                        myCommandList[0].Close();
                    }
                }
            }
        }
    }
}
