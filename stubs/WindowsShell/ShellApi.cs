// Stands in for the Windows shell API (shell32 / shlwapi) as 008's File Explorer calls it: the STRRET that
// IShellFolder.GetDisplayNameOf fills, the display name flags and StrRetToBSTR. Compiled into 008 (namespace
// Elnerex.WebDAVFileExplorer.ShellLibrary); the shell's names come from ShellFunctions' file-system desktop folder.
using System;
using System.Runtime.InteropServices;

namespace Elnerex.WebDAVFileExplorer.ShellLibrary
{
    public static class ShellApi
    {
        public const int S_OK = 0;
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int E_NOTIMPL = unchecked((int)0x80004001);

        /// <summary>How a STRRET holds its text; the desktop folder hands wide strings (STRRET_WSTR).</summary>
        public enum STRRET_TYPE : uint
        {
            STRRET_WSTR = 0,
            STRRET_OFFSET = 1,
            STRRET_CSTR = 2,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct STRRET
        {
            public uint uType;
            /// <summary>The task-allocated wide string (STRRET_WSTR).</summary>
            public IntPtr pOleStr;
        }

        [Flags]
        public enum SHGNO : uint
        {
            SHGDN_NORMAL = 0x0000,
            SHGDN_INFOLDER = 0x0001,
            SHGDN_FOREDITING = 0x1000,
            SHGDN_FORADDRESSBAR = 0x4000,
            SHGDN_FORPARSING = 0x8000,
        }

        /// <summary>The STRRET's text as a string; a wide string is freed as the shell's StrRetToBSTR does.</summary>
        public static int StrRetToBSTR(ref STRRET pstr, IntPtr pidl, out string pbstr)
        {
            pbstr = null;
            if (pstr.uType != (uint)STRRET_TYPE.STRRET_WSTR || pstr.pOleStr == IntPtr.Zero)
                return E_FAIL;
            pbstr = Marshal.PtrToStringUni(pstr.pOleStr);
            Marshal.FreeCoTaskMem(pstr.pOleStr);
            pstr.pOleStr = IntPtr.Zero;
            return S_OK;
        }
    }
}
