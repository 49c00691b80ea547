/*
 * Fetches metadata for one result column of a statement over the statement's RPC channel. The
 * constructor takes the channel from the statement before calling the inherited Populate. Each
 * override sends the statement handle and the column number, checks the reply code and reads the
 * reply fields into base properties in a fixed order, all under a lock on the channel.
 */
namespace Garrovia.Rdm.Sql
{
    using System;
    using System.IO;
    using Garrovia.Rdm.Util;

    /// <summary>
    /// Implementation of RSQL descriptor that reads data using TCP communications.
    /// Used by RsqlTCPStatement.
    /// </summary>
    public sealed class RsqlTCPDescriptor :
        RsqlDescriptor
    {
        #region Private Data Members

        /// <summary>
        /// Channel taken from the statement; exchanges lock on it so they cannot interleave with
        /// other requests on the same channel.
        /// </summary>
        private RPC rpc;
        #endregion

        #region Public Constructors

        public RsqlTCPDescriptor(
            RsqlTCPStatement statement,
            int column) : base(statement,column)
        {
            // Set before Populate runs, since the overrides below lock on rpc.
            rpc = statement.Rpc;
            Populate();
        }
        #endregion

        #region Protected Overridden Methods

        /// <summary>
        /// Get column descriptor.
        /// </summary>
        protected override void
        SqlGetColDescr()
        {
            try
            {
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetColDescr");
                    rpc.WriteUInt64(Statement.Handle);
                    rpc.WriteInt16(ColumnNumber);
                    rpc.Flush();
                    RsqlErrorCode errorCode = rpc.ReadErrorCode();
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "SqlGetColDescr");
                    }
                    // Fields are read in the order name, type code, width, precision, scale,
                    // nullable flag; the type code goes through Rsql.ConvertToSqlType, and a
                    // nonzero flag means nullable.
                    ColumnName = rpc.ReadString();
                    ColumnType = Rsql.ConvertToSqlType(rpc.ReadInt32());
                    Width = rpc.ReadInt16();
                    Precision = rpc.ReadInt16();
                    Scale = rpc.ReadInt16();
                    Nullable = rpc.ReadInt16() != 0;
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Get table name.
        /// </summary>
        protected override void
        SqlGetTableName()
        {
            try
            {
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetTableName");
                    rpc.WriteUInt64(Statement.Handle);
                    rpc.WriteInt16(ColumnNumber);
                    rpc.Flush();
                    RsqlErrorCode errorCode = rpc.ReadErrorCode();
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "SqlGetTableName");
                    }
                    // The reply gives the database name first, then the table name.
                    DatabaseName = rpc.ReadString();
                    TableName = rpc.ReadString();
                }
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion
    }
}
