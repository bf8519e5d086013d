/*
 * Declares MindManager COM types for use from managed code: the ITopic interface, a transaction
 * event handler delegate and two enums. TypeIdentifier on each type lets the runtime treat it as
 * equivalent to other declarations with the same identifier, so no shared interop assembly is
 * needed. ITopic members are runtime-implemented call stubs, each tagged with the DispId of the
 * COM member it reaches. Strings cross the boundary as BSTRs and objects cross it as interface
 * pointers.
 */
namespace Elnerex.MindManager.Interop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.CSharp.RuntimeBinder;

    [Guid("2B9C5AF5-3DA0-4600-BC9F-E697394A4FA6"), TypeIdentifier]
    [ComImport]
    public partial interface ITopic : IDocumentObject
    {
        [DispId(0x15)]
        bool IsValid { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)] get; }
        /// <summary>
        /// Arrives as a BSTR converted to a managed string, not as a System.Guid value.
        /// </summary>
        [DispId(0x3ea)]
        string Guid { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ea)][return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Indexed property Attributes, called as get_Attributes(uri) (C# declares no named indexed
        /// property), keyed by a namespace URI string that is marshaled as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ec), SpecialName()][return: MarshalAs(UnmanagedType.Interface)]
        CustomAttributes get_Attributes([In, MarshalAs(UnmanagedType.BStr)] string pNamespaceUri);
        /// <summary>
        /// Keyed by the same namespace URI string as get_Attributes; SpecialName marks it as an
        /// indexed-property accessor, so C# calls it by its get_ name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ed), SpecialName()]
        bool get_HasAttributesNamespace([In, MarshalAs(UnmanagedType.BStr)] string pNamespaceUri);
        [DispId(0x7d2)]
        Document Document { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7d2)][return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Getter and setter share DispId 0x7d4, and COM tells them apart by the invoke kind
        /// (property get or put).
        /// </summary>
        [DispId(0x7d4)]
        string Xml { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7d4)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7d4)][param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x835)]
        void Delete();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x836)]
        void SelectOnly();
        /// <summary>
        /// Shares DispId 0x27 with the SubTopics property. The default of false is filled in by the
        /// C# compiler at the call site, so get_SubTopics() and get_SubTopics(false) send the same
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27), SpecialName()]
        [return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.Topics get_SubTopics([In] bool includeFiltered = false);
        /// <summary>
        /// Merged from 018's copy. SubTopics read without arguments (filtered topics left out);
        /// with an argument it is get_SubTopics(includeFiltered).
        /// </summary>
        [DispId(0x23)]
        bool IsCentralTopic { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23)] get; }
        /// <summary>
        /// Argumentless form of DispId 0x27: no includeFiltered value is passed at all.
        /// </summary>
        [DispId(0x27)]
        Elnerex.MindManager.Interop.Topics SubTopics { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x27)][return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// DispId 50 is written in decimal and equals 0x32; the setter passes the assigned Task in
        /// as an interface pointer.
        /// </summary>
        [DispId(50)]
        Elnerex.MindManager.Interop.Task Task { [MethodImpl(MethodImplOptions.InternalCall), DispId(50)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(50)] [param: In, MarshalAs(UnmanagedType.Interface)] set; }
        [DispId(0x11171)]
        bool IsVisibleCentralTopic { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x11171)] get; }
        [DispId(0x29)]
        Elnerex.MindManager.Interop.Topic ParentTopic { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x29)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x30)]
        Elnerex.MindManager.Interop.Hyperlink Hyperlink { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x30)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x31)]
        bool HasHyperlink { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x31)] get; }
        [DispId(0x35)]
        string Text { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x35)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x35)][param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x66)][return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.Hyperlink CreateHyperlink([In, MarshalAs(UnmanagedType.BStr)] string pAddress);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6c)]
        void SetLevelOfDetail([In] int Level);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6d)][return: MarshalAs(UnmanagedType.Interface)]
        Elnerex.MindManager.Interop.Topic AddSubTopic([In, MarshalAs(UnmanagedType.BStr)] string pText);
        /// <summary>
        /// Uses DispId 0xcbb, distinct from SubTopics at 0x27, so the two are separate COM calls
        /// rather than aliases.
        /// </summary>
        [DispId(0xcbb)]
        Elnerex.MindManager.Interop.Topics AllSubTopics { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcbb)][return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Plain method at DispId 0xcc6 taking the same URI as the indexed get_Attributes at 0x3ec;
        /// the two are separate COM members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcc6)][return: MarshalAs(UnmanagedType.Interface)]
        CustomAttributes GetAttributes([In, MarshalAs(UnmanagedType.BStr)] string pNamespaceUri);
        /// <summary>
        /// DispIds from here on are large values, for example 0xea61 = 60001 and 0x186a1 = 100001,
        /// and must match the COM members exactly.
        /// </summary>
        [DispId(0xea61)]
        Elnerex.MindManager.Interop.Title Title { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xea61)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0xea6b)]
        Elnerex.MindManager.Interop.BusinessTopic BusinessTopic { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xea6b)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0xea6c)]
        Elnerex.MindManager.Interop.DataContainer DataContainer { [MethodImpl(MethodImplOptions.InternalCall), DispId(0xea6c)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x186a1)]
        Elnerex.MindManager.Interop.Hyperlinks Hyperlinks { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x186a1)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// The single argument arrives as a COM interface pointer typed as Document.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.ITransactionEvents_ExecuteEventHandler")]
    public delegate void ITransactionEvents_ExecuteEventHandler([In, MarshalAs(UnmanagedType.Interface)] Document pDocument);


    /// <summary>
    /// Valid values run from 1 to 4. The LOWER and UPPER members alias the first and last values,
    /// so a range check reads LOWER &lt;= v &amp;&amp; v &lt;= UPPER.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmDataContainerType")]
    public enum MmDataContainerType
    {
        mmDataContainerTypeNone = 1,
        mmDataContainerTypeCustom = 2,
        mmDataContainerTypeTable = 3,
        mmDataContainerTypeCustomProperties = 4,
        /// <summary>
        /// Shares value 1 with mmDataContainerTypeNone, so Enum.ToString on 1 may return either
        /// name.
        /// </summary>
        MM_DATA_CONTAINER_TYPE_LOWER_ENUM = 1,
        MM_DATA_CONTAINER_TYPE_UPPER_ENUM = 4
    }

    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmDirectory")]
    public enum MmDirectory
    {
        mmDirectoryApplication = 1,
        mmDirectorySystem = 2,
        mmDirectoryMyMaps = 3,
        mmDirectoryTemplates = 4,
        mmDirectoryImages = 5,
        mmDirectoryBackgroundImages = 6,
        mmDirectoryIcons = 7,
        mmDirectoryShapes = 8,
        mmDirectoryMapParts = 9,
        mmDirectoryStyles = 10,
        mmDirectoryMapMarkerLists = 11,
        mmDirectoryMacros = 12,
        mmDirectoryLocal = 13,
        mmDirectoryBlankTemplates = 14,
        mmDirectoryLocalTemplates = 15,
        mmDirectoryConditionalFormatting = 16,
        mmDirectoryMyTemplates = 17,
        mmDirectoryMyThemes = 18,
        mmDirectoryMySlideDeck = 19,
        /// <summary>
        /// Aliases mmDirectoryApplication (1), as UPPER aliases mmDirectoryMySlideDeck (19); the
        /// values 1 to 19 have no gaps.
        /// </summary>
        MM_DIRECTORY_TYPE_LOWER_ENUM = 1,
        MM_DIRECTORY_TYPE_UPPER_ENUM = 19
    }
}
