/*
 * Declares the COM allocator and shell folder interfaces so managed code can call them directly
 * through their IUnknown-based vtables. Methods return raw pointers and HRESULTs rather than
 * throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Elnerex.WebDAVFileExplorer.ShellLibrary
{
    /// <summary>
    /// InterfaceIsIUnknown means slots follow IUnknown's three methods in declaration order, so
    /// reordering members calls the wrong native function.
    /// </summary>
    [ComImport, Guid("00000002-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMalloc
    {
        /// <summary>
        /// Returns a raw pointer, which IMalloc's contract sets to zero when allocation fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        IntPtr Alloc(uint cb);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        IntPtr Realloc(IntPtr pv, uint cb);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Free(IntPtr pv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetSize(IntPtr pv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        short DidAlloc(IntPtr pv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void HeapMinimize();
    }

    /// <summary>
    /// Every method keeps its signature, so the int result is the HRESULT and failures must be
    /// checked by the caller.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214E6-0000-0000-C000-000000000046")]
    public interface IShellFolder
    {
        /// <summary>
        /// The PIDL returned in ppidl is native memory that the caller must release, by the shell
        /// convention, through the task allocator (IMalloc.Free).
        /// </summary>
        [PreserveSig]
        int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName,
            ref uint pchEaten, out IntPtr ppidl, ref uint pdwAttributes);

        [PreserveSig]
        int EnumObjects(IntPtr hwnd, Int32 grfFlags, out IntPtr ppenumIDList);

        [PreserveSig]
        int BindToObject(IntPtr pidl, IntPtr pbc, Guid riid, out IntPtr ppv);

        [PreserveSig]
        int BindToStorage(IntPtr pidl, IntPtr pbc, Guid riid, out IntPtr ppv);

        [PreserveSig]
        int CompareIDs(Int32 lParam, IntPtr pidl1, IntPtr pidl2);

        [PreserveSig]
        int CreateViewObject(IntPtr hwndOwner, Guid riid, out IntPtr ppv);

        /// <summary>
        /// SizeParamIndex = 0 makes cidl the element count the marshaler uses for apidl; rgfInOut
        /// carries the attribute mask in and the result out.
        /// </summary>
        [PreserveSig]
        int GetAttributesOf(uint cidl, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] apidl,
            ref uint rgfInOut);

        [PreserveSig]
        int GetUIObjectOf(IntPtr hwndOwner, uint cidl, IntPtr[] apidl, Guid riid, ref uint rgfReserved,
            out IntPtr ppv);

        [PreserveSig]
        int GetDisplayNameOf(IntPtr pidl, uint uFlags, out ShellApi.STRRET pName);

        [PreserveSig]
        int SetNameOf(IntPtr hwnd, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] string pszName,
            uint uFlags, out IntPtr ppidlOut);
    }
}
