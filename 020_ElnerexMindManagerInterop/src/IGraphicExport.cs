/*
 * Exports topics as an image file. AddTopic and AddCustomizedTopic take topics in, ExportZoomed
 * writes a file of a chosen MmGraphicType at a float zoom factor, and GetImageSize reports a size
 * through two ref ints.
 */
namespace Elnerex.MindManager.Interop
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("75C4ADD4-DB32-4BF5-8DFC-4BEFBE59398D")]
    [ComImport]
    [TypeIdentifier]
    public interface IGraphicExport
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(100)]
        void AddTopic([In, MarshalAs(UnmanagedType.Interface)] Topic pTopic);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
        void AddCustomizedTopic([In, MarshalAs(UnmanagedType.Interface)] Topic pTopic, [In] int levelOfDetail);
        /// <summary>
        /// Only the file name, graphic type and zoom factor are required. When the others are left
        /// out, the call passes true for useHighColorResolution and 0 for both maximumWidth and
        /// maximumHeight.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(104)]
        void ExportZoomed([In, MarshalAs(UnmanagedType.BStr)] string pFileName, [In] MmGraphicType graphicType, [In] float theZoomFactor, [In] bool useHighColorResolution = true, [In] int maximumWidth = 0, [In] int maximumHeight = 0);
        /// <summary>
        /// Both parameters are ref, so C# requires the two ints to be initialised before the call,
        /// and the values written by the COM side are copied back into them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(109)]
        void GetImageSize(ref int pWidth, ref int pHeight);

        [DispId(211001)]
        bool RenderHiddenSubtopics { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(211001)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(211001)] set; }
    }
}
