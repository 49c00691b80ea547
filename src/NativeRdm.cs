/*
 * Binds a native library function through P/Invoke with StdCall, returning its status as
 * RsqlErrorCode.
 */
using System;
using System.Runtime.InteropServices;

namespace Garrovia.Rdm.Sql
{
    internal static class NativeRdm
    {
        /// <summary>
        /// Each import in this class loads from this library file.
        /// </summary>
        private const string     DllName                      = "rdmrdm-14.dll";

        // TFS
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        internal extern static RsqlErrorCode        rdm_tfsFree                   (IntPtr tfs);
    }
}
