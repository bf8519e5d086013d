/*
 * Exposes a collection of icons that foreach can walk because it extends IEnumerable. Icons can be
 * added from an MmStockIcon value, from an image file path, or from a library signature string,
 * and each Add method returns the new Icon interface.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DefaultMember names Item as the default member that late-bound callers reach without giving
    /// a member name.
    /// </summary>
    [TypeIdentifier]
    [DefaultMember("Item")]
    [Guid("A15278D3-DAC6-4D2B-BF42-01835C4DF9A9")]
    [ComImport]
    public interface IIcons : IEnumerable
    {
        [DispId(21)]
        bool IsValid { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(21)] get; }

        /// <summary>
        /// toggleIfMapMarker defaults to true in all three Add methods, so a call that passes only
        /// its first argument sends true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(100)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Icon AddStockIcon([In] MmStockIcon Type, [In] bool toggleIfMapMarker = true);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(102)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Icon AddCustomIcon([In, MarshalAs(UnmanagedType.BStr)] string pFileName, [In] bool toggleIfMapMarker = true);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(211101)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Icon AddCustomIconFromLibrary([In, MarshalAs(UnmanagedType.BStr)] string pSignature, [In] bool toggleIfMapMarker = true);
    }
}
