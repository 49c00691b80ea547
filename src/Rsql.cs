/*
 * Rsql keeps the client-side state of one SQL connection (handle, open database name, date and
 * time formats, lock timeout, snapshot and autocommit flags), while subclasses supply the engine
 * calls through the abstract Sql and Rsql methods. A subclass calls Create, which allocates and
 * connects, then applies the open mode and, when a name is given, opens the database through the
 * Database setter. Most public members call CheckHandle first, so they throw eINVHANDLE while the
 * handle is zero, before the protected Handle setter gives it a value and after Free clears it.
 * Setters that reach the engine update their cached field only after the engine call returns, so a
 * throwing call leaves the old value in place.
 */
using System;
using System.Data.Common;
using System.IO;

namespace Garrovia.Rdm.Sql
{
	/// <summary>
	/// Abstract base class for SQL APIs
	/// </summary>
	public abstract class Rsql {
		/// <summary>
		/// Zero marks the absence of a handle; CheckHandle and Free compare against it.
		/// </summary>
		public const UInt64 InvalidHandle = 0L;
		
		private UInt64 myHandle = Rsql.InvalidHandle;
		private bool myAutoCommit;
		private RdmDateFormat myRDateFormat = RdmDateFormat.RDM_YYYYMMDD;
		private char myRDateSeparator = '-';
		private RdmTimeFormat myRTimeFormat = RdmTimeFormat.RDM_HHMMSSFFFF;
		private string myDatabaseName = null;
		private RdmOpenMode myOpenMode;
		private int myLockTimeout = 10;
		private bool mySnapshotMode = false;

		protected abstract void AllocSql();
		protected abstract void SqlCloseDb(string databaseName);
		protected abstract RsqlErrorCode SqlConnect();
		protected abstract void SqlDisconnect();
		protected abstract void SqlFree();
		protected abstract bool SqlGetAutoCommit();
		protected abstract String RsqlGetLastError();
		protected abstract void RsqlGetDateTimeFormat();
		protected abstract String[] RsqlGetErrorMsg(RsqlErrorCode err);
		protected abstract RsqlErrorCode SqlOpenDb(string databaseName, RdmOpenMode mode);
		protected abstract void SqlSetAutoCommit(bool autoCommit);
		protected abstract void RsqlSetDateFormat(string dateFormat);
		protected abstract void RsqlSetOpenMode(string openMode);
		protected abstract void SqlSetSnapshotMode(bool snapshotOn);
		protected abstract void SqlSetTimeout(int timeout);
		protected abstract void RsqlTransact(StmtType type, TransactionType trType, String id);
		protected abstract TransactionType SqlTransStatus();

		public abstract RsqlStatement CreateStatement();
		
		/////////////////////////////////////////////////
		/// Used internally to get handle for API
		protected void Create(string databaseName, RdmOpenMode openMode) {
            // Create never assigns a nonzero handle itself; only the protected Handle setter can,
            // so the handle starts out invalid here.
            myHandle = Rsql.InvalidHandle;

            AllocSql();
			RsqlErrorCode e = SqlConnect();
            if (e != RsqlErrorCode.sOKAY)
            {
                // On a failed connect the allocation is released before throwing, so the caller is
                // not left holding an allocation that has to be freed.
                SqlFree();
                myHandle = Rsql.InvalidHandle;
                throw new RdmException(e, "rsqlConnect");
			}

			// The open mode has to be set before Database, because the Database setter passes
			// OpenMode to SqlOpenDb.
			OpenMode = openMode;
			
			if (databaseName != null)
				Database = databaseName;
		}

        /// <summary>
        /// Returns unmanaged handle for API.
        /// </summary>
		public UInt64 Handle {
			get {
				return myHandle;
			}
			protected set
			{
				myHandle = value;
			}
		}

		/////////////////////////////////////////////////
		/// Closes the current database and opens the named one.
		///
		public String Database {
			get {
				return myDatabaseName;
			}
			set {
				// close old database
				string oldName = myDatabaseName;
				// The name is cleared before closing, so if SqlCloseDb or SqlOpenDb throws,
				// Database reads null. Setting the same name again closes and reopens it, and
				// unlike most setters this one makes no handle check.
				myDatabaseName = null;
				if (!string.IsNullOrEmpty(oldName))
				{
					SqlCloseDb(oldName);
				}
				// open new database; a name the engine fails to open is not recorded
				RsqlErrorCode e = SqlOpenDb(value, OpenMode);
				if (e != RsqlErrorCode.sOKAY)
					throw new RdmException(e, "SqlOpenDb");
				myDatabaseName = value;
			}
		}

		public string ErrorMsgInfo {
			get {
                CheckHandle();
				return RsqlGetLastError();
			}
		}
		public RsqlError GetRsqlError(RsqlErrorCode err) {
            CheckHandle();
            String[] info = RsqlGetErrorMsg(err);
            // RsqlGetErrorMsg must return at least two strings; the first two become the second
            // and third RsqlError arguments, and the first argument is always an empty string.
            return new RsqlError("", info[0], info[1]);
        }

		/////////////////////////////////////////////////
		///
        public bool AutoCommit
        {
			get {
				return myAutoCommit;
			}
            set
            {
                CheckHandle();
                SqlSetAutoCommit(value);
                myAutoCommit = value;
			}
		}
		public RdmDateFormat RDateFormat {
			get {
				return myRDateFormat;
			}

			set {
                CheckHandle();
				// The date format is only cached; no engine call is made for it, and RTimeFormat
				// below works the same way.
				myRDateFormat = value;
			}
		}

        public char RDateSeparator
		{
			get {
				return myRDateSeparator;
			}
			set {
                CheckHandle();
				// Only '-' and '/' are accepted; any other character throws eINVDATESEP and keeps
				// the previous separator.
				switch(value) {
				case '-':
				case '/':
					myRDateSeparator = value;
					break;
				default:
					throw new RdmException(RsqlErrorCode.eINVDATESEP);
				}
			}
		}

		public RdmTimeFormat RTimeFormat {
			get {
				return myRTimeFormat;
			}
			set {
                CheckHandle();
				myRTimeFormat = value;
			}
		}
	
		public RdmOpenMode OpenMode {
			get {
				return myOpenMode;
			}
			set {
				// No handle check and no engine call: the mode only matters when Database is next
				// set, which is why Create sets it before opening.
				myOpenMode = value;			
			}
		}
	
		public int LockTimeout {
			get {
				return myLockTimeout;
			}
			set {
                CheckHandle();
                SqlSetTimeout(value);
				myLockTimeout = value;
			}
		
		}

		public bool SnapshotMode {
			get {
				return mySnapshotMode;
			}
			set {
                CheckHandle();
                SqlSetSnapshotMode(value);
				mySnapshotMode = value;
			}
		
		}
		public TransactionType TransStatus {
			get {
                CheckHandle();
                // Not cached; each read asks the engine again.
                return SqlTransStatus();
			}
		}
		#region Transaction info
		/// <summary>
		/// Start an update transaction with the specified ID
		/// </summary>
		/// <param name="id"></param>
		public void BeginUpdate(String id) {
            CheckHandle();
            RsqlTransact(StmtType.sqlSTART, TransactionType.transTypeUpdate, id);
		}

		public void BeginRead(String id) {
            CheckHandle();
            RsqlTransact(StmtType.sqlSTART, TransactionType.transTypeRead, id);
		}

        public void Commit(TransactionType trType)
        {
            CheckHandle();
            // Commit and Rollback pass an empty id with the caller's transaction type.
            RsqlTransact(StmtType.sqlCOMMIT, trType, "");
		}

        public void Rollback(TransactionType trType)
        {
            CheckHandle();
            RsqlTransact(StmtType.sqlROLLBACK, trType, "");
		}

		/// <summary>
		/// Create Save Point
		/// </summary>
		/// <param name="id"></param>
		public void CreateSavePoint(String id) {
            CheckHandle();
            // The save point operations pass transTypeNone together with the caller's id.
            RsqlTransact(StmtType.sqlSAVEPOINT, TransactionType.transTypeNone, id);
		}

		/// <summary>
		/// Rollback To Save Point
		/// </summary>
		/// <param name="id"></param>
		public void RollbackToSavePoint(String id) {
            CheckHandle();
            // This uses the same sqlROLLBACK statement as Rollback; what sets the two apart is
            // transTypeNone plus an id.
            RsqlTransact(StmtType.sqlROLLBACK, TransactionType.transTypeNone, id);
		}

		public void ReleaseSavePoint(String id) {
            CheckHandle();
            RsqlTransact(StmtType.sqlRELEASE, TransactionType.transTypeNone, id);
		}

		#endregion
		/// <summary>
		/// Can be called more than once. RdmException from disconnect or free is swallowed, so the
		/// handle is always cleared; SqlFree runs even if disconnect fails.
		/// </summary>
		public void Free() {
			if (myHandle != Rsql.InvalidHandle) {
				try {
                    SqlDisconnect();
				} catch (RdmException) {}
				try {
				    SqlFree();
				} catch (RdmException) {}
				myHandle = Rsql.InvalidHandle;
			}
		}

		public static SqlType ConvertToSqlType(int type)
		{
			// Enum.IsDefined checks the exact numeric value, so an int that is not a declared
			// SqlType member throws IOException instead of becoming an undeclared enum value.
			if(!System.Enum.IsDefined(typeof(SqlType), type))
				throw new IOException("Invalid enum type: Retrieved value " + type + " is out of range for enum SqlType");
			
            return (SqlType) type;        
		}

		/// <summary>
		/// Check if the handle is valid
		/// </summary>
		private void CheckHandle()
		{
			if (myHandle == Rsql.InvalidHandle)
				throw new RdmException(RsqlErrorCode.eINVHANDLE);
		}



	}
}
