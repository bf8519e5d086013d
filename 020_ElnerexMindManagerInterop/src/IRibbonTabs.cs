/*
 * Declares the COM collection of ribbon tabs, which is enumerable like the group collection. It
 * can be searched either by an MmRibbonTab value or by a Uri string, and both lookups return a
 * ribbonTab interface pointer.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Elnerex.MindManager.Interop
{
    [ComImport]
    [TypeIdentifier]
    [DefaultMember("Item")]
    [Guid("042C5252-8493-4ED5-9CB1-895356427743")]
    public interface IRibbonTabs : IEnumerable
    {
        /// <summary>
        /// As in the group collection, DispId -4 and EnumeratorToEnumVariantMarshaler turn the
        /// host's native enumerator into the IEnumerator that foreach consumes.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();

        /// <summary>
        /// The enum is marshaled as I4, a 4-byte integer, so its numeric values must match the ones
        /// the host expects.
        /// </summary>
        [DispId(70101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.ribbonTab FindRibbonTab([In] [MarshalAs(UnmanagedType.I4)] MmRibbonTab ribbonTab);

        [DispId(70102)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.ribbonTab FindRibbonTabByUri([In] [MarshalAs(UnmanagedType.BStr)] string Uri);
    }
}
