using System;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary> Feedback manager associated with a single document. </summary>
    [Guid("33AACC42-7546-413D-A130-20CFAF7311FF")]
    [ComImport()]
    public interface IDocumentFeedbackManager
    {
        /// <summary> Send a custom event message. </summary>
        [DispId(211100)]
        void SendCustomEvent([In] MmFeedbackCategories Category, [In, MarshalAs(UnmanagedType.BStr)] string Action,
                             [In, MarshalAs(UnmanagedType.BStr)] string Label, [In] int Value = 0);

        /// <summary> Send an user interface command event message. </summary>
        [DispId(211101)]
        void SendUICommandEvent([In] MmFeedbackCategories Category, [In, MarshalAs(UnmanagedType.BStr)] string Action,
                                [In, MarshalAs(UnmanagedType.BStr)] string Label,
                                [In, MarshalAs(UnmanagedType.BStr)] string screenView);
    }
}
