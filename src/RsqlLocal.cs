using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Garrovia.Rdm.Sql
{
    /// <summary>
    /// A local connection to an RDM database.
    /// </summary>
    public sealed class RsqlLocal : Rsql, IDisposable
    {
        /// <summary>
        /// Gets or sets the TFS handle.
        /// </summary>
        /// <value>The TFS handle.</value>
        private UInt64 myTfs = 0;
        /// <summary>
        /// Native TFS handle stored as an unsigned 64-bit value; 0 means none has been allocated.
        /// </summary>
        private UInt64 Tfs
        {
            get { return this.myTfs; }
            set { this.myTfs = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RsqlLocal"/> class.
        /// </summary>
        /// <param name="databaseName">Database name.</param>
        /// <param name="openMode">Open mode.</param>
        /// <param name="tfsType">TFS type.</param>
        /// <param name="documentRoot">Document root.</param>
        public RsqlLocal(string databaseName, RdmOpenMode openMode,
                         RdmTfsType tfsType, string documentRoot)
            : base()
        {
            // If tfsType is unspecified, determine based on database path
            if (tfsType == RdmTfsType.TfsTypeUnspecified) {
                // A name with "//" is taken as a remote path; an empty or plain name uses hybrid
                // mode.
                if (string.IsNullOrEmpty(databaseName) || !databaseName.Contains("//"))
                    tfsType = RdmTfsType.TfsTypeHybrid;
                else
                    tfsType = RdmTfsType.TfsTypeRemote;
            }

            // Always true at this point, since an unspecified type was replaced above.
            if (tfsType != RdmTfsType.TfsTypeUnspecified) {
                // Setup TFS options
                string tfsOptions = "";
                // Embed, hybrid and remote each add a tfstype option; any other value leaves the
                // options empty.
                switch (tfsType) {
                    case RdmTfsType.TfsTypeHybrid:
                        tfsOptions += "tfstype=hybrid;";
                        break;
                    case RdmTfsType.TfsTypeEmbed:
                        tfsOptions += "tfstype=embed;";
                        break;
                    case RdmTfsType.TfsTypeRemote:
                        tfsOptions += "tfstype=remote;";
                        break;
                }

                // Allocate the TFS and save it in this
                RsqlErrorCode status;
                IntPtr localTfs = new IntPtr(0);
                // Serializes native calls on this connection; the same lock guards every native
                // call in this class.
                lock (this)
                {
                    if (!string.IsNullOrEmpty(documentRoot)) {
                        // Appended with no trailing separator, so docroot must be the last option.
                        tfsOptions += "docroot=" + documentRoot;
                    }

                    // The TFS must exist before Create, because AllocSql allocates the SQL handle
                    // from it.
                    status = NativeTfs.rdm_rdmAllocTFS(tfsOptions, ref localTfs);
                }
                if (status != RsqlErrorCode.sOKAY)
                    throw new RdmException(status, "rdmAllocTFS");

                // Casts through Int64 so the pointer bits survive the conversion to unsigned.
                this.Tfs = (UInt64)(Int64)localTfs;
            }

            // Runs only after the TFS is allocated; a failure above throws before any SQL handle
            // exists.
            this.Create(databaseName, openMode);
        }

        /// <summary>
        /// Finalizer frees native handles if Dispose was never called.
        /// </summary>
        ~RsqlLocal()
        {
            this._Dispose();
        }

        public void Dispose()
        {
            // Suppressing finalization after freeing stops the finalizer from freeing again.
            this._Dispose();
            GC.SuppressFinalize(this);
        }

        private void _Dispose()
        {
            // free the SQL connection
            if (this.Handle != Rsql.InvalidHandle) {
                // Must free sql before TFS
                IntPtr localSql = (IntPtr)(Int64)this.Handle;
                // Zeroed before the free so a repeat call, or the finalizer, never frees the
                // handle twice.
                this.Handle = Rsql.InvalidHandle;
                // The SQL handle is freed before the TFS it was allocated from; the result is
                // ignored because this also runs in the finalizer.
                NativeSql.rdm_sqlFree(localSql);
            }

            // free the TFS
            if (this.Tfs != 0) {
                lock (this)
                {
                    NativeRdm.rdm_tfsFree((IntPtr)(Int64)this.Tfs);
                }
                // Zeroing makes a later Dispose skip the TFS free.
                this.Tfs = 0;
            }
        }

        /// <summary>
        /// Allocates the Sql pointer
        /// </summary>
        protected override void AllocSql()
        {
            IntPtr localSql = new IntPtr(0);
            RsqlErrorCode err;

            lock (this)
            {
                // Needs a valid TFS; the new SQL handle is stored only on success.
                err = NativeSql.rdm_tfsAllocSql((IntPtr)(Int64)this.Tfs, ref localSql);
            }

            if (err != RsqlErrorCode.sOKAY)
                throw new RdmException(err, "AllocSql");
            this.Handle = (UInt64)(Int64)localSql;
        }

        /// <summary>
        /// Frees the Sql pointer - throws an exception if failure
        /// </summary>
        protected override void SqlFree()
        {
            RsqlErrorCode err;
            lock (this)
            {
                // On failure the exception leaves Handle and the TFS in place, so Dispose can
                // still free them.
                err = NativeSql.rdm_sqlFree((IntPtr)(Int64)this.Handle);
            }
            if (err != RsqlErrorCode.sOKAY)
                throw new RdmException(err, "SqlFree");
            // Cleared before Dispose so _Dispose skips a second free of the SQL handle.
            this.Handle = Rsql.InvalidHandle;
            // Also frees the TFS and suppresses finalization, so the connection cannot be used
            // afterwards.
            this.Dispose();  //Free the tfs handle
        }

        /// <summary>
        /// Establishes a connection to the current database
        /// </summary>
        /// <returns>Error code for failure</returns>
        protected override RsqlErrorCode SqlConnect()
        {
            lock (this)
            {
                // Empty name and null options with zero length connect to the current database
                // with default settings.
                return (NativeSql.rdm_sqlConnect((IntPtr)(Int64)this.Handle, "", null, 0));
            }
        }

        /// <summary>
        /// Disconnects from the current database
        /// </summary>
        protected override void SqlDisconnect()
        {
            RsqlErrorCode err;
            lock (this)
            {
                err = NativeSql.rdm_sqlDisconnect((IntPtr)(Int64)this.Handle);
            }
            if (err != RsqlErrorCode.sOKAY)
                throw new RdmException(err, "SqlDisconnect");
        }

        /// <summary>
        /// Create a RsqlStatement object for this local connection.
        /// </summary>
        /// <returns>The RSQL statement object</returns>        
        public override RsqlStatement CreateStatement()
        {
            return new RsqlLocalStatement(this);
        }

        /// <summary>
        /// Opens the database with the specified mode
        /// </summary>
        /// <param name="databaseName">name of database</param>
        /// <param name="mode">access mode</param>
        protected override RsqlErrorCode SqlOpenDb(string databaseName,
            RdmOpenMode mode)
        {
            lock (this)
            {
                // The open mode is passed to the native call as its integer value.
                return (NativeSql.rdm_sqlOpenDatabase((IntPtr)(Int64)this.Handle, databaseName, (int)mode));
            }
        }

        /// <summary>
        /// Closes the current database
        /// </summary>
        protected override void SqlCloseDb(string databaseName)
        {
            lock (this)
            {
                // The native status is ignored, so closing never throws here.
                NativeSql.rdm_sqlCloseDatabase((IntPtr)(Int64)this.Handle, databaseName);
            }
        }

        /// <summary>
        /// Gets the autocommit on the current database
        /// </summary>
        /// <returns>autocommit setting</returns>
        protected override bool SqlGetAutoCommit()
        {
            RsqlErrorCode status;

            // The option value must fit in 1024 characters, including the terminator.
            StringBuilder sb = new StringBuilder(1024);
            lock (this)
            {
                status = NativeSql.rdm_sqlGetOption((IntPtr)(Int64)this.Handle, "AutoCommit", sb,
                                                     (System.UIntPtr)(UInt64)sb.Capacity,
                                                     System.UIntPtr.Zero);
            }
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "SqlGetAutoCommit");
            // Any value other than exactly "false", including an empty string, is read as
            // autocommit on.
            return sb.ToString().CompareTo("false") != 0;

        }

        /// <summary>
        /// Sets the atutocommit on the current database.
        /// </summary>
        ///<param name="autocommit">TRUE/FALSE</param>
        protected override void SqlSetAutoCommit(bool autocommit)
        {
            RsqlErrorCode status;
            lock (this)
            {
                status = NativeSql.rdm_sqlSetOption((IntPtr)(Int64)this.Handle, "AutoCommit",
                                                     autocommit ? "true" : "false");
            }
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "SqlSetAutoCommit");
        }

        /// <summary>
        /// Gets the date and time format of the current database.
        /// </summary>
        protected override void RsqlGetDateTimeFormat()
        {
            RsqlErrorCode status;
            // Defaults are placeholders the native call overwrites through its ref parameters.
            RdmDateFormat dateFormat = RdmDateFormat.RDM_YYYYMMDD;
            char dateSeparator = '-';
            RdmTimeFormat timeFormat = RdmTimeFormat.RDM_HHMMSSFFFF;
            lock (this)
            {
                status = NativeSql.rdm_sqlGetDateTimeFormat((IntPtr)(Int64)this.Handle, ref dateFormat,
                                                     ref dateSeparator, ref timeFormat);
            }
            if (RsqlErrorCode.sOKAY != status)
                throw new RdmException(status, "rdm_sqlGetDateTimeFormat");

            // Cached only after success, so a failure leaves the earlier format unchanged.
            RDateFormat = dateFormat;
            RDateSeparator = dateSeparator;
            RTimeFormat = timeFormat;
        }

        protected override void RsqlSetDateFormat(String dateFormat)
        {
            RsqlErrorCode status;
            lock (this)
            {
                // The format string goes to the engine unchecked; the engine decides whether it is
                // valid.
                status = NativeSql.rdm_sqlSetOption((IntPtr)(Int64)Handle,
                                                     "dateFormat",
                                                     dateFormat);
            }
            if (RsqlErrorCode.sOKAY != status)
                throw new RdmException(status, "rdm_sqlSetOption");
        }

        protected override void RsqlSetOpenMode(string mode)
        {
            RsqlErrorCode status;
            lock (this)
            {
                status = NativeSql.rdm_sqlSetOption((IntPtr)(Int64)Handle,
                                             "defaultOpenMode",
                                             mode);
            }
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "rsqlSetOpenMode");
        }

        /// <summary>
        /// Sets the timeout on the current database.
        /// </summary>
        /// <param name="timeout">timeout value</param>
        protected override void SqlSetTimeout(int timeout)
        {
            RsqlErrorCode status;
            lock (this)
            {
                status = NativeSql.rdm_sqlSetOption((IntPtr)(Int64)Handle,
                                                    "timeout",
                                                    timeout.ToString());

            }
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "SqlSetTimeout");
        }

        /// <summary>
        /// Sets the snapshot mode on the database.
        /// </summary>
        /// <param name="snapshotOn">TRUE/FALSE</param>
        protected override void SqlSetSnapshotMode(bool snapshotOn)
        {
            RsqlErrorCode status;
            lock (this)
            {
                status = NativeSql.rdm_sqlSetOption((IntPtr)(Int64)this.Handle, "SnapshotMode",
                                                     snapshotOn ? "true" : "false");
            }
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "SqlSetSnapshotMode");
        }

        /// <summary>
        /// Gets the transaction status of the database.
        /// </summary>
        /// <returns>transaction type of the database</returns>
        protected override TransactionType SqlTransStatus()
        {
            RsqlErrorCode status;
            // Initial value only; the native call sets the actual status.
            TransactionType transStatus = TransactionType.transTypeNone;
            lock (this)
            {
                status = NativeSql.rdm_sqlTransStatus((IntPtr)(Int64)this.Handle,
                                                       ref transStatus);
            }
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "SqlTransStatus");
            return transStatus;
        }

        /// <summary>
        /// Starts/Commits/Aborts a transaction on the database.
        /// </summary>
        /// <param name="type">start/commit/abort statement type</param>
        /// <param name="trType">transaction type</param>
        /// <param name="id">transaction id</param>
        protected override void RsqlTransact(StmtType type, TransactionType trType,
            string id)
        {
            RsqlErrorCode status;
            lock (this)
            {
                status = NativeSql.rdm_sqlTransact((IntPtr)(Int64)this.Handle,
                                                        type, trType, id);
            }
            // Not-active is tolerated, so committing or aborting with no open transaction does not
            // throw.
            if ((status != RsqlErrorCode.sOKAY) && (status != RsqlErrorCode.eTRNOTACT))
                throw new RdmException(status, "RsqlTransact");
        }

        /// <summary>
        /// Gets the primary and secondary messages given the error number.
        /// </summary>
        /// <param name="err">error number</param>
        /// <returns>primary and secondary messages</returns>
        protected override string[] RsqlGetErrorMsg(RsqlErrorCode err)
        {
            RsqlErrorCode status;
            // Slot 0 receives the primary message and slot 1 the secondary one.
            IntPtr[] msgs = new IntPtr[2];
            lock (this)
            {
                status = NativeSql.rdm_getErrorMsg(err, ref msgs[0],
                                                ref msgs[1]);
            }
            if (status != RsqlErrorCode.sOKAY)
                throw new RdmException(status, "RsqlGetErrorMsg");
            return new string[] { Marshal.PtrToStringAnsi(msgs[0]), Marshal.PtrToStringAnsi(msgs[1]) };
        }

        /// <summary>
        /// Gets the error message for the last error for the database.
        /// </summary>
        /// <returns>error string</returns>
        protected override string RsqlGetLastError()
        {
            RsqlErrorCode status;
            int len = 0;
            // Messages longer than the 1024-character buffer come back truncated.
            StringBuilder sb = new StringBuilder(1024);   //get error strings
            lock (this)
            {
                status = NativeSql.rdm_sqlGetLastError((IntPtr)(Int64)this.Handle, ref len, sb,
                                                        sb.Capacity);
            }
            switch (status)
            {
                case RsqlErrorCode.sOKAY:
                // Truncation is accepted; the caller gets the message prefix that fit.
                case RsqlErrorCode.sTRUNCATE:
                    return (sb.ToString());
            }
            throw new RdmException(status, "RsqlGetLastError");
        }
    }
}
