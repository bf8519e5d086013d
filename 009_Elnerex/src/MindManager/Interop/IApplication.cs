/*
 * Declares the host application's COM object as an add-in sees it: read-only getters for its
 * document collections, active document, commands, events, utilities, ribbon and language string,
 * plus a path lookup by directory enum. Each member carries a DispId and a runtime-supplied
 * InternalCall body, so every call is dispatched through COM interop and not run as managed code.
 * The interface is matched to the COM type by its GUID under type equivalence, so DispIds, member
 * order and marshalling must keep agreeing with the type library.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("37C44481-6D32-48F8-9053-2DBB424CEA41"), ComImport, TypeIdentifier]
    public partial interface IApplication
    {
        /// <summary>
        /// Indexed property Documents: read bare, or as get_Documents(includeHidden); includeHidden
        /// defaults to false so hidden documents are left out unless asked for.
        /// </summary>
        [DispId(0x24)]
        Documents Documents { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x24)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// SpecialName marks this as the accessor form of the indexed property, which lets C#
        /// callers pass the argument that the plain property getter cannot take.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x24), SpecialName] [return: MarshalAs(UnmanagedType.Interface)]
        Documents get_Documents([In] bool includeHidden=false);

        [DispId(0x25)]
        Elnerex.MindManager.Interop.Document ActiveDocument { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x25)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x26)]
        Elnerex.MindManager.Interop.Commands Commands { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x26)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x29)]
        Elnerex.MindManager.Interop.Events Events { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x29)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x30)]
        Elnerex.MindManager.Interop.Utilities Utilities { [DispId(0x30), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Has its own DispId, separate from Documents, so it reaches a different host member even
        /// though both return a Documents collection.
        /// </summary>
        [DispId(0xcb22)]
        Elnerex.MindManager.Interop.Documents AllDocuments { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0xcb22), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        /// <summary>
        /// The directory is passed by value as the enum, and the BStr result is marshalled into a
        /// managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0xcb86)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetPath([In] MmDirectory directory);

        [DispId(0x11173)]
        Elnerex.MindManager.Interop.Ribbon Ribbon { [DispId(0x11173), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x11941)]
        string MindManagerLanguage { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x11941)] get; }
    }
}
