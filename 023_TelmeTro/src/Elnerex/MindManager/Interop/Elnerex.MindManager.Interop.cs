namespace Elnerex.MindManager.Interop
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Windows.Forms;

#if INTEROP_DUPLICATE_COPY // left out: IDocumentObject is built from 020's IDocumentObject.cs
    /// <summary>
    /// The Guid and TypeIdentifier let the runtime treat this local declaration as the same type as
    /// the host's interface, so the Guid must stay unchanged. No InterfaceType is given, so the
    /// interface is dual. Its vtable slots therefore follow the order of the declared members, and
    /// that order must not be changed.
    /// </summary>
    [Guid("0D095AB8-E847-4447-9080-BAD0FAEC1A8F"), TypeIdentifier]
    [ComImport]
    public interface IDocumentObject : IBaseObject
    {
        /// <summary>
        /// 0x3ea is 1002, the same value the getter declares. Property and accessor DispIds must
        /// agree, because late-bound calls are routed by this number.
        /// </summary>
        [DispId(0x3ea)]
        string Guid { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1002)] get; }
        [DispId(0x7d1)]
        MmDocumentObjectType Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d1)] get; }
        [DispId(0x7d2)]
        Document Document { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d2)] get; }
    }
#endif

    /// <summary>
    /// Maps the Fire event onto the IEventEvents sink. Adding a handler here registers a
    /// connection-point sink with the host object. The handler should be removed again, or the host
    /// keeps calling into the add-in.
    /// </summary>
    [ComEventInterface(typeof(IEventEvents), typeof(IEventEvents)), TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IEventEvents_Event")]
    // [ComImport] left off: an event interface carries no Guid of its own
    public interface IEventEvents_Event
    {
        event IEventEvents_FireEventHandler Fire;
    }

    /// <summary>
    /// This is a dispatch-only sink, so the host invokes its members by DispId, not by vtable
    /// position. Fire must keep DispId 1.
    /// </summary>
    [Guid("00A8BB24-F314-401A-9D8D-78EB1CA388FE"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
    [ComImport]
    public interface IEventEvents
    {
        /// <summary>
        /// pExtra is an in/out VARIANT. A value the handler assigns to it is passed back to the
        /// host after the call returns.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Fire([In] int eventFlag, [In] MmEventTime time, [In, MarshalAs(UnmanagedType.IDispatch)] object pSource, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pExtra);
    }

#if INTEROP_DUPLICATE_COPY // left out: built from 020's IEventEvents_FireEventHandler.cs
    /// <summary>
    /// The signature must match IEventEvents.Fire exactly, including the ref VARIANT, for the event
    /// adapter to bind the handler.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IEventEvents_FireEventHandler")]
    public delegate void IEventEvents_FireEventHandler([In] int eventFlag, [In] MmEventTime time, [In, MarshalAs(UnmanagedType.IDispatch)] object pSource, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pExtra);
#endif

#if INTEROP_DUPLICATE_COPY // left out: IFeedbackManager is built from 020's IFeedbackManager.cs
    [TypeIdentifier, Guid("C3B83DDD-9C0B-449E-A69F-2F785A584F45")]
    [ComImport]
    public interface IFeedbackManager
    {
        /// <summary>
        /// Value is optional and is sent as 0 when the caller omits it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(191003)]
        void SendCustomEvent([In] MmFeedbackCategories Category, [In, MarshalAs(UnmanagedType.BStr)] string Action, [In, MarshalAs(UnmanagedType.BStr)] string Label, [In, Optional, DefaultParameterValue(0)] int Value);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(211100)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDocumentFeedbackManager GetDocumentManager([In, MarshalAs(UnmanagedType.Interface)] Document pDocument);
    }
#endif

    [Guid("B3A94D5F-3482-4EE6-B7FE-4B0392996CCD"), TypeIdentifier]
    [ComImport]
    public interface IMapMarker
    {
        [DispId(30)]
        string Label { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>
    /// DefaultMember "Item" exposes the host's indexed item accessor as the default member. Because
    /// the interface derives from IEnumerable, a group can be used in foreach.
    /// </summary>
    [Guid("26926E25-D0E8-4CE4-AF0D-91733E5875EE"), DefaultMember("Item"), TypeIdentifier]
    [ComImport]
    public interface IMapMarkerGroup : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enum identifier. The custom marshaler wraps the
        /// returned IEnumVARIANT as an IEnumerator, and without it foreach over a group would fail.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 30 is also used by IMapMarker.Label and INotes.Text. This is allowed because
        /// DispIds only need to be unique within one interface.
        /// </summary>
        [DispId(30)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x1f)]
        MmMapMarkerGroupType Type { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1f)] get; }

        /// <summary>
        /// 52001 is a decimal DispId. The getter and setter must share it.
        /// </summary>
        [DispId(52001)]
        bool MutuallyExclusive { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(52001)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(52001)] [param: In] set; }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(60100)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MapMarker AddTextLabelMarker([In, MarshalAs(UnmanagedType.BStr)] string pLabel);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100101)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CustomAttributes GetAttributes([In, MarshalAs(UnmanagedType.BStr)] string pNamespaceUri);

        [DispId(170001)]
        string GroupId { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(170001)] get; }
    }

#if INTEROP_DUPLICATE_COPY // left out: INotes is built from 020's INotes.cs (members merged there)
    [TypeIdentifier, Guid("FBDBD4B4-A5D8-4648-BAD2-831B89DA951D")]
    [ComImport]
    public interface INotes
    {
        [DispId(30)]
        string Text { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(30)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// 0x20, 0x21, 0x25 and 0x26 are 32, 33, 37 and 38. These values are fixed by the host, and
        /// renumbering them would call different members.
        /// </summary>
        [DispId(0x20)]
        string SelectedText { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x20)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x20)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x21)]
        int CursorPosition { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x21)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x21)] [param: In] set; }

        [DispId(0x25)]
        bool IsEmpty { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x25)] get; }

        [DispId(0x26)]
        string TextXHTML { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x26)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x26)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)]
        void Commit();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x65)]
        void SetSelection([In] int startPosition, [In] int endPosition);
        /// <summary>
        /// The flags argument is optional and defaults to 0.
        /// </summary>
        [DispId(0x69), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Find([In, MarshalAs(UnmanagedType.BStr)] string pPattern, [In, Optional, DefaultParameterValue(0)] int MmFindFlags);
        /// <summary>
        /// pTarget is optional and defaults to an empty string when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6d)]
        void InsertImageHyperlink([In, MarshalAs(UnmanagedType.BStr)] string pUrl, [In, MarshalAs(UnmanagedType.BStr)] string pPath, [In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("")] string pTarget);

        /// <summary>
        /// 0xea63 is 60003. The getter and setter must use the same DispId.
        /// </summary>
        [DispId(0xea63)]
        bool ReadOnly { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0xea63)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0xea63)] [param: In] set; }
    }
#endif

    /// <summary>
    /// Dispatch-only like IEventEvents, so Submit and InitializeData are reached by DispIds 1 and
    /// 3. Member order here does not matter, but the DispIds do.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("38CC1A55-9ECB-4A6F-92E6-26620231C197"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOptionPaneEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void Submit([In, MarshalAs(UnmanagedType.Interface)] OptionPane pOptionPane);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InitializeData([In, MarshalAs(UnmanagedType.Interface)] OptionPane pOptionPane);
    }

    /// <summary>
    /// Both handler delegates must keep the single OptionPane parameter so they stay compatible
    /// with the IOptionPaneEvents methods.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IOptionPaneEvents_InitializeDataEventHandler")]
    public delegate void IOptionPaneEvents_InitializeDataEventHandler([In, MarshalAs(UnmanagedType.Interface)] OptionPane pOptionPane);

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IOptionPaneEvents_SubmitEventHandler")]
    public delegate void IOptionPaneEvents_SubmitEventHandler([In, MarshalAs(UnmanagedType.Interface)] OptionPane pOptionPane);

    [ComEventInterface(typeof(IOptionPaneEvents), typeof(IOptionPaneEvents)), TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.IOptionPaneEvents_Event")]
    // [ComImport] left off: an event interface carries no Guid of its own
    public interface IOptionPaneEvents_Event
    {
        /// <summary>
        /// Submit and InitializeData are forwarded from DispIds 1 and 3 of IOptionPaneEvents. Each
        /// subscription adds a sink, so matching unsubscribes are needed.
        /// </summary>
        event IOptionPaneEvents_SubmitEventHandler Submit;
        event IOptionPaneEvents_InitializeDataEventHandler InitializeData;
    }
}
