/*
 * Declares a topic's notes as a COM dispatch interface. The same content is exposed as Text,
 * TextRTF and TextXHTML, each a read-write BStr under its own DispId. CursorPosition, SetSelection
 * and SelectedText work with positions and ranges inside the text. Insert, Delete and AppendRtf
 * edit the content. The two export methods return XHTML as a string and take image folder paths
 * for the images.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("FBDBD4B4-A5D8-4648-BAD2-831B89DA951D"), TypeIdentifier, ComImport]
    public partial interface INotes
    {
        /// <summary>
        /// IsValid and IsEmpty are get-only flags and cannot be assigned from managed code.
        /// </summary>
        [DispId(21)]
        bool IsValid { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(21)] get; }

        [DispId(30)]
        string Text { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(30)] set; }

        [DispId(31)]
        string TextRTF { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(31)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(31)] set; }

        /// <summary>
        /// CursorPosition and the two SetSelection arguments are plain ints, and this declaration
        /// sets no range for them.
        /// </summary>
        [DispId(33)]
        int CursorPosition { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(33)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(33)] set; }

        [DispId(35)]
        TextFont Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] [DispId(35)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.Interface), In] [DispId(35)] set; }

        /// <summary>
        /// Font and TextColor are marshaled as COM interface pointers, so getting or setting either
        /// one passes a reference to a COM object, not a value.
        /// </summary>
        [DispId(36)]
        Color TextColor { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] [DispId(36)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.Interface), In] [DispId(36)] set; }

        [DispId(37)]
        bool IsEmpty { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(37)] get; }

        [DispId(38)]
        string TextXHTML { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(38)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(38)] set; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(100)]
        void Commit();

        // Merged from 023's copy.
        [DispId(32)]
        string SelectedText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(32)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(32)] set; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
        void SetSelection([In] int startPosition, [In] int endPosition);
        /// <summary>
        /// The second parameter is named MmFindFlags and is an int. Optional with
        /// DefaultParameterValue(0) lets Find(pattern) compile and pass 0. The method returns an
        /// int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(105)]
        int Find([In, MarshalAs(UnmanagedType.BStr)] string pPattern, [In, Optional, DefaultParameterValue(0)] int MmFindFlags);
        /// <summary>
        /// pTarget is optional, so C# callers may omit it and pass only the URL and the path.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(109)]
        void InsertImageHyperlink([In, MarshalAs(UnmanagedType.BStr)] string pUrl, [In, MarshalAs(UnmanagedType.BStr)] string pPath, [In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("")] string pTarget);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(103)]
        void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(104)]
        void Insert([In, MarshalAs(UnmanagedType.BStr)] string pText);
        /// <summary>
        /// ExportToXhtml and ExportToValidatedXhtml take the same three strings in the same order:
        /// topic id, image folder path and relative image folder path. They differ only by DispId,
        /// so keep each attribute with its own method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(110)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ExportToXhtml([MarshalAs(UnmanagedType.BStr), In] string pTopicId, [In, MarshalAs(UnmanagedType.BStr)] string pImageFolderPath, [In, MarshalAs(UnmanagedType.BStr)] string pRelativeImageFolderPath);
        /// <summary>
        /// ReadOnly has both a getter and a setter under DispId 60003.
        /// </summary>
        [DispId(60003)]
        bool ReadOnly { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(60003)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(60003)] set; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(61101)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ExportToValidatedXhtml([MarshalAs(UnmanagedType.BStr), In] string pTopicId, [In, MarshalAs(UnmanagedType.BStr)] string pImageFolderPath, [In, MarshalAs(UnmanagedType.BStr)] string pRelativeImageFolderPath);
        /// <summary>
        /// AppendRtf takes a single string, which is marshaled as a BStr.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(211101)]
        void AppendRtf([In, MarshalAs(UnmanagedType.BStr)] string pText);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(222101)]
        void InternalizeImages();
    }
}
