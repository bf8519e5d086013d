// Stands in for the Windows shell's desktop folder (shell32 SHGetDesktopFolder) as 008's File Explorer calls it.
// Item ids (PIDLs) here are task-allocated wide strings holding the item's full parsing name (a file system path or
// a web address); the folder parses and names them. Compiled into 008 (namespace ...ShellLibrary).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Elnerex.WebDAVFileExplorer.ShellLibrary
{
    public static class ShellFunctions
    {
        public static IShellFolder GetDesktopFolder()
        {
            return new DesktopFolder();
        }

        /// <summary>An item id for the parsing name (free it with FreePidl).</summary>
        internal static IntPtr CreatePidl(string parsingName)
        {
            return Marshal.StringToCoTaskMemUni(parsingName);
        }

        internal static void FreePidl(IntPtr pidl)
        {
            Marshal.FreeCoTaskMem(pidl);
        }

        /// <summary>Whether the shell can parse the name: an existing file or folder, or a web address.</summary>
        internal static bool CanParse(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            Uri uri;
            if (Uri.TryCreate(name, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return true;
            return Directory.Exists(name) || File.Exists(name);
        }

        private class DesktopFolder : IShellFolder
        {
            public int ParseDisplayName(IntPtr hwnd, IntPtr pbc, string pszDisplayName, ref uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes)
            {
                ppidl = IntPtr.Zero;
                if (!CanParse(pszDisplayName))
                    return ShellApi.E_FAIL;
                ppidl = CreatePidl(pszDisplayName);
                pchEaten = (uint)pszDisplayName.Length;
                return ShellApi.S_OK;
            }

            public int GetDisplayNameOf(IntPtr pidl, uint uFlags, out ShellApi.STRRET pName)
            {
                pName = new ShellApi.STRRET { uType = (uint)ShellApi.STRRET_TYPE.STRRET_WSTR };
                if (pidl == IntPtr.Zero)
                    return ShellApi.E_FAIL;
                string name = Marshal.PtrToStringUni(pidl);
                // Only the parsing name is full; the other forms give the item's own name.
                if ((uFlags & (uint)ShellApi.SHGNO.SHGDN_FORPARSING) == 0)
                    name = Path.GetFileName(name.TrimEnd('/', Path.DirectorySeparatorChar)) is string own && own.Length > 0 ? own : name;
                pName.pOleStr = Marshal.StringToCoTaskMemUni(name);
                return ShellApi.S_OK;
            }

            public int EnumObjects(IntPtr hwnd, int grfFlags, out IntPtr ppenumIDList) { ppenumIDList = IntPtr.Zero; return ShellApi.E_NOTIMPL; }
            public int BindToObject(IntPtr pidl, IntPtr pbc, Guid riid, out IntPtr ppv) { ppv = IntPtr.Zero; return ShellApi.E_NOTIMPL; }
            public int BindToStorage(IntPtr pidl, IntPtr pbc, Guid riid, out IntPtr ppv) { ppv = IntPtr.Zero; return ShellApi.E_NOTIMPL; }
            public int CompareIDs(int lParam, IntPtr pidl1, IntPtr pidl2) { return ShellApi.E_NOTIMPL; }
            public int CreateViewObject(IntPtr hwndOwner, Guid riid, out IntPtr ppv) { ppv = IntPtr.Zero; return ShellApi.E_NOTIMPL; }
            public int GetAttributesOf(uint cidl, IntPtr[] apidl, ref uint rgfInOut) { return ShellApi.E_NOTIMPL; }
            public int GetUIObjectOf(IntPtr hwndOwner, uint cidl, IntPtr[] apidl, Guid riid, ref uint rgfReserved, out IntPtr ppv) { ppv = IntPtr.Zero; return ShellApi.E_NOTIMPL; }
            public int SetNameOf(IntPtr hwnd, IntPtr pidl, string pszName, uint uFlags, out IntPtr ppidlOut) { ppidlOut = IntPtr.Zero; return ShellApi.E_NOTIMPL; }
        }
    }
}
