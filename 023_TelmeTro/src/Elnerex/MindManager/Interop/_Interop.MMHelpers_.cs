using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary>
    /// TypeIdentifier marks an embedded interop type; the scope guid and name must match the
    /// application's type library for type equivalence.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IDataContainerDefinitionEvents_StartEditorEventHandler")]
    public delegate void IDataContainerDefinitionEvents_StartEditorEventHandler([In, MarshalAs(UnmanagedType.Interface)] Topic pTopic, out bool pCancel);

    /// <summary>
    /// Dispatch-only event source; DispIds must match the type library, since calls bind by id, not
    /// by name.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("86EC8285-4BDB-49D8-91CF-70B6E27D60C5")]
    public interface ICommandEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Click();

        /// <summary>
        /// Both flags are in/out; handlers change them to set the command's enabled and checked
        /// state.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void UpdateState([In, Out] ref bool pEnabled, [In, Out] ref bool pChecked);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void UpdateCommand();
    };

    /// <summary>
    /// Event-style view of ICommandEvents so handlers can attach with += instead of raw connection
    /// points.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ICommandEvents_Event")]
    [ComEventInterface(typeof(ICommandEvents), typeof(ICommandEvents))]
    // [ComImport] left off: an event interface carries no Guid of its own
    public interface ICommandEvents_Event
    {
        event ICommandEvents_ClickEventHandler Click;
        event ICommandEvents_UpdateStateEventHandler UpdateState;
        event ICommandEvents_UpdateCommandEventHandler UpdateCommand;
    }

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ICommandEvents_UpdateCommandEventHandler")]
    public delegate void ICommandEvents_UpdateCommandEventHandler();

    /// <summary>
    /// Dual interface; method order and DispIds must match the type library, as vtable binding
    /// relies on the slot order.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("4B6797A2-1507-4AC0-9002-5F852C4DFC41")]
    public partial interface ICommand : ICallbackBase
    {
        [DispId(34)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(34)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(34)] set; }

        [DispId(35)]
        string ImagePath { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(35)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(35)] set; }

        [DispId(36)]
        bool VisibleInDynamicMenu { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(36)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] [DispId(36)] set; }

        [DispId(37)]
        string ToolTip { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(37)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(37)] set; }

        /// <summary>
        /// isMutable defaults to false when omitted.
        /// </summary>
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDynamicMenu([In] MmDynamicMenu newMenu, [In] bool isMutable = false);

        /// <summary>
        /// Large DispIds reflect the library's own numbering; they must not be renumbered.
        /// </summary>
        [DispId(70001)]
        string LargeImagePath { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)][DispId(70001)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)][DispId(70001)] set; }

        [DispId(100001)]
        bool VisibleInRibbon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][DispId(100001)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][param: In][DispId(100001)] set; }
    }

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ICommandEvents_ClickEventHandler")]
    public delegate void ICommandEvents_ClickEventHandler();

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ICommandEvents_UpdateStateEventHandler")]
    public delegate void ICommandEvents_UpdateStateEventHandler([In, Out] ref bool pEnabled, [In, Out] ref bool pChecked);

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IBusinessTypeEvents_RefreshEventHandler")]
    public delegate void IBusinessTypeEvents_RefreshEventHandler([In, MarshalAs(UnmanagedType.Interface)] Document pDocument, [In, MarshalAs(UnmanagedType.Interface)] Topic pTopic);

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IBusinessTypeEvents_BusinessTopicAddedEventHandler")]
    public delegate void IBusinessTypeEvents_BusinessTopicAddedEventHandler([In, MarshalAs(UnmanagedType.Interface)] Document pDocument, [In, MarshalAs(UnmanagedType.Interface)] Topic pTopic);

#if INTEROP_DUPLICATE_COPY // left out: IDocument is built from 020's IDocument.cs (members merged there)
    /// <summary>
    /// Only the members used here are embedded; DispIds, not position, identify the rest of the
    /// interface.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("4E860C54-F02D-4550-B416-C37D553EE5E6")]
    public interface IDocument : IBaseObject
    {
        [DispId(1002)]
        string Guid { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(1002)] get; }

        /// <summary>
        /// Indexed by namespace URI; IndexerName exposes it to COM as Attributes.
        /// </summary>
        [IndexerName("Attributes")]
        [DispId(1004)]
        CustomAttributes this[[MarshalAs(UnmanagedType.BStr), In] string pNamespaceUri] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(1004)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(30)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(30)] set; }

        [DispId(31)]
        Topic CentralTopic { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(31)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(33)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(33)] get; }

        [DispId(34)]
        string Path { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(34)] get; }

        [DispId(36)]
        Selection Selection { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] [DispId(36)] get; }

        [DispId(37)]
        DocumentWindow Window { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(37)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(44)]
        MapMarkerGroups MapMarkerGroups { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(44)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(45)]
        MmDocumentType Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(45)] get; }

        /// <summary>
        /// includeFiltered defaults to false, leaving out filtered topics unless requested.
        /// </summary>
        [DispId(104)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Range Range([In] MmRange Range, [In, Optional, DefaultParameterValue(false)] bool includeFiltered);

        /// <summary>
        /// The caption names the undo step for changes made in the transaction.
        /// </summary>
        [DispId(106)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Transaction NewTransaction([In, MarshalAs(UnmanagedType.BStr)] string pUndoCaption);

        [DispId(52002)]
        Topics AllFloatingTopics { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(52002)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(52003)]
        Topics UnfilteredFloatingTopics { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(52003)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(61001)]
        bool IsEditable { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(61001)] get; }

        [DispId(91001)]
        Calendar Calendar { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(91001)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Looks up any document object by its guid string.
        /// </summary>
        [DispId(190001)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDocumentObject FindByGuid([MarshalAs(UnmanagedType.BStr), In] string pGuid);

        [DispId(190002)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsEditableFor([In] MmContributorPermissions contributorPermissions);

        [DispId(191003)]
        BackgroundObjects UnfilteredBackgroundObjects { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(191003)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(220001)]
        bool IsCoEditing { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(220001)] get; }

        [DispId(222001)]
        string InstanceId { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][return: MarshalAs(UnmanagedType.BStr)][DispId(222001)] get; }

        [DispId(222002)]
        bool IsRecovering { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][DispId(222002)] get; }
    }
#endif

#if INTEROP_DUPLICATE_COPY // left out: IControls is built from 009's IControls.cs (members merged there)
    /// <summary>
    /// DefaultMember Item lets the collection be indexed by default.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("E9FB3F2D-1710-492B-987B-18DC000E8821")]
    [DefaultMember("Item")]
    public interface IControls : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard enumerator id; the custom marshaler turns the COM enumerator
        /// into IEnumerator for foreach.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// index is optional and defaults to 0.
        /// </summary>
        [DispId(100)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Control AddButton([In, MarshalAs(UnmanagedType.Interface)] Command pCommand, [In, Optional, DefaultParameterValue(0)]  int index);

        [DispId(72102)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Control AddLabel([In, MarshalAs(UnmanagedType.BStr)] string Text, [ In, Optional, DefaultParameterValue(0)] int index);
    }
#endif
}
