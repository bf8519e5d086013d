/*
 * Declares the COM interface for one ribbon group. Its display name and Uri are read and written
 * as BSTRs, its controls come back as a Controls interface, and its index is read-only. Delete
 * takes no arguments and returns nothing, so a failing call can surface only as an exception from
 * the COM call.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Elnerex.MindManager.Interop
{
    [ComImport]
    [TypeIdentifier]
    [Guid("32347DEA-11C0-4086-9EDB-94939B175142")]
    public interface IRibbonGroup
    {
        /// <summary>
        /// The setters carry In and BSTR marshaling, so the managed string is converted to a BSTR
        /// for the call and nothing is copied back.
        /// </summary>
        [DispId(70001)]
        string DisplayName
        {
            [DispId(70001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(70001)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            set;
        }

        [DispId(70002)]
        string Uri
        {
            [DispId(70002)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(70002)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            set;
        }

        [DispId(70003)]
        Elnerex.MindManager.Interop.Controls GroupControls { [DispId(70003)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// GroupIndex has no setter, so a group's position cannot be changed through this
        /// interface.
        /// </summary>
        [DispId(70004)]
        int GroupIndex
        {
            [DispId(70004)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        [DispId(70100)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Delete();
    }
}
