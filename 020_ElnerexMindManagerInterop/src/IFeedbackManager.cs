using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary> Interface providing access to the application-level feedback manager. </summary>
    [Guid("C3B83DDD-9C0B-449E-A69F-2F785A584F45")]
    [ComImport()]
    public partial interface IFeedbackManager
    {
        /// <summary> Returns the feedback setting for the specified action. </summary>
        [SpecialName, DispId(191002)] [return: MarshalAs(UnmanagedType.BStr)]
        string get_Action([In] MmFeedbackActions Action);

        /// <summary> Send a custom event message. </summary>
        [DispId(191003)]
        void SendCustomEvent([In] MmFeedbackCategories Category, [In, MarshalAs(UnmanagedType.BStr)] string Action,
                             [In, MarshalAs(UnmanagedType.BStr)] string Label, [In] int Value = 0);

        /// <summary> Send an user interface command event message. </summary>
        [DispId(201001)]
        void SendUICommandEvent([In] MmFeedbackCategories Category, [In, MarshalAs(UnmanagedType.BStr)] string Action,
                                [In, MarshalAs(UnmanagedType.BStr)] string Label,
                                [In, MarshalAs(UnmanagedType.BStr)] string screenView);

        /// <summary> Returns the feedback manager associated with the specified document. </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(211100)]
        IDocumentFeedbackManager GetDocumentManager([In, MarshalAs(UnmanagedType.Interface)] Document pDocument);
    }
}
