/*
 * Declares the COM dispatch interface of a file-picker dialog so managed code can set its options,
 * show it and read what was chosen. Every member is InternalCall and has no managed body, so each
 * access goes to the COM object through the DispId it carries. BStr marshaling converts the
 * strings, and Interface marshaling returns nested collection objects. Read-write properties carry
 * options in, while get-only properties such as Item, SelectedItems, SelectedItemUrls and
 * ItemExists carry results out.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier together with the Guid marks this interface for type equivalence, so a COM
    /// object exposing that GUID casts to it no matter which assembly declares the interface.
    /// </summary>
    [TypeIdentifier]
    [Guid("F726B2A2-9544-4E75-B946-E7DC2F86AE03")]
    [ComImport]
    public interface IFileDialog
    {
        [DispId(30)]
        bool AllowMultiSelect { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(30)] set; }

        [DispId(31)]
        string ButtonName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(31)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(31)] set; }

        [DispId(33)]
        int FilterIndex { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(33)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(33)] set; }

        /// <summary>
        /// Filters has no setter, so callers cannot swap in a different collection; they change
        /// filters through the returned FileDialogFilters object or through ClearFilters.
        /// </summary>
        [DispId(34)]
        FileDialogFilters Filters { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] [DispId(34)] get; }

        [DispId(35)]
        string InitialFileName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(35)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(35)] set; }

        [DispId(36)]
        string Item { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(36)] get; }

        [DispId(37)]
        FileDialogSelectedItems SelectedItems { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] [DispId(37)] get; }

        [DispId(38)]
        string Title { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(38)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(38)] set; }

        [DispId(39)]
        bool PreviewPane { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(39)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(39)] set; }

        /// <summary>
        /// Show returns a plain int, and this declaration gives that value no named type or
        /// meaning.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(100)]
        int Show();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
        void Execute();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(102)]
        void Reset();
        /// <summary>
        /// Late-bound calls resolve by number and not by name, so each DispId must stay exactly as
        /// the COM object defines it. Changing one would silently call a different member or fail.
        /// </summary>
        [DispId(210001)]
        bool EnablePlaces { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(210001)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(210001)] set; }

        [DispId(210002)]
        bool IsRemotePlace { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(210002)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(210101)]
        void ClearFilters();
        [DispId(222001)]
        string ItemUrl { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(222001)] get; }

        [DispId(222002)]
        FileDialogSelectedItems SelectedItemUrls { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] [DispId(222002)] get; }

        [DispId(222003)]
        string RemotePlaceId { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(222003)] get; }

        [DispId(222004)]
        bool ItemExists { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(222004)] get; }
    }
}
