/*
 * Reads one result row at a time over a statement's RPC channel and builds a typed column object
 * for each value. SqlFetch sends the statement handle and, on success, reads a column count and
 * then each column's null flag, type code and value, so each read must consume exactly one
 * column's bytes for the next column to line up. Large object columns carry no inline value; their
 * column objects hold this row and a 1-based column number, and the three LOB readers fetch data
 * by offset and length. Every exchange holds a lock on the shared channel.
 */
namespace Garrovia.Rdm.Sql
{
    #region Using Directives

    using System;
    using System.IO;
    using Garrovia.Rdm.Util;

    #endregion

    public sealed class RsqlTCPRow : RsqlRow
    {
        #region Protected Constructors

        /// <summary>
        /// Size limit passed to each string, binary and large object column that this row builds.
        /// </summary>
        private int myMaxFieldSize;
        /// <summary>
        /// Channel taken from the statement; every exchange locks on it.
        /// </summary>
        private RPC rpc;

        public RsqlTCPRow(
            RsqlTCPStatement statement,
            int maxFieldSize)
            : base(statement)
        {
            myMaxFieldSize = maxFieldSize;
            rpc = statement.Rpc;
            Create();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads a timestamp as two Int32 values, date first and then time, while the caller holds
        /// the lock.
        /// </summary>
        private TimestampVal
        readTimestamp()
        {
            TimestampVal val = new TimestampVal();
            val.Date = rpc.ReadInt32();
            val.Time = rpc.ReadInt32();
            return val;
        }

        /// <summary>
        /// Reads one column from the current reply: an Int16 null flag, then, for a non-null value,
        /// an Int32 type code and a value whose encoding depends on that type.
        /// </summary>
        private RsqlColumn
        createColumn(
            ushort col,
            int maxFieldSize)
        {
            Int16 nullFlag = rpc.ReadInt16();
            // Any nonzero flag yields a null column, and no type code or value is read for it.
            if (nullFlag != 0)
            {
                return new RsqlNullColumn();
            }
            SqlType type = Rsql.ConvertToSqlType(rpc.ReadInt32());
            switch (type)
            {
                case SqlType.tCHAR:
                case SqlType.tWCHAR:
                case SqlType.tVARCHAR:
                case SqlType.tWVARCHAR:
                    // All four character types arrive as one string, which is passed to the column
                    // together with maxFieldSize.
                    return new RsqlStringColumn(rpc.ReadString(), maxFieldSize);
                case SqlType.tBINARY:
                case SqlType.tVARBINARY:
                    return new RsqlBinaryColumn(rpc.ReadBytes(), maxFieldSize);
                case SqlType.tBOOL:
                    // A boolean arrives as one signed byte, where nonzero means true.
                    return new RsqlBoolColumn((rpc.ReadSByte() != 0));
                case SqlType.tINT8:
                    return new RsqlSByteColumn(rpc.ReadSByte());
                case SqlType.tINT16:
                    return new RsqlShortColumn(rpc.ReadInt16());
                case SqlType.tINT32:
                    return new RsqlIntColumn(rpc.ReadInt32());
                case SqlType.tROWID:
                // Row ids use the same 64-bit integer encoding as tINT64.
                case SqlType.tINT64:
                    return new RsqlLongColumn(rpc.ReadInt64());
                case SqlType.tFLOAT:
                    return new RsqlRealColumn(rpc.ReadSingle());
                case SqlType.tDOUBLE:
                    return new RsqlDoubleColumn(rpc.ReadDouble());
                case SqlType.tDATE:
                    return new RsqlDateColumn(rpc.ReadInt32());
                case SqlType.tTIME:
                    return new RsqlTimeColumn(rpc.ReadInt32());
                case SqlType.tTIMESTAMP:
                    return new RsqlTimestampColumn(readTimestamp());
                case SqlType.tUUID:
                    return new RsqlGuidColumn(rpc.ReadGuid());
                case SqlType.tBCD:
                    return new RsqlDecimalColumn(rpc.ReadDecimal());
                case SqlType.tBLOB:
                    // No bytes are read for LOB types; the column gets this row and col + 1, so
                    // column 0 becomes number 1.
                    return new RsqlBlobColumn(this, (ushort)(col + 1), maxFieldSize);
                case SqlType.tCLOB:
                    return new RsqlClobColumn(this, (ushort)(col + 1), maxFieldSize);
                case SqlType.tWCLOB:
                    return new RsqlWClobColumn(this, (ushort)(col + 1), maxFieldSize);
                default:
                    // An unrecognized type code yields null, with no value read.
                    return null;
            }
        }

        protected override RsqlErrorCode
        SqlFetch()
        {
            try
            {
                RsqlErrorCode errorCode;
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL Fetch");
                    rpc.WriteUInt64(Statement.Handle);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                    // Only sOKAY and sTRUNCATE replies carry row data; any other code is returned
                    // with nothing further read.
                    if ((errorCode == RsqlErrorCode.sOKAY ||
                        errorCode == RsqlErrorCode.sTRUNCATE) )
                    {
                        // The count is read as a UInt16, and each column is stored through the
                        // indexer at its 0-based position; for example, a count of 3 fills
                        // positions 0, 1 and 2.
                        UInt16 colCount = rpc.ReadUInt16();
                        for (UInt16 col = 0; col < colCount; ++col)
                        {
                           this[col] = createColumn(col, myMaxFieldSize);
                        }
                    }
                }
                return errorCode;
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Requests up to length bytes of a BLOB column starting at offset, copies them into data
        /// and returns the UInt64 length value from the reply.
        /// </summary>
        internal override UInt64
        SqlGetColumnBlob(
            ushort column,
            UInt64 offset,
            byte[] data,
            UInt64 length)
        {
            try
            {
                RsqlErrorCode errorCode;
                UInt64 actuallen;
                byte[] buffer = null;
                // A null buffer forces a request for zero bytes, so the reply length is still
                // returned but no data bytes are read.
                if (data == null)
                {
                    length = 0;
                }
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetColumnBlob");
                    rpc.WriteUInt64(Statement.Handle);
                    rpc.WriteUInt16(column);
                    rpc.WriteUInt64(offset);
                    rpc.WriteUInt64(length);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                    if (errorCode == RsqlErrorCode.sNODATA)
                    {
                        // sNODATA returns 0 and reads nothing more from the reply.
                        return 0;
                    }
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "SqlGetColumnBlob");
                    }
                    actuallen = rpc.ReadUInt64();
                    // The byte array is read only when a nonzero length was requested, matching
                    // when it appears in the reply.
                    if (length > 0)
                    {
                        buffer = rpc.ReadBytes();
                    }
                }
                if ((buffer != null) && (buffer.Length != 0))
                {
                    // The received bytes are copied to the start of data, so data must hold at
                    // least as many bytes as were received.
                    Array.Copy(buffer, data, buffer.Length);
                }
                return actuallen;
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Same exchange as SqlGetColumnBlob, but for character data under the GetColumnClob
        /// function, with the same handle, column, offset and length fields.
        /// </summary>
        internal override UInt64
        SqlGetColumnClob(
            ushort column,
            UInt64 offset,
            char[] data,
            UInt64 length)
        {
            try
            {
                RsqlErrorCode errorCode;
                UInt64 actuallen;
                char[] buffer = null;
                if (data == null)
                {
                    length = 0;
                }
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetColumnClob");
                    rpc.WriteUInt64(Statement.Handle);
                    rpc.WriteUInt16(column);
                    rpc.WriteUInt64(offset);
                    rpc.WriteUInt64(length);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                    if (errorCode == RsqlErrorCode.sNODATA)
                    {
                        return 0;
                    }
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "RsqlGetColumnClob");
                    }
                    actuallen = rpc.ReadUInt64();
                    if (length > 0)
                    {
                        buffer = rpc.ReadChars();
                    }
                }
                if ((buffer != null) && (buffer.Length != 0)) 
                {
                    int p = buffer.Length;

                    // if last char is null then reduce by one
                    if (buffer[p - 1] == 0) p--;
                    // For example, a received buffer of 6 chars ending in a zero char copies 5
                    // into data; a buffer with no trailing zero is copied whole.
                    Array.Copy(buffer, data, p);
                }
                return actuallen;
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }

        /// <summary>
        /// Matches SqlGetColumnClob apart from the GetColumnWClob function name and the error text.
        /// </summary>
        internal override UInt64
        SqlGetColumnWClob(
            ushort column,
            UInt64 offset,
            char[] data,
            UInt64 length)
        {
            try
            {
                RsqlErrorCode errorCode;
                UInt64 actuallen;
                char[] buffer = null;
                if (data == null)
                {
                    length = 0;
                }
                lock (rpc)
                {
                    rpc.WriteFcnId("SQL GetColumnWClob");
                    rpc.WriteUInt64(Statement.Handle);
                    rpc.WriteUInt16(column);
                    rpc.WriteUInt64(offset);
                    rpc.WriteUInt64(length);
                    rpc.Flush();
                    errorCode = rpc.ReadErrorCode();
                    if (errorCode == RsqlErrorCode.sNODATA)
                    {
                        return 0;
                    }
                    if (errorCode != RsqlErrorCode.sOKAY)
                    {
                        throw new RdmException(errorCode, "RsqlGetColumnWClob");
                    }
                    actuallen = rpc.ReadUInt64();
                    if (length > 0)
                    {
                        buffer = rpc.ReadChars();
                    }
                }
                if ((buffer != null) && (buffer.Length != 0))
                {
                    int p = buffer.Length;

                    // if last char is null then reduce by one
                    if (buffer[p - 1] == 0) p--;
                    Array.Copy(buffer, data, p);
                }
                return actuallen;
            }
            catch (IOException e)
            {
                throw new RdmException(RsqlErrorCode.eSQL_COMERROR, e);
            }
        }
        #endregion
    }
}
