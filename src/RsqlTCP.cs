/*
 * Drives a database connection over a TCP request/reply channel held in one RPC object. Each
 * override writes a function name, usually the connection handle and its arguments, then flushes,
 * reads an error code and reads any reply values in a fixed order. Every exchange runs under a
 * lock on the RPC object, so concurrent callers cannot interleave requests and replies, including
 * statements that reach the same object through the Rpc property. IOException from the channel
 * becomes RdmException with eSQL_COMERROR, except in RsqlGetErrorMsg, which returns null instead.
 * The channel is opened in the constructor and closed by Dispose.
 */
namespace Garrovia.Rdm.Sql
{
    #region Using Directives

    using System;
    using System.IO;
    using Garrovia.Rdm.Util;

    #endregion

    /// <summary>
    /// Implementation of RSQL provider that communicates with RSQL process
    /// using TCP communications.
    /// </summary>
    public sealed class RsqlTCP : Rsql, IDisposable
    {
        #region Private Data Members

        /// <summary>
        /// The single request/reply channel for this connection and the object every exchange locks
        /// on; the constructor opens it and Dispose sets it to null.
        /// </summary>
        private RPC rpc;
        #endregion

        #region Construction

        /// <summary>
        /// Opens the channel to the host first, then runs the inherited Create with the database
        /// name and open mode; a failure in either step ends in an exception with no open channel
        /// left behind.
        /// </summary>
        public RsqlTCP(
            RdmHostInfo hostInfo,
            string databaseName,
            RdmOpenMode openMode) : base()
        {
            try
            {
                rpc = new RPC(hostInfo);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                // A socket failure while connecting is reported as eSQL_COMERROR, with the socket
                // exception passed along to the RdmException.
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
            // A failed Create leaves no object to dispose, so the channel is closed here.
            try
            {
                Create(databaseName, openMode);
            }
            catch
            {
                Dispose();
                // The bare throw rethrows the original exception with its stack trace once the
                // channel has been closed.
                throw;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closes the channel if it is open; because rpc is then set to null, a second call does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (rpc != null)
            {
                rpc.Close();
            }
            rpc = null;
        }
        #endregion

        #region Protected Overrided Methods

        #region Miscellaneous Methods

        /// <summary>
        /// Allocate the RSQL connection.
        /// </summary>
        /// <exception cref="RdmException">
        /// <para>
        /// If there are problems allocating the connection.
        /// The RsqlErrorCode will reflect the error that occurred.
        /// The RsqlErrorMsg will describe the error.
        /// </para>
        /// </exception>      
        protected override void AllocSql()
        {
            try
            {
                lock (rpc)
                {
                    // The request carries no handle, since none exists yet; on sOKAY the next
                    // reply value is the 64-bit handle that later requests on this connection
                    // send.
                    rpc.WriteFcnId("SQL AllocConnect");
                    rpc.Flush();
                    RsqlErrorCode errorCode = rpc.ReadErrorCode();
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "AllocSql");
                    }
                    // Handle is assigned only after the code has been checked, so a failed
                    // allocation leaves it unchanged.
                    Handle = rpc.ReadUInt64();
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Frees the RSQL connection.
        /// </summary>
        /// <exception cref="RdmException">
        /// <para>
        /// If there are problems freeing the connection.
        /// The RsqlErrorCode will reflect the error that occurred.
        /// The RsqlErrorMsg will describe the error.
        /// </para>
        /// </exception>
        protected override void SqlFree()
        {
            try
            {
                lock (rpc)
                {
                    // Releases the server-side connection named by Handle; a non-sOKAY reply is
                    // thrown inside the lock, which the lock statement still releases as the
                    // exception leaves the block.
                    rpc.WriteFcnId("SQL FreeConn");
                    rpc.WriteUInt64(Handle);
                    rpc.Flush();
                    RsqlErrorCode errorCode = rpc.ReadErrorCode();
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "SqlFree");
                    }
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Connect.
        /// </summary>
        /// <exception cref="RdmException">
        /// <para>
        /// If there are problems connecting.
        /// The RsqlErrorCode will reflect the error that occurred.
        /// The RsqlErrorMsg will describe the error.
        /// </para>
        /// </exception>
        protected override RsqlErrorCode SqlConnect()
        {
            try
            {
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL Connect");
                    rpc.WriteUInt64(Handle);
                    rpc.Flush();
                    // The reply code is returned without being checked, so the caller decides
                    // which codes count as failure.
                    return rpc.ReadErrorCode();
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Disconnect.
        /// </summary>
        /// <exception cref="RdmException">
        /// <para>
        /// If there are problems disconnecting.
        /// The RsqlErrorCode will reflect the error that occurred.
        /// The RsqlErrorMsg will describe the error.
        /// </para>
        /// </exception>
        protected override void
        SqlDisconnect()
        {
            try
            {
                RsqlErrorCode errorCode;
                // The lock covers only the exchange itself; the code is tested after the lock is
                // released.
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL Disconnect");
                    rpc.WriteUInt64(Handle);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                }
                // Any code other than sOKAY is raised with the method name as context.
                if (errorCode != RsqlErrorCode.sOKAY)
                {
                    throw new RdmException(errorCode, "SqlDisconnect");
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Exposes the channel so that statements created here can send their own requests on it
        /// and lock the same object.
        /// </summary>
        public RPC Rpc
        {
            get
            {
                return rpc;
            }
        }

        /// <summary>
        /// Create an RsqlStatement object.
        /// </summary>
        public override RsqlStatement CreateStatement()
        {
            // The statement receives this connection, through which it can reach Rpc and so share
            // the channel.
            return new RsqlTCPStatement(this);
        }
        #endregion

        #region Open/Close Database Methods

        /// <summary>
        /// Open a database.
        /// </summary>
        /// <exception cref="RdmException">
        /// <para>
        /// If there are problems opening the database.
        /// The RsqlErrorCode will reflect the error that occurred.
        /// The RsqlErrorMsg will describe the error.
        /// </para>
        /// </exception>
        protected override RsqlErrorCode
        SqlOpenDb(
            string databaseName,
            RdmOpenMode mode)
        {
            try
            {
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL OpenDatabase");
                    rpc.WriteUInt64(Handle);
                    rpc.WriteString(databaseName);
                    // The open mode goes on the wire as its Int32 enum value, after the handle and
                    // the database name, in this fixed order.
                    rpc.WriteInt32((Int32)mode);
                    rpc.Flush();
                    // As in SqlConnect, the code is handed back unchecked.
                    return rpc.ReadErrorCode();
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Close a database.
        /// </summary>
        /// <exception cref="RdmException">
        /// <para>
        /// If there are problems closing the database.
        /// The RsqlErrorCode will reflect the error that occurred.
        /// The RsqlErrorMsg will describe the error.
        /// </para>
        /// </exception>
        protected override void
        SqlCloseDb(
            string databaseName)
        {
            try
            {
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL CloseDB");
                    rpc.WriteUInt64(Handle);
                    rpc.WriteString(databaseName);
                    rpc.Flush();
                    // The reply code is read so that the reply is consumed from the stream before
                    // the lock is released, which keeps the next exchange aligned.
                    rpc.ReadErrorCode();
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion

        #region Indirect Access Methods

        /// <summary>
        /// Get the auto commit value.
        /// </summary>
        protected override bool SqlGetAutoCommit()
        {
            try
            {
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetOptionIntoInt32");
                    rpc.WriteUInt64(Handle);
                    // The option is fetched as an Int32 through the GetOptionIntoInt32 function
                    // rather than SetOption's string form.
                    rpc.WriteString("Autocommit");
                    rpc.Flush();
                    RsqlErrorCode errorCode = rpc.ReadErrorCode();
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "SqlGetAutoCommit");
                    }
                    // Any nonzero value, for example 1 or -1, maps to true.
                    return (rpc.ReadInt32() != 0);
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Set the value of the auto commit flag.
        /// </summary>
        protected override void
        SqlSetAutoCommit(
            bool autocommit)
        {
            try
            {
                RsqlErrorCode errorCode;
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL SetOption");
                    rpc.WriteUInt64(Handle);
                    rpc.WriteString("AutoCommit");
                    // Booleans are sent as the text "true" or "false" through the generic
                    // SetOption function, which takes both the option name and its value as
                    // strings.
                    rpc.WriteString(((autocommit ) ? "true" : "false"));
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                }
                if (errorCode != RsqlErrorCode.sOKAY)
                {
                    throw new RdmException(errorCode, "rdm_sqlSetOption");
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion

        #region DateTime Methods

        /// <summary>
        /// Get the current datetime format.
        /// </summary>
        protected override void
        RsqlGetDateTimeFormat()
        {
            try
            {
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetDateTimeFormat");
                    rpc.WriteUInt64(Handle);
                    rpc.Flush();
                    RsqlErrorCode errorCode = rpc.ReadErrorCode();
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "rdm_sqlGetDateTimeFormat");
                    }
                    // Three Int16 values are read in this order: date format, separator as a
                    // UTF-16 char code, time format; for example, a separator value of 47 becomes
                    // '/'.
                    RDateFormat = (RdmDateFormat)rpc.ReadInt16();
                    RDateSeparator = (char)rpc.ReadInt16();
                    RTimeFormat = (RdmTimeFormat)rpc.ReadInt16();
                }
                // The values are checked only after the lock is released; an undefined enum value
                // is thrown as IOException so the catch below reports it as eSQL_COMERROR, and at
                // that point the properties already hold the undefined value.
                if (!Enum.IsDefined(typeof(RdmDateFormat), RDateFormat))
                {
                    throw new IOException("Invalid enum type: Retrieved value " + RDateFormat + " is out of range for enum RdmDateFormat");
                }
                if (!Enum.IsDefined(typeof(RdmTimeFormat), RTimeFormat))
                {
                    throw new IOException("Invalid enum type: Retrieved value " + RTimeFormat + " is out of range for enum RdmTimeFormat");
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Set the date format.
        /// </summary>
        protected override void
        RsqlSetDateFormat(
            string dateFormat)
        {
            try
            {
                RsqlErrorCode errorCode;
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL SetOption");
                    rpc.WriteUInt64(Handle);
                    // The format string is passed through as given, with no local check.
                    rpc.WriteString("DateFormat");
                    rpc.WriteString(dateFormat);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                }
                if (errorCode != RsqlErrorCode.sOKAY)
                {
                    throw new RdmException(errorCode, "rdm_sqlSetOption");
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion

        #region Miscellaneous Methods

        /// <summary>
        /// Set the default open mode.
        /// </summary>
        protected override
        void RsqlSetOpenMode(
            string mode)
        {
            try
            {
                RsqlErrorCode errorCode;
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL SetOption");
                    rpc.WriteUInt64(Handle);
                    // Same SetOption exchange as the other setters, with DefaultOpenMode as the
                    // option name and the mode text as the value.
                    rpc.WriteString("DefaultOpenMode");
                    rpc.WriteString(mode);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                }
                if (errorCode != RsqlErrorCode.sOKAY)
                {
                    throw new RdmException(errorCode, "RsqlSetOpenMode");
                }
            }
            catch(IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Set the timeout value.
        /// </summary>
        protected override void
        SqlSetTimeout(
            int timeout)
        {
            try
            {
                RsqlErrorCode errorCode;
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL SetOption");
                    rpc.WriteUInt64(Handle);
                    rpc.WriteString("timeout");
                    // The integer is sent as its decimal text, for example 30 becomes "30".
                    rpc.WriteString(timeout.ToString());
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                }
                if (errorCode != RsqlErrorCode.sOKAY)
                {
                    throw new RdmException(errorCode, "SqlSetTimeout");
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Set the snapshot mode.
        /// </summary>
        protected override void SqlSetSnapshotMode(
            bool snapshotOn)
        {
            try
            {
                RsqlErrorCode errorCode;
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL SetOption");
                    rpc.WriteUInt64(Handle);
                    rpc.WriteString("SnapshotMode");
                    // Encoded the same way as the autocommit flag, as "true" or "false".
                    rpc.WriteString(((snapshotOn ) ? "true" : "false"));
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                }
                if (errorCode != RsqlErrorCode.sOKAY)
                {
                    throw new RdmException(errorCode, "rsqlSetSnapshot");
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion

        #region Transaction Methods

        /// <summary>
        /// Get the transaction status.
        /// </summary>
        protected override TransactionType
        SqlTransStatus()
        {
            try
            {
                Int32 trStatus;
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL TransStatus");
                    rpc.WriteUInt64(Handle);
                    rpc.Flush();
                    RsqlErrorCode errorCode = rpc.ReadErrorCode();
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "RsqlTransStatus");
                    }
                    // The status arrives as an Int16 and is widened to Int32 before the enum
                    // check.
                    trStatus = rpc.ReadInt16();
                }
                // An undefined status is thrown as IOException, so the catch below turns it into
                // eSQL_COMERROR like a channel failure.
                if (!Enum.IsDefined(typeof(TransactionType), trStatus))
                {
                    throw new IOException("Invalid enum type: Retrieved value " + trStatus + " is out of range for enum TransactionStatus");
                }
                return (TransactionType)trStatus;
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR ,e);
            }
        }

        /// <summary>
        /// Execute a transaction on the server.
        /// </summary>
        protected override void
        RsqlTransact(
            StmtType type,
            TransactionType trType,
            string id)
        {
            try
            {
                RsqlErrorCode errorCode;
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL Transact");
                    rpc.WriteUInt64(Handle);
                    // Statement type and transaction type are both narrowed to Int16 on the wire,
                    // followed by the id string.
                    rpc.WriteInt16((Int16)type);
                    rpc.WriteInt16((Int16)trType);
                    rpc.WriteString(id);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                }
                // eTRNOTACT is accepted alongside sOKAY, so a request that finds no active
                // transaction returns normally instead of throwing.
                if (errorCode != RsqlErrorCode.sOKAY && errorCode != RsqlErrorCode.eTRNOTACT)
                {
                    throw new RdmException(errorCode, "RsqlTransact");
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion

        #region Error Methods

        /// <summary>
        /// Get the error message.
        /// </summary>
        /// <exception cref="RdmException">
        /// <para>
        /// If there are problems getting the error message.
        /// The RsqlErrorCode will reflect the error that occurred.
        /// The RsqlErrorMsg will describe the error.
        /// </para>
        /// </exception>
        protected override string[]
        RsqlGetErrorMsg(
            RsqlErrorCode err)
        {
            try
            {
                RsqlErrorCode errorCode;
                // The reply is expected to hold two strings; the array is returned only when both
                // are present.
                string[] errorMessage = new string[2];
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetErrorMsg");
                    // This request sends only the error code, with no connection handle.
                    rpc.WriteErrorCode(err);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "RsqlGetErrorMsg");
                    }
                    errorMessage[0] = rpc.ReadString();
                    // A null in either slot makes the whole result null, so callers get either
                    // both parts or nothing.
                    if (errorMessage[0] == null)
                    {
                        return null;
                    }
                    errorMessage[1] = rpc.ReadString();
                    if (errorMessage[1] == null)
                    {
                        return null;
                    }
                }
                return errorMessage;
            }
            catch(IOException)
            {
               // A channel failure yields null rather than an exception, unlike the other methods
               // in this class.
               return null;
            }
        }

        /// <summary>
        /// Get the last error message.
        /// </summary>
        /// <exception cref="RdmException">
        /// <para>
        /// If there are problems getting the error message.
        /// The RsqlErrorCode will reflect the error that occurred.
        /// The RsqlErrorMsg will describe the error.
        /// </para>
        /// </exception>
        protected override string
        RsqlGetLastError()
        {
            try
            {
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetLastError");
                    rpc.WriteUInt64(Handle);
                    rpc.WriteUInt64(1024UL);
                    rpc.Flush();
                    RsqlErrorCode errorCode = rpc.ReadErrorCode();
                    switch (errorCode)
                    {
                        case RsqlErrorCode.sOKAY:
                        // sTRUNCATE is treated as success: the Int32 that precedes the message is
                        // read and discarded, and the message text is returned.
                        case RsqlErrorCode.sTRUNCATE:
                            rpc.ReadInt32();
                            return rpc.ReadString();
                        default:
                            throw new RdmException(errorCode, "RsqlGetLastError");
                    }
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion

        #endregion
    }
}
