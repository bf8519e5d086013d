/*
 * Wraps an image through COM. Height and Width are read-write floats, RealHeight and RealWidth are
 * read-only floats, and IsThumbnail is a read-write flag. Save and SaveSourceImage each write the
 * image to a path in a chosen MmGraphicType.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("4AC5F6C8-2AAE-44B8-98E4-1EB2913D86EF")]
    [TypeIdentifier]
    [ComImport]
    public interface IImage
    {
        [DispId(30)]
        float Height { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(30)] set; }

        [DispId(31)]
        float Width { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(31)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(31)] set; }

        /// <summary>
        /// Save and SaveSourceImage have the same signature and differ only by DispId, so the
        /// attribute alone decides which COM operation runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(100)]
        void Save([In, MarshalAs(UnmanagedType.BStr)] string pPath, [In] MmGraphicType graphicType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(102)]
        void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(210101)]
        void SaveSourceImage([In, MarshalAs(UnmanagedType.BStr)] string pPath, [In] MmGraphicType graphicType);
        /// <summary>
        /// RealHeight and RealWidth have getters only, unlike Height and Width, so they can be read
        /// but not assigned.
        /// </summary>
        [DispId(210001)]
        float RealHeight { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(210001)] get; }

        [DispId(210002)]
        float RealWidth { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(210002)] get; }

        [DispId(210003)]
        bool IsThumbnail { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(210003)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(210003)] set; }
    }
}
