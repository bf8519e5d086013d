/*
 * Declares the COM collection interface for relationships, with a validity flag and three creation
 * calls, one for each kind of anchor (Topic, Boundary, BackgroundObject). Each creation call
 * returns the Relationship interface pointer the host hands back. Because the interface extends
 * IEnumerable, a foreach over an instance goes through the runtime's COM enumeration support.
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
    [Guid("71CFA1E3-EB54-43CA-99BF-38546FB09580")]
    public interface IRelationships : IEnumerable
    {
        [DispId(21)]
        bool IsValid
        {
            [DispId(21)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// pCalloutText is optional, so a C# caller that omits it passes the DefaultParameterValue
        /// instead; AddToTopic(topic) and AddToTopic(topic, "") therefore send the same arguments.
        /// </summary>
        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.Relationship AddToTopic([In] [MarshalAs(UnmanagedType.Interface)] Elnerex.MindManager.Interop.Topic pTopic, [In] [MarshalAs(UnmanagedType.BStr)] [Optional] [DefaultParameterValue("")] string pCalloutText);

        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.Relationship AddToBoundary([In] [MarshalAs(UnmanagedType.Interface)] Elnerex.MindManager.Interop.Boundary pBoundary, [In] [MarshalAs(UnmanagedType.BStr)] [Optional] [DefaultParameterValue("")] string pCalloutText);

        /// <summary>
        /// DispId 211101 also appears on ITask.SetDurationDouble. DispIds are resolved per
        /// interface, so the repeat causes no clash.
        /// </summary>
        [DispId(211101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.Relationship AddToBackgroundObject([In] [MarshalAs(UnmanagedType.Interface)] Elnerex.MindManager.Interop.BackgroundObject pBackgroundObject, [In] [MarshalAs(UnmanagedType.BStr)] [Optional] [DefaultParameterValue("")] string pCalloutText);
    }
}
