/*
 * Declares a COM collection of Control objects. Entries are read by integer index and enumerated
 * through the standard COM enumerator member. New buttons, labels and popup menus can be added for
 * a Command or a text at a given position, and an entry can be looked up by name. Each call is
 * dispatched by DispId through COM interop.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("E9FB3F2D-1710-492B-987B-18DC000E8821"), ComImport, TypeIdentifier]
    public partial interface IControls : IEnumerable
    {
        [DispId(0)]
        Elnerex.MindManager.Interop.Control this[[In] int index] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// The index argument is optional and defaults to 0, so callers may leave it out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)] [return: MarshalAs(UnmanagedType.Interface)]
        Control AddButton([In, MarshalAs(UnmanagedType.Interface)] Command pCommand, [In] int index=0);
        // Merged from 023's copy.
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        new IEnumerator GetEnumerator();
        [DispId(72102), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)]
        Control AddLabel([In, MarshalAs(UnmanagedType.BStr)] string Text, [In] int index=0);
        [DispId(0x65), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)]
        Control AddPopupMenu([In, MarshalAs(UnmanagedType.BStr)] string pName, [In] int index=0);

        /// <summary>
        /// Returns an int rather than a Control.
        /// </summary>
        [DispId(60102), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int FindByName([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }
}
