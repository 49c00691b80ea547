/*
 * Declares the native calls that create and release the TFS handle, whose IntPtr rdm_tfsAllocSql
 * takes before any SQL connection exists.
 */
using System;
using System.Runtime.InteropServices;

namespace Garrovia.Rdm.Sql
{
    static class NativeTfs
    {
        private const String DllName = "rdmtfs-14.dll";

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_rdmAllocTFS([MarshalAs(UnmanagedType.LPStr)]String optString, ref IntPtr tfs);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal static extern RsqlErrorCode rdm_tfsFree(IntPtr tfs);
    }
}
