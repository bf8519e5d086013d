using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Elnerex.MindManager.Interop
{
    /// <summary> A map document open in the application. </summary>
    [Guid("4E860C54-F02D-4550-B416-C37D553EE5E6")]
    [ComImport()]
    public partial interface IDocument : IBaseObject
    {
        /// <summary>
        /// These "new" redeclarations of base members take their own vtable slots in this
        /// interface. Removing them would shift every later slot.
        /// </summary>
        [DispId(21)]
        new bool IsValid { [DispId(21)] get; }

        /// <summary>
        /// This repeats the base Guid with the same DispId so that late-bound and early-bound calls
        /// reach the same host member.
        /// </summary>
        [DispId(1002)]
        new string Guid { [DispId(1002)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// The getter and setter share DispId 30, as a COM property get/put pair does.
        /// </summary>
        [DispId(30)]
        string Name
        {
            [DispId(30)] [return: MarshalAs(UnmanagedType.BStr)] get;
            [DispId(30)] [param: In, MarshalAs(UnmanagedType.BStr)] set;
        }

        /// <summary>
        /// The interop marshaller wraps the returned interface pointer, so each read may return a
        /// new wrapper rather than the same object.
        /// </summary>
        [DispId(31)]
        Topic CentralTopic { [DispId(31)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(33)]
        string FullName { [DispId(33)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(34)]
        string Path { [DispId(34)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(36)]
        Selection Selection { [DispId(36)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(37)]
        DocumentWindow Window { [DispId(37)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(39)]
        GraphicExport GraphicExport { [DispId(39)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(40)]
        DocumentProperties Properties { [DispId(40)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary> Returns the floating topics of the document. </summary>
        [DispId(43)]
        Topics FloatingTopics { [DispId(43)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [SpecialName, DispId(43)] [return: MarshalAs(UnmanagedType.Interface)]
        Topics get_FloatingTopics([In] bool includeFiltered = false);

        [DispId(44)]
        MapMarkerGroups MapMarkerGroups { [DispId(44)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// MmDocumentType is a different enum from MmDocumentObjectType on IDocumentObject.Type,
        /// although both members are named Type.
        /// </summary>
        [DispId(45)]
        MmDocumentType Type { [DispId(45)] get; }

        /// <summary> Makes this document the active one. </summary>
        [DispId(103)]
        void Activate();

        /// <summary> Starts a new undoable transaction with the given caption. </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(106)]
        Transaction NewTransaction([In, MarshalAs(UnmanagedType.BStr)] string pUndoCaption);

        /// <summary>
        /// DispIds 52002 and 52003 sit between the indexer at 43 and GetAttributes at 52101. Member
        /// position, not DispId, fixes the vtable slot.
        /// </summary>
        [DispId(52002)]
        Topics AllFloatingTopics { [DispId(52002)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(52003)]
        Topics UnfilteredFloatingTopics { [DispId(52003)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary> Returns the custom attributes stored under the given namespace URI. </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(52101)]
        CustomAttributes GetAttributes([In, MarshalAs(UnmanagedType.BStr)] string pNamespaceUri);

        /// <summary> Tests whether attributes exist under the given namespace URI. </summary>
        [DispId(52102)]
        bool ContainsAttributesNamespace([In, MarshalAs(UnmanagedType.BStr)] string pNamespaceUri);

        [DispId(61001)]
        bool IsEditable { [DispId(61001)] get; }

        /// <summary>
        /// The getter and setter share DispId 70001; the setter takes its value marshalled as In.
        /// </summary>
        [DispId(70001)]
        bool IsBrowsable
        {
            [DispId(70001)] get;
            [DispId(70001)] [param: In] set;
        }

        /// <summary>
        /// This setter passes a Topic interface pointer to the host.
        /// </summary>
        [DispId(70002)]
        Topic VisibleCentralTopic
        {
            [DispId(70002)] [return: MarshalAs(UnmanagedType.Interface)] get;
            [DispId(70002)] [param: In, MarshalAs(UnmanagedType.Interface)] set;
        }

        [DispId(91001)]
        Calendar Calendar { [DispId(91001)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        // Merged from 018's and 023's copies.
        [DispId(60002)]
        ExternalDocument ExternalDocument { [DispId(60002)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(104)] [return: MarshalAs(UnmanagedType.Interface)]
        Range Range([In] MmRange Range, [In, Optional, DefaultParameterValue(false)] bool includeFiltered);
        [DispId(112003)]
        string MjServiceID { [DispId(112003)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(190002)]
        bool IsEditableFor([In] MmContributorPermissions contributorPermissions);
        [DispId(191003)]
        BackgroundObjects UnfilteredBackgroundObjects { [DispId(191003)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(220001)]
        bool IsCoEditing { [DispId(220001)] get; }
        [DispId(222001)]
        string InstanceId { [DispId(222001)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(222002)]
        bool IsRecovering { [DispId(222002)] get; }

        [DispId(160001)]
        bool IsFlowchart { [DispId(160001)] get; }

        /// <summary> Finds the document object with the given guid. </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(190001)]
        IDocumentObject FindByGuid([In, MarshalAs(UnmanagedType.BStr)] string pGuid);

        /// <summary> Saves the icon of a task priority to a file. </summary>
        [DispId(200001)]
        void SavePriorityIcon([In] MmTaskPriority Priority, [In, MarshalAs(UnmanagedType.BStr)] string pPath,
                              [In] MmGraphicType graphicType, [In] bool ReadOnly = false);

        /// <summary> Saves the icon of a task completion percentage to a file. </summary>
        [DispId(200002)]
        void SavePercentageIcon([In] int Percentage, [In, MarshalAs(UnmanagedType.BStr)] string pPath,
                                [In] MmGraphicType graphicType, [In] bool ReadOnly = false);

        /// <summary>
        /// The large DispIds reflect the host's numbering. They must stay exactly as declared
        /// because dispatch callers look members up by these values.
        /// </summary>
        [DispId(210002)]
        bool IsRemoteDocument { [DispId(210002)] get; }

        /// <summary> Returns all topics of the given business type. </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(222101)]
        Topics GetAllBusinessTopics([In, MarshalAs(UnmanagedType.BStr)] string pBusinessTypeUri);
    }
}
