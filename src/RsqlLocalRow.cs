/*
 * Turns the current native result row of a local statement into managed column objects. A fetch
 * asks the engine for the next row and its column count. For each zero-based column it then asks
 * the engine for the SQL type and hands off to a reader for that type. That reader calls the
 * matching native getter with the one-based column number and wraps the value in a typed column,
 * or in a null column when the engine reports sNULLVAL. Large-object columns are only probed at
 * fetch time and receive this row plus their one-based number, which the chunked readers at the
 * end of the class take unchanged. Every native call holds a lock on the statement's connection
 * object, and unexpected codes become an RdmException.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using Garrovia.Rdm.Sql;
using Garrovia.Rdm.Util;


namespace Garrovia.Rdm.Sql
{
    /// <summary>
    /// The RDM local row implementation.
    /// </summary>
    public sealed class RsqlLocalRow : RsqlRow
    {
        /// <summary>
        /// Size limit passed unchanged to every string, binary and large-object column this row
        /// builds; the numeric, date, time, GUID and decimal columns don't take it.
        /// </summary>
        private int myMaxFieldSize;

        public RsqlLocalRow(RsqlLocalStatement statement, int maxFieldSize) : base(statement)
        {
            // The limit is stored before Create() is called, so it is already in place for any
            // fetch that Create starts.
            myMaxFieldSize = maxFieldSize;
            Create();
        }
                        
        /// <summary>
        /// Reads a narrow-character column with two native calls. The first passes no buffer and a
        /// size of zero only to learn the text length; the second fills a StringBuilder sized from
        /// that length. NULL is detected on either call and yields a RsqlNullColumn, and any other
        /// code than sOKAY throws. Each call takes the lock on its own, and the throw happens after
        /// the lock is released.
        /// </summary>
        private RsqlColumn createStringColumn(ushort col, int maxFieldSize)
        {
            ulong length;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                // Columns are zero-based on the managed side and one-based for the engine, hence
                // col+1; managed column 0 is asked for as column 1.
                code = NativeSql.rdm_stmtGetColumnString((IntPtr)(long)Statement.Handle, (ushort)(col+1), IntPtr.Zero, 0, out length);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createStringColumn");
            }
            // One more than the reported length is allocated and passed as the buffer size; for a
            // reported length of 5 the StringBuilder gets capacity 6 and 6 is sent as the size.
            length++;
            StringBuilder sb = new StringBuilder((int)length);
            lock (Statement.Rsql)
            {
                // length is both the buffer size and a ref output, so the engine may overwrite it;
                // only the builder's contents are used afterwards.
                code = NativeSql.rdm_stmtGetColumnString((IntPtr)(long)Statement.Handle, (ushort)(col+1), sb, length, ref length);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createStringColumn");
            }
            return new RsqlStringColumn(sb.ToString(), maxFieldSize);
        }
                        
        /// <summary>
        /// Same two-step read as the narrow string reader, using the wide-character getter. Here
        /// the second call has no sNULLVAL branch, so any code other than sOKAY from it throws.
        /// </summary>
        private RsqlColumn createWStringColumn(ushort col, int maxFieldSize)
        {
            ulong length;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnStringW((IntPtr)(long)Statement.Handle, (ushort)(col+1), IntPtr.Zero, 0, out length);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createWStringColumn");
            }
            length++;
            StringBuilder sb = new StringBuilder((int)length);
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnStringW((IntPtr)(long)Statement.Handle, (ushort)(col+1), sb, length, ref length);
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "rdm_stmtGetColumnStringW");
            }
            return new RsqlStringColumn(sb.ToString(), maxFieldSize);
        }
                        
        /// <summary>
        /// Reads a binary column by first asking for its byte count with a null buffer, then
        /// reading into an array of exactly that size; no extra element is added as in the string
        /// readers. A reported length of zero gives an empty array, which is still wrapped as a
        /// binary column rather than a null one.
        /// </summary>
        private RsqlColumn createBinaryColumn(ushort col, int maxFieldSize)
        {
            ulong length = 0;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnBinary((IntPtr)(long)Statement.Handle, (ushort)(col+1), null, 0, ref length);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createBinaryColumn");
            }
            byte[] data = new byte[length];
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnBinary((IntPtr)(long)Statement.Handle, (ushort)(col+1), data, length, ref length);
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createBinaryColumn");
            }
            return new RsqlBinaryColumn(data, maxFieldSize);
        }
               
        /// <summary>
        /// Booleans are read through the 8-bit integer getter and any nonzero value counts as true,
        /// so a stored 1 or -1 both give true and only 0 gives false.
        /// </summary>
        private RsqlColumn createBoolColumn(ushort col)
        {
            sbyte value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnInt8((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createBoolColumn");
            }
            return new RsqlBoolColumn(value != 0);
        }
               
        /// <summary>
        /// Fixed-size values need only one native call with no size probe; as in every reader,
        /// sNULLVAL yields a null column before the result code is checked for errors.
        /// </summary>
        private RsqlColumn createSByteColumn(ushort col)
        {
            sbyte value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnInt8((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createSByteColumn");
            }
            return new RsqlSByteColumn(value);
        }
                 
        private RsqlColumn createShortColumn(ushort col)
        {
            short value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnInt16((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createShortColumn");
            }
            return new RsqlShortColumn(value);
        }
                 
        private RsqlColumn createIntColumn(ushort col)
        {
            int value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnInt32((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createIntColumn");
            }
            return new RsqlIntColumn(value);
        }
                 
        /// <summary>
        /// Also serves tROWID columns, which createColumn sends here alongside tINT64.
        /// </summary>
        private RsqlColumn createLongColumn(ushort col)
        {
            long value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnInt64((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createLongColumn");
            }
            return new RsqlLongColumn(value);
        }
                 
        /// <summary>
        /// A tFLOAT column is read as single precision and wrapped in RsqlRealColumn.
        /// </summary>
        private RsqlColumn createFloatColumn(ushort col)
        {
            float value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnFloat((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createFloatColumn");
            }
            return new RsqlRealColumn(value);
        }
                 
        private RsqlColumn createDoubleColumn(ushort col)
        {
            double value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnDouble((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createDoubleColumn");
            }
            return new RsqlDoubleColumn(value);
        }
                 
        /// <summary>
        /// The unsigned 32-bit value from the engine reaches RsqlDateColumn through a plain cast to
        /// int; its meaning is left to that column type.
        /// </summary>
        private RsqlColumn createDateColumn(ushort col)
        {
            uint value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnDate((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createDateColumn");
            }
            return new RsqlDateColumn((int)value);
        }
                 
        /// <summary>
        /// Same pattern as the date reader: the unsigned value is cast to int and given to
        /// RsqlTimeColumn.
        /// </summary>
        private RsqlColumn createTimeColumn(ushort col)
        {
            uint value;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnTime((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createTimeColumn");
            }
            return new RsqlTimeColumn((int)value);
        }
                 
        /// <summary>
        /// The engine fills a TimestampVal structure through the out parameter, and the structure
        /// is handed whole to the column.
        /// </summary>
        private RsqlColumn createTimestampColumn(ushort col)
        {
            RsqlErrorCode code;
            TimestampVal value = new TimestampVal();
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnTimestamp((IntPtr)(long)Statement.Handle, (ushort)(col+1), out value);
		if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
	    }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createTimestampColumn");
            }
            return new RsqlTimestampColumn(value);
        }
                 
        /// <summary>
        /// The engine fills a 16-byte buffer, and then the first three groups are reordered for the
        /// Guid(byte[]) constructor. That constructor reads bytes 0 to 3 as a little-endian 32-bit
        /// field and bytes 4–5 and 6–7 as little-endian 16-bit fields.
        /// </summary>
        private RsqlColumn createGuidColumn(ushort col)
        {
            RsqlErrorCode code;
            byte[] value = new byte[16];
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnGuid((IntPtr)(long)Statement.Handle, (ushort)(col+1), value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createGuidColumn");
            }
            // Reverses bytes 0 to 3, then swaps 4 with 5 and 6 with 7; bytes 8 to 15 stay put. A
            // buffer 00 11 22 33 44 55 66 77 ... becomes 33 22 11 00 55 44 77 66 ..., so the Guid
            // prints as 00112233-4455-6677-..., in the buffer's own order.
            byte tmp = value[0];
            value[0] = value[3];
            value[3] = tmp;
            tmp = value[1];
            value[1] = value[2];
            value[2] = tmp;
            tmp = value[4];
            value[4] = value[5];
            value[5] = tmp;
            tmp = value[6];
            value[6] = value[7];
            value[7] = tmp;
            return new RsqlGuidColumn(new Guid(value));
        }
                     
        /// <summary>
        /// The engine writes the value into a fixed 37-byte array, which is handed unchanged to
        /// DecimalConverter.BcdToDecimal to produce the .NET decimal.
        /// </summary>
        private RsqlColumn createDecimalColumn(ushort col)
        {
            RsqlErrorCode code;
            byte[] value = new byte[37];
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnDecimal((IntPtr)(long)Statement.Handle, (ushort)(col+1), value);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createDecimalColumn");
            }
            return new RsqlDecimalColumn(DecimalConverter.BcdToDecimal(value));
        }
                 
        /// <summary>
        /// Only checks the column: the getter is called at offset 0 with no buffer and a size of
        /// zero, so it reports NULL or an error without copying data. The returned column keeps
        /// this row and the one-based column number, the form SqlGetColumnBlob below passes
        /// straight to the engine.
        /// </summary>
        private RsqlColumn createBlobColumn(ushort col, int maxFieldSize)
        {
            RsqlErrorCode code;
            ulong length = 0;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnBlob((IntPtr)(long)Statement.Handle, (ushort)(col+1), 0, IntPtr.Zero, 0, ref length);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createBlobColumn");
            }
            return new RsqlBlobColumn(this, (ushort)(col+1), maxFieldSize);
        }
                                                  
        /// <summary>
        /// Same probe as the blob reader, for narrow-character large objects; the column object
        /// again receives the one-based number that SqlGetColumnClob expects.
        /// </summary>
        private RsqlColumn createClobColumn(ushort col, int maxFieldSize)
        {
            RsqlErrorCode code;
            ulong length = 0;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnClob((IntPtr)(long)Statement.Handle, (ushort)(col+1), 0, IntPtr.Zero, 0, ref length);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createClobColumn");
            }
            return new RsqlClobColumn(this, (ushort)(col+1), maxFieldSize);
        }

        /// <summary>
        /// Same probe for wide-character large objects, pairing with SqlGetColumnWClob.
        /// </summary>
        private RsqlColumn createWClobColumn(ushort col, int maxFieldSize)
        {
            RsqlErrorCode code;
            ulong length = 0;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnWClob((IntPtr)(long)Statement.Handle, (ushort)(col+1), 0, IntPtr.Zero, 0, ref length);
                if (code == RsqlErrorCode.sNULLVAL)
                {
                    return new RsqlNullColumn();
                }
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "createWClobColumn");
            }
            return new RsqlWClobColumn(this, (ushort)(col+1), maxFieldSize);
        }
                         
        /// <summary>
        /// Asks the engine for the column's SQL type and picks the reader for it. Paired types
        /// share a reader, such as tCHAR with tVARCHAR or tROWID with tINT64. A failure to get the
        /// type throws before any value is read. A type not listed in the switch returns null,
        /// which SqlFetch stores into the row slot as it is.
        /// </summary>
        private RsqlColumn createColumn(ushort col, int maxFieldSize)
        {
            SqlType type;
            RsqlErrorCode code;
            lock (Statement.Rsql)
            {
                code = NativeSql.rdm_stmtGetColumnType((IntPtr)(long)Statement.Handle, (ushort)(col+1), out type);
            }
            if (code != RsqlErrorCode.sOKAY)
            {
                throw new RdmException(code, "CreateColumn");
            }
            switch (type)
            {
                case SqlType.tCHAR:
                case SqlType.tVARCHAR:
                    return createStringColumn(col, maxFieldSize);
                    
                case SqlType.tWCHAR:
                case SqlType.tWVARCHAR:
                    return createWStringColumn(col, maxFieldSize);
                    
                case SqlType.tBINARY:
                case SqlType.tVARBINARY:
                    return createBinaryColumn(col, maxFieldSize);
                    
                case SqlType.tBOOL:
                    return createBoolColumn(col);
                    
                case SqlType.tINT8:
                    return createSByteColumn(col);
                    
                case SqlType.tINT16:
                    return createShortColumn(col);
                    
                case SqlType.tINT32:
                    return createIntColumn(col);
                    
                case SqlType.tROWID:
                case SqlType.tINT64:
                    return createLongColumn(col);
                    
                case SqlType.tFLOAT:
                    return createFloatColumn(col);
                    
                case SqlType.tDOUBLE:
                    return createDoubleColumn(col);
                    
                case SqlType.tDATE:
                    return createDateColumn(col);
                    
                case SqlType.tTIME:
                    return createTimeColumn(col);
                    
                case SqlType.tTIMESTAMP:
                    return createTimestampColumn(col);
                    
                case SqlType.tUUID:
                    return createGuidColumn(col);
                    
                case SqlType.tBCD:
                    return createDecimalColumn(col);
                    
                case SqlType.tBLOB:
                    return createBlobColumn(col, maxFieldSize);
                    
                case SqlType.tCLOB:
                    return createClobColumn(col, maxFieldSize);
                    
                case SqlType.tWCLOB:
                    return createWClobColumn(col, maxFieldSize);
            }
            return null;
        }

        /// <summary>
        /// Advances the native cursor and rebuilds this row's columns. sOKAY and sTRUNCATE both
        /// count as a fetched row, so columns are built after either. sNODATA is returned without
        /// touching the columns so the caller can see the end of the result, and every other code
        /// throws.
        /// </summary>
        protected override RsqlErrorCode SqlFetch()
        {
            ushort numberOfColumns;
            RsqlErrorCode sqlCode;
            lock (Statement.Rsql)
            {
                // IntPtr.Zero is passed as the second argument; the only output used is the column
                // count of the row just fetched.
                sqlCode = NativeSql.rdm_stmtFetch((IntPtr)(long)Statement.Handle, IntPtr.Zero, out numberOfColumns);
            }
            if ((sqlCode == RsqlErrorCode.sOKAY) || (sqlCode == RsqlErrorCode.sTRUNCATE))
            {
                // Columns are rebuilt in order from 0 to count−1, each with one type query plus
                // one or two value reads; if one throws, the later slots are not assigned.
                for (ushort i = 0; i < numberOfColumns; i++)
                {
                    this[i] = createColumn(i, myMaxFieldSize);
                }
            }
            else if (sqlCode != RsqlErrorCode.sNODATA)
            {
                throw new RdmException(sqlCode, "SqlFetch");
            }
            return sqlCode;
        }

       /// <summary>
       /// Reads up to length bytes of a blob column, starting at offset, into data. column must
       /// already be one-based, as stored by createBlobColumn. The requested size is kept in
       /// bytesRead for the buffer-size argument, while length goes by ref and comes back as the
       /// engine's count, which is returned. sNODATA is accepted with sOKAY, so a read at or past
       /// the end returns normally with whatever count the engine set.
       /// </summary>
       internal override ulong SqlGetColumnBlob(ushort column, ulong offset, byte[] data, ulong length)
        {
            RsqlErrorCode sqlCode;
            ulong bytesRead = length;
            lock (Statement.Rsql)
            {
                sqlCode = NativeSql.rdm_stmtGetColumnBlob((IntPtr)(long)Statement.Handle, column, offset, data, bytesRead, ref length);
            }
            switch (sqlCode)
            {
                case RsqlErrorCode.sOKAY:
                case RsqlErrorCode.sNODATA:
                    break;
                default:
                    throw new RdmException(sqlCode, "rsqlGetColumnBlob");
            }
            return length;
        }

        /// <summary>
        /// Reads narrow-character large-object text into a StringBuilder and copies it into data
        /// from index 0. The roles are the reverse of the blob reader: length is the buffer size
        /// and bytesRead comes back by ref. The copy count is the smallest of the requested length,
        /// the engine's count and the characters actually in the builder. For length 100, a
        /// reported 40 and 40 characters in the builder, 40 characters are copied and 40 is
        /// returned.
        /// </summary>
        internal override ulong SqlGetColumnClob(ushort column, ulong offset, char[] data, ulong length)
        {
            RsqlErrorCode sqlCode;
            ulong bytesRead = length;
            StringBuilder sb = new StringBuilder((int)bytesRead);
            lock (Statement.Rsql)
            {
                sqlCode = NativeSql.rdm_stmtGetColumnClob((IntPtr)(long)Statement.Handle, column, offset, sb, length, ref bytesRead);
            }
            switch (sqlCode)
            {
                case RsqlErrorCode.sOKAY:
                case RsqlErrorCode.sNODATA:
                    char[] tmp = sb.ToString().ToCharArray();
                    // Taking the minimum of all three keeps Array.Copy within the text really
                    // received and the count the engine reported; data still needs room for that
                    // many characters or Array.Copy throws.
                    int bytesToCopy = Math.Min((int)Math.Min(length, bytesRead), tmp.Length);
                    Array.Copy(tmp, data, bytesToCopy);
                    return (uint)bytesToCopy;
            }
            throw new RdmException(sqlCode, "SqlGetColumnClob");
        }

       /// <summary>
       /// Wide-character counterpart of the clob reader, with the same buffer-size and count roles.
       /// The copy count is computed the same way and held as a long before being returned.
       /// </summary>
       internal override ulong SqlGetColumnWClob(ushort column, ulong offset, char[] data, ulong length)
        {
            RsqlErrorCode sqlCode;
            ulong bytesRead = length;
            StringBuilder sb = new StringBuilder((int)bytesRead);
            lock (Statement.Rsql)
            {
                sqlCode = NativeSql.rdm_stmtGetColumnWClob((IntPtr)(long)Statement.Handle, column, offset, sb, length, ref bytesRead);
            }
            switch (sqlCode)
            {
                case RsqlErrorCode.sOKAY:
                case RsqlErrorCode.sNODATA:
                    char[] tmp = sb.ToString().ToCharArray();
                    long bytesToCopy = Math.Min((int)Math.Min(length, bytesRead), tmp.Length);
                    Array.Copy(tmp, data, bytesToCopy);
                    return (ulong)bytesToCopy;
            }

            throw new RdmException(sqlCode, "SqlGetColumnWClob");
        }
    }    
}
