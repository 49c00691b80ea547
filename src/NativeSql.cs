/*
 * Declares the platform-invoke entry points into the native RDM SQL library. Every native handle
 * is carried as an IntPtr, and every call returns an RsqlErrorCode that the caller must check,
 * because nothing here throws on a failed status. The handles chain through their parameters: a
 * TFS handle yields a connection through rdm_tfsAllocSql, and a connection yields statements
 * through rdm_sqlAllocStmt. Statements are then prepared or executed, given parameters, fetched
 * and read column by column. Many readers come in pairs, one filling a StringBuilder or array and
 * one taking a raw IntPtr, so the caller chooses who owns the buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Garrovia.Rdm.Sql
{
    /// <summary>
    /// The class keeps no state, so each call depends only on the handles and buffers passed to it.
    /// </summary>
    static class NativeSql
    {
        /// <summary>
        /// The bare file name is resolved by the platform's library search the first time any entry
        /// point is called. A missing library therefore surfaces at that first call as
        /// DllNotFoundException, not when the class is touched.
        /// </summary>
        private const String DllName = "rdmrsql-14.dll";

        // connection functions
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_tfsAllocSql(IntPtr tfs, ref IntPtr hConn);

        /// <summary>
        /// This takes the handle that rdm_tfsAllocSql wrote through its ref parameter. It is passed
        /// by value, so the caller's variable still holds the old pointer afterwards.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_sqlFree(IntPtr hConn);

        /// <summary>
        /// CharSet.Ansi converts both location strings to null-terminated system code-page text, so
        /// characters outside that page may not survive. The mode is forwarded as a raw int with no
        /// check here.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_sqlConnect(IntPtr hConn, String tfsloc, String db_uris, int mode);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_sqlDisconnect(IntPtr hConn);

        /// <summary>
        /// The database is opened by name on a connection handle, and mode is again an unchecked
        /// int.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_sqlOpenDatabase(IntPtr hConn, String databaseName, int mode);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_sqlCloseDatabase(IntPtr hConn, String databaseName);

        /// <summary>
        /// bytesIn and bytesOut travel as pointer-sized unsigned integers, so their width follows
        /// the process bitness. The option text lands in the StringBuilder, which is marshaled as a
        /// writable ANSI buffer.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_sqlGetOption(IntPtr hConn, String keyword, System.Text.StringBuilder value, System.UIntPtr bytesIn, System.UIntPtr bytesOut);

        /// <summary>
        /// No CharSet is given, so the DllImport default of ANSI applies and the ref char separator
        /// crosses as one byte. All three outputs are ref, so C# requires them to be assigned
        /// before the call.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_sqlGetDateTimeFormat(IntPtr hConn, ref RdmDateFormat dateFormat, ref char dateSeparator, ref RdmTimeFormat timeFormat);

        /// <summary>
        /// Both keyword and value cross as ANSI strings, so any option value must be formatted as
        /// text first.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_sqlSetOption(IntPtr hConn, String keyword, String optValue);

        /// <summary>
        /// Because the parameter is ref, the caller's TransactionType variable must be assigned
        /// before the call and is overwritten by what the native side writes.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_sqlTransStatus(IntPtr hConn, ref TransactionType transactionType);

        /// <summary>
        /// The id goes as ANSI text, and passing null sends a null pointer rather than an empty
        /// string.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_sqlTransact(IntPtr hConn, StmtType type, TransactionType trType, String id);

        // error functions
        /// <summary>
        /// The state and message point to the engine's own strings, which the caller copies and
        /// never frees.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_getErrorMsg(RsqlErrorCode error, ref IntPtr state, ref IntPtr errorMessage);

        /// <summary>
        /// The error text is written into the caller's StringBuilder, while len tells the native
        /// side how much room there is. len should therefore not exceed the builder's Capacity.
        /// errCode receives the numeric code alongside the text.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_sqlGetLastError(System.IntPtr handle, ref int errCode, System.Text.StringBuilder buffer, int len);

        /// <summary>
        /// This has the same shape as rdm_sqlGetLastError, but is used with a handle obtained from
        /// rdm_sqlAllocStmt rather than a connection handle.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetLastError(System.IntPtr handle, ref int errCode, System.Text.StringBuilder buffer, int len);

        // statement functions
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_sqlAllocStmt(IntPtr hConn, ref IntPtr hStmt);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtClose(IntPtr hStmt);

        /// <summary>
        /// Like rdm_stmtClose, this takes the handle by value and never clears the caller's copy.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtFree(IntPtr hStmt);

        /// <summary>
        /// The three ref outputs report the statement kind, the parameter count and the result
        /// column count. The counts are ushort, matching the UInt16 parno of the Assign calls and
        /// the ushort column numbers of the readers. lineno and fileName accompany the query as
        /// ANSI text.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtPrepareEx(IntPtr hStmt, String query, uint lineno, String fileName, ref StmtType statementType, ref ushort parameterCount, ref ushort columnCount);

        /// <summary>
        /// This takes the query text directly and reports the same three ref outputs as
        /// rdm_stmtPrepareEx. pGKInfo is an untyped pointer that this layer never interprets.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtExecuteDirectEx(IntPtr hStmt, String query, ref StmtType statementType, ref ushort parameterCount, ref ushort columnCount, IntPtr pGKInfo);

        /// <summary>
        /// Only the handle is passed, so the query and any parameter values must already be
        /// attached to it by the earlier calls.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtExecute(IntPtr hStmt);

        /// <summary>
        /// parno is passed by ref, so the native side can write a parameter number back into the
        /// caller's variable.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtParamData(IntPtr hstmt, ref ushort parno, IntPtr value);

        /// <summary>
        /// The array reaches the native side as a pointer to its first element. len alone says how
        /// many bytes to read, so it must not exceed value.Length.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtPutData(IntPtr hstmt, byte[] value, UInt64 len);

        /// <summary>
        /// Nothing but the return code comes back, so the caller learns the outcome only from the
        /// RsqlErrorCode.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rsqlMoreResults(IntPtr hstmt);

        // params
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignNullParam(IntPtr hstmt, String name, UInt16 parno);

        /// <summary>
        /// The data crosses as ANSI, so text outside the system code page belongs in
        /// rdm_stmtAssignWStringParam instead.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignStringParam(IntPtr hstmt, String name, UInt16 parno, String data);

        /// <summary>
        /// No CharSet is set, so each string carries its own MarshalAs. The name stays narrow
        /// (LPStr) like in the other Assign calls, while the data goes as UTF-16 (LPWStr), keeping
        /// characters the ANSI path would lose.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtAssignWStringParam(IntPtr hstmt, [MarshalAs(UnmanagedType.LPStr)]string name, ushort parno, [MarshalAs(UnmanagedType.LPWStr)] string data);

        /// <summary>
        /// vallen is independent of the array and tells the native side how many bytes to take. It
        /// must not exceed data.Length.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignBinaryParam(IntPtr hstmt, String name, UInt16 parno, byte[] data, UInt64 vallen);

        /// <summary>
        /// Each numeric Assign passes its value by value at an exact width. For example, sbyte
        /// limits this one to -128 through 127.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignInt8Param(IntPtr hstmt, String name, UInt16 parno, sbyte data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignInt16Param(IntPtr hstmt, String name, UInt16 parno, Int16 data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignInt32Param(IntPtr hstmt, String name, UInt16 parno, Int32 data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignInt64Param(IntPtr hstmt, String name, UInt16 parno, Int64 data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignFloatParam(IntPtr hstmt, String name, UInt16 parno, float data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignDoubleParam(IntPtr hstmt, String name, UInt16 parno, double data);

        /// <summary>
        /// Dates and times cross as plain Int32 values, not DateTime, so the caller converts them
        /// to the engine's numeric form first.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignDateParam(IntPtr hstmt, String name, UInt16 parno, Int32 data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignTimeParam(IntPtr hstmt, String name, UInt16 parno, Int32 data);

        /// <summary>
        /// The struct is passed by value, so its field layout must match the native timestamp
        /// layout exactly. The same type comes back from rdm_stmtGetColumnTimestamp.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignTimestampParam(IntPtr hstmt, String name, UInt16 parno, Util.TimestampVal data);

        /// <summary>
        /// There is no length argument, so the array alone must hold the whole value the native
        /// side reads. The same holds for the decimal call below.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignGuidParam(IntPtr hstmt, String name, UInt16 parno, byte[] data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignDecimalParam(IntPtr hstmt, String name, UInt16 parno, byte[] data);

        /// <summary>
        /// Unlike the scalar Assign calls, this carries no value, so the contents must reach the
        /// native side through a separate call.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignClobParam(IntPtr hstmt, String name, UInt16 parno);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtAssignBlobParam(IntPtr hstmt, String name, UInt16 parno);
        
        // results
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetRowCount(IntPtr hstmt, ref UInt64 total);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetCursorName(IntPtr hstmt, System.Text.StringBuilder cursorName, UInt64 strmax, IntPtr len);

        /// <summary>
        /// Without a CharSet, the String still crosses as ANSI, the DllImport default.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtSetCursorName(IntPtr hstmt, String cursorName);

        /// <summary>
        /// The native side copies into the builder, whose Capacity should cover len. length is ref,
        /// so it must be assigned before the call and then receives the reported size.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnString(IntPtr hstmt, ushort columnNumber, System.Text.StringBuilder data, ulong len, ref ulong length);

        /// <summary>
        /// In this overload the caller owns the buffer: it allocates at least len bytes and decodes
        /// them itself. length is out, so it needs no prior value.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnString(IntPtr hstmt, ushort columnNumber, IntPtr data, ulong len, out ulong length);

        /// <summary>
        /// CharSet.Unicode turns the builder into a UTF-16 buffer, so wide text arrives without
        /// code-page conversion.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnStringW(IntPtr hstmt, ushort columnNumber, System.Text.StringBuilder data, ulong len, ref ulong length);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnStringW(IntPtr hstmt, ushort columnNumber, IntPtr data, ulong len, out ulong length);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnBinary(IntPtr hstmt, ushort columnNumber, byte[] data, ulong len, ref ulong length);

        /// <summary>
        /// Reader widths follow the SqlType integer families: tINT8, tINT16, tINT32 and tINT64 line
        /// up with sbyte, short, int and long.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnInt8(IntPtr hstmt, ushort columnNumber, out sbyte data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnInt16(IntPtr hstmt, ushort columnNumber, out short data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnInt32(IntPtr hstmt, ushort columnNumber, out int data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnInt64(IntPtr hstmt, ushort columnNumber, out long data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnFloat(IntPtr hstmt, ushort columnNumber, out float data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnDouble(IntPtr hstmt, ushort columnNumber, out double data);

        /// <summary>
        /// The Date and Time readers return uint, while their Assign counterparts take Int32.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnDate(IntPtr hstmt, ushort columnNumber, out uint data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnTime(IntPtr hstmt, ushort columnNumber, out uint data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnTimestamp(IntPtr hstmt, ushort columnNumber, out Util.TimestampVal data);

        /// <summary>
        /// As with the matching Assign calls, there is no length argument, so the caller must
        /// allocate an array large enough for the whole value.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnGuid(IntPtr hstmt, ushort columnNumber, byte[] data);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnDecimal(IntPtr hstmt, ushort columnNumber, byte[] data);

        /// <summary>
        /// offset picks where in the stored value reading starts, and len caps how many bytes land
        /// in data. For example, offset 4096 with len 4096 asks for the second 4096-byte window.
        /// length is ref and must be assigned before the call.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnBlob(IntPtr hstmt, ushort columnNumber, System.UInt64 offset, byte[] data, System.UInt64 len, ref System.UInt64 length);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnBlob(IntPtr hstmt, ushort columnNumber, System.UInt64 offset, IntPtr data, System.UInt64 len, ref System.UInt64 length);

        /// <summary>
        /// This is the character form of the blob reader, with the same offset, len and ref length
        /// arrangement, filling an ANSI StringBuilder.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnClob(IntPtr hstmt, ushort columnNumber, System.UInt64 offset, System.Text.StringBuilder data, System.UInt64 len, ref System.UInt64 length);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnClob(IntPtr hstmt, ushort columnNumber, System.UInt64 offset, IntPtr data, System.UInt64 len, ref System.UInt64 length);

        /// <summary>
        /// This is the wide form, where CharSet.Unicode makes the builder receive UTF-16 text.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnWClob(IntPtr hstmt, ushort columnNumber, System.UInt64 offset, System.Text.StringBuilder data, System.UInt64 len, ref System.UInt64 length);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnWClob(IntPtr hstmt, ushort columnNumber, System.UInt64 offset, IntPtr data, System.UInt64 len, ref System.UInt64 length);
        
        /// <summary>
        /// The value is read as a four-byte enum, so unsigned codes keep their 0x8000 flag. For
        /// example, tINT32 is (2 &lt;&lt; 8) + 2 = 0x202, and tUINT32 arrives as 0x8202, a distinct
        /// member.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColumnType(IntPtr hstmt, ushort columnNumber, out SqlType type); // type = sqlType

        /// <summary>
        /// The out value is the row's column count; the return code signals when no more rows are
        /// left.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtFetch(IntPtr hstmt, IntPtr result, out ushort numColumns);

        // column descriptions
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetColDescr(IntPtr hStmt, short colno, System.Text.StringBuilder name, ulong len, IntPtr actualLen, out SqlType type, out short elts, out short width, out short prec, out short scale, out short nullable);

        /// <summary>
        /// Here every descriptor output except actualLen is a raw pointer. The StringBuilder
        /// overload instead returns the SqlType and the five shorts as out values.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetColDescr(IntPtr hStmt, short colno, IntPtr name, ulong len, out ulong actualLen, IntPtr type, IntPtr elts, IntPtr width, IntPtr prec, IntPtr scale, IntPtr nullable);

        /// <summary>
        /// This fills two builders, one for the database name and one for the table name, each
        /// bounded by its own length. The actual-length slots are raw pointers here.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        internal static extern RsqlErrorCode rdm_stmtGetTableName(IntPtr hStmt, short colno, System.Text.StringBuilder dbname, ulong lenDbname, IntPtr actualLenDbname, System.Text.StringBuilder tabname, ulong lenTabname, IntPtr actualLenTabname);

        /// <summary>
        /// This overload reverses that arrangement: both names go to caller-owned memory, and both
        /// actual lengths come back as out ulong.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_stmtGetTableName(IntPtr hStmt, short colno, IntPtr dbname, ulong lenDbname, out ulong actualLenDbname, IntPtr tabname, ulong lenTabname, out ulong actualLenTabname);
    }
}
