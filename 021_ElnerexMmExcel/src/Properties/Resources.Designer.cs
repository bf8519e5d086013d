namespace Elnerex.MmExcel.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() { }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    resourceMan = new System.Resources.ResourceManager("Elnerex.MmExcel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AutoCalc_Average
        {
            get
            {
                return ResourceManager.GetString("AutoCalc_Average", resourceCulture);
            }
        }

        internal static string AutoCalc_Count
        {
            get
            {
                return ResourceManager.GetString("AutoCalc_Count", resourceCulture);
            }
        }

        internal static string AutoCalc_Max
        {
            get
            {
                return ResourceManager.GetString("AutoCalc_Max", resourceCulture);
            }
        }

        internal static string AutoCalc_Min
        {
            get
            {
                return ResourceManager.GetString("AutoCalc_Min", resourceCulture);
            }
        }

        internal static string AutoCalc_Off
        {
            get
            {
                return ResourceManager.GetString("AutoCalc_Off", resourceCulture);
            }
        }

        internal static string AutoCalc_Sum
        {
            get
            {
                return ResourceManager.GetString("AutoCalc_Sum", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Blank
        {
            get
            {
                object obj = ResourceManager.GetObject("Blank", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string BoundaryInfo_Format
        {
            get
            {
                return ResourceManager.GetString("BoundaryInfo_Format", resourceCulture);
            }
        }

        internal static string CalloutTopic_Format
        {
            get
            {
                return ResourceManager.GetString("CalloutTopic_Format", resourceCulture);
            }
        }

        internal static string CancelButton_Title
        {
            get
            {
                return ResourceManager.GetString("CancelButton_Title", resourceCulture);
            }
        }

        internal static string CentralTopic_Format
        {
            get
            {
                return ResourceManager.GetString("CentralTopic_Format", resourceCulture);
            }
        }

        internal static string CloseButton_Title
        {
            get
            {
                return ResourceManager.GetString("CloseButton_Title", resourceCulture);
            }
        }

        internal static string Color_Default
        {
            get
            {
                return ResourceManager.GetString("Color_Default", resourceCulture);
            }
        }

        internal static string ColumnTitle_CommentAuthor
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_CommentAuthor", resourceCulture);
            }
        }

        internal static string ColumnTitle_CommentAuthor_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_CommentAuthor_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_CommentDateTime
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_CommentDateTime", resourceCulture);
            }
        }

        internal static string ColumnTitle_CommentDateTime_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_CommentDateTime_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_CommentEmail
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_CommentEmail", resourceCulture);
            }
        }

        internal static string ColumnTitle_CommentEmail_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_CommentEmail_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Comments
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Comments", resourceCulture);
            }
        }

        internal static string ColumnTitle_CommentText
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_CommentText", resourceCulture);
            }
        }

        internal static string ColumnTitle_CommentText_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_CommentText_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Dependency
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Dependency", resourceCulture);
            }
        }

        internal static string ColumnTitle_Dependency_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Dependency_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_DependencyDirection
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_DependencyDirection", resourceCulture);
            }
        }

        internal static string ColumnTitle_DependencyDirection_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_DependencyDirection_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_DependencyType
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_DependencyType", resourceCulture);
            }
        }

        internal static string ColumnTitle_DependencyType_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_DependencyType_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_DueDate
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_DueDate", resourceCulture);
            }
        }

        internal static string ColumnTitle_Duration
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Duration", resourceCulture);
            }
        }

        internal static string ColumnTitle_Duration_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Duration_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Effort
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Effort", resourceCulture);
            }
        }

        internal static string ColumnTitle_Effort_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Effort_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_GeneralCost
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_GeneralCost", resourceCulture);
            }
        }

        internal static string ColumnTitle_Hyperlink
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Hyperlink", resourceCulture);
            }
        }

        internal static string ColumnTitle_Hyperlink_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Hyperlink_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Hyperlinks
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Hyperlinks", resourceCulture);
            }
        }

        internal static string ColumnTitle_Icons_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Icons_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Level
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Level", resourceCulture);
            }
        }

        internal static string ColumnTitle_Level_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Level_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Milestone
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Milestone", resourceCulture);
            }
        }

        internal static string ColumnTitle_Note
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Note", resourceCulture);
            }
        }

        internal static string ColumnTitle_Notes
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Notes", resourceCulture);
            }
        }

        internal static string ColumnTitle_Priority
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Priority", resourceCulture);
            }
        }

        internal static string ColumnTitle_Progress
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Progress", resourceCulture);
            }
        }

        internal static string ColumnTitle_Property
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Property", resourceCulture);
            }
        }

        internal static string ColumnTitle_Property_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Property_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Property_ShortFormat
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Property_ShortFormat", resourceCulture);
            }
        }

        internal static string ColumnTitle_Relationship
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Relationship", resourceCulture);
            }
        }

        internal static string ColumnTitle_Relationship_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Relationship_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_RelationshipLabel
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_RelationshipLabel", resourceCulture);
            }
        }

        internal static string ColumnTitle_RelationshipLabel_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_RelationshipLabel_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Relationships
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Relationships", resourceCulture);
            }
        }

        internal static string ColumnTitle_RelationshipType
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_RelationshipType", resourceCulture);
            }
        }

        internal static string ColumnTitle_RelationshipType_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_RelationshipType_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_Resource
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Resource", resourceCulture);
            }
        }

        internal static string ColumnTitle_Resource_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Resource_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_ResourceCost
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_ResourceCost", resourceCulture);
            }
        }

        internal static string ColumnTitle_ResourceCost_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_ResourceCost_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_ResourceLoad
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_ResourceLoad", resourceCulture);
            }
        }

        internal static string ColumnTitle_ResourceLoad_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_ResourceLoad_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_ResourcesCost
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_ResourcesCost", resourceCulture);
            }
        }

        internal static string ColumnTitle_StartDate
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_StartDate", resourceCulture);
            }
        }

        internal static string ColumnTitle_Tags_Format
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_Tags_Format", resourceCulture);
            }
        }

        internal static string ColumnTitle_TotalCost
        {
            get
            {
                return ResourceManager.GetString("ColumnTitle_TotalCost", resourceCulture);
            }
        }

        internal static string CSVBackstageExportCaption
        {
            get
            {
                return ResourceManager.GetString("CSVBackstageExportCaption", resourceCulture);
            }
        }

        internal static string CSVExportFilterCaption
        {
            get
            {
                return ResourceManager.GetString("CSVExportFilterCaption", resourceCulture);
            }
        }

        internal static string CSVExportTooltip
        {
            get
            {
                return ResourceManager.GetString("CSVExportTooltip", resourceCulture);
            }
        }

        internal static string CSVSendToCaption
        {
            get
            {
                return ResourceManager.GetString("CSVSendToCaption", resourceCulture);
            }
        }

        internal static string CSVShareCaption
        {
            get
            {
                return ResourceManager.GetString("CSVShareCaption", resourceCulture);
            }
        }

        internal static string DependencyDirection_Predecessor
        {
            get
            {
                return ResourceManager.GetString("DependencyDirection_Predecessor", resourceCulture);
            }
        }

        internal static string DependencyDirection_Successor
        {
            get
            {
                return ResourceManager.GetString("DependencyDirection_Successor", resourceCulture);
            }
        }

        internal static string Download_Title
        {
            get
            {
                return ResourceManager.GetString("Download_Title", resourceCulture);
            }
        }

        internal static string Error_CustomRangeWithoutData
        {
            get
            {
                return ResourceManager.GetString("Error_CustomRangeWithoutData", resourceCulture);
            }
        }

        internal static string Error_Download
        {
            get
            {
                return ResourceManager.GetString("Error_Download", resourceCulture);
            }
        }

        internal static string Error_EmptyCellInCustomRange
        {
            get
            {
                return ResourceManager.GetString("Error_EmptyCellInCustomRange", resourceCulture);
            }
        }

        internal static string Error_InvalidColumnInCustomRange
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidColumnInCustomRange", resourceCulture);
            }
        }

        internal static string Error_InvalidColumnName
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidColumnName", resourceCulture);
            }
        }

        internal static string Error_InvalidCustomRange
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidCustomRange", resourceCulture);
            }
        }

        internal static string Error_InvalidRowInCustomRange
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidRowInCustomRange", resourceCulture);
            }
        }

        internal static string Error_InvalidRowName
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidRowName", resourceCulture);
            }
        }

        internal static string Error_InvalidSeparationInCustomRange
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidSeparationInCustomRange", resourceCulture);
            }
        }

        internal static string Error_InvalidSymbolsInCustomRange
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidSymbolsInCustomRange", resourceCulture);
            }
        }

        internal static string Error_Title
        {
            get
            {
                return ResourceManager.GetString("Error_Title", resourceCulture);
            }
        }

        internal static string Error_UnnormalizedCustomRange
        {
            get
            {
                return ResourceManager.GetString("Error_UnnormalizedCustomRange", resourceCulture);
            }
        }

        internal static string Error_Upload
        {
            get
            {
                return ResourceManager.GetString("Error_Upload", resourceCulture);
            }
        }

        internal static string ExcelBackstageExportCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelBackstageExportCaption", resourceCulture);
            }
        }

        internal static string ExcelBackstageImportCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelBackstageImportCaption", resourceCulture);
            }
        }

        internal static string ExcelDisplayName
        {
            get
            {
                return ResourceManager.GetString("ExcelDisplayName", resourceCulture);
            }
        }

        internal static string ExcelExportDisplayName
        {
            get
            {
                return ResourceManager.GetString("ExcelExportDisplayName", resourceCulture);
            }
        }

        internal static string ExcelExportFilterCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelExportFilterCaption", resourceCulture);
            }
        }

        internal static string ExcelExportTooltip
        {
            get
            {
                return ResourceManager.GetString("ExcelExportTooltip", resourceCulture);
            }
        }

        internal static string ExcelFilesFilter_Description
        {
            get
            {
                return ResourceManager.GetString("ExcelFilesFilter_Description", resourceCulture);
            }
        }

        internal static string ExcelImportDisplayName
        {
            get
            {
                return ResourceManager.GetString("ExcelImportDisplayName", resourceCulture);
            }
        }

        internal static string ExcelImportRibbonButtonAccelerator
        {
            get
            {
                return ResourceManager.GetString("ExcelImportRibbonButtonAccelerator", resourceCulture);
            }
        }

        internal static string ExcelImportRibbonButtonCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelImportRibbonButtonCaption", resourceCulture);
            }
        }

        internal static string ExcelImportShortTooltip
        {
            get
            {
                return ResourceManager.GetString("ExcelImportShortTooltip", resourceCulture);
            }
        }

        internal static string ExcelImportTaskPaneCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelImportTaskPaneCaption", resourceCulture);
            }
        }

        internal static string ExcelImportTaskPaneShotCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelImportTaskPaneShotCaption", resourceCulture);
            }
        }

        internal static string ExcelImportTooltip
        {
            get
            {
                return ResourceManager.GetString("ExcelImportTooltip", resourceCulture);
            }
        }

        internal static string ExcelImportTransactionCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelImportTransactionCaption", resourceCulture);
            }
        }

        internal static string ExcelSendToCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelSendToCaption", resourceCulture);
            }
        }

        internal static string ExcelShareCaption
        {
            get
            {
                return ResourceManager.GetString("ExcelShareCaption", resourceCulture);
            }
        }

        internal static string ExportStatus_Canceled
        {
            get
            {
                return ResourceManager.GetString("ExportStatus_Canceled", resourceCulture);
            }
        }

        internal static string ExportStatus_Completed
        {
            get
            {
                return ResourceManager.GetString("ExportStatus_Completed", resourceCulture);
            }
        }

        internal static string ExportStatus_Faulted
        {
            get
            {
                return ResourceManager.GetString("ExportStatus_Faulted", resourceCulture);
            }
        }

        internal static string ExportStatus_InProgress
        {
            get
            {
                return ResourceManager.GetString("ExportStatus_InProgress", resourceCulture);
            }
        }

        internal static string ExportStatus_InProgress_Format
        {
            get
            {
                return ResourceManager.GetString("ExportStatus_InProgress_Format", resourceCulture);
            }
        }

        internal static string ExportStatus_InProgress_Init
        {
            get
            {
                return ResourceManager.GetString("ExportStatus_InProgress_Init", resourceCulture);
            }
        }

        internal static string ExportTitle
        {
            get
            {
                return ResourceManager.GetString("ExportTitle", resourceCulture);
            }
        }

        internal static string ExportWizard_CancelConfirmation_Format
        {
            get
            {
                return ResourceManager.GetString("ExportWizard_CancelConfirmation_Format", resourceCulture);
            }
        }

        internal static string ExportWizard_CSVExportTitle
        {
            get
            {
                return ResourceManager.GetString("ExportWizard_CSVExportTitle", resourceCulture);
            }
        }

        internal static string ExportWizard_ExcelExportTitle
        {
            get
            {
                return ResourceManager.GetString("ExportWizard_ExcelExportTitle", resourceCulture);
            }
        }

        internal static string ExportWizard_ExportButton
        {
            get
            {
                return ResourceManager.GetString("ExportWizard_ExportButton", resourceCulture);
            }
        }

        internal static string FloatingTopic_Format
        {
            get
            {
                return ResourceManager.GetString("FloatingTopic_Format", resourceCulture);
            }
        }

        internal static string Header_HorizontalOrientation_ColumnFormat
        {
            get
            {
                return ResourceManager.GetString("Header_HorizontalOrientation_ColumnFormat", resourceCulture);
            }
        }

        internal static string Header_HorizontalOrientation_Format
        {
            get
            {
                return ResourceManager.GetString("Header_HorizontalOrientation_Format", resourceCulture);
            }
        }

        internal static string Header_HorizontalOrientation_Title
        {
            get
            {
                return ResourceManager.GetString("Header_HorizontalOrientation_Title", resourceCulture);
            }
        }

        internal static string Header_VerticalOrientation_ColumnFormat
        {
            get
            {
                return ResourceManager.GetString("Header_VerticalOrientation_ColumnFormat", resourceCulture);
            }
        }

        internal static string Header_VerticalOrientation_Format
        {
            get
            {
                return ResourceManager.GetString("Header_VerticalOrientation_Format", resourceCulture);
            }
        }

        internal static string Header_VerticalOrientation_Title
        {
            get
            {
                return ResourceManager.GetString("Header_VerticalOrientation_Title", resourceCulture);
            }
        }

        internal static string HeaderEmptyTitle
        {
            get
            {
                return ResourceManager.GetString("HeaderEmptyTitle", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap HeaderSample
        {
            get
            {
                object obj = ResourceManager.GetObject("HeaderSample", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string HeaderTitlesSeparator
        {
            get
            {
                return ResourceManager.GetString("HeaderTitlesSeparator", resourceCulture);
            }
        }

        internal static string HyperlinkControl_HorizontalSourceCue
        {
            get
            {
                return ResourceManager.GetString("HyperlinkControl_HorizontalSourceCue", resourceCulture);
            }
        }

        internal static string HyperlinkControl_VerticalSourceCue
        {
            get
            {
                return ResourceManager.GetString("HyperlinkControl_VerticalSourceCue", resourceCulture);
            }
        }

        internal static string ImportBusinessTopic_Disconnect_Title
        {
            get
            {
                return ResourceManager.GetString("ImportBusinessTopic_Disconnect_Title", resourceCulture);
            }
        }

        internal static string ImportBusinessTopic_NamedTooltip
        {
            get
            {
                return ResourceManager.GetString("ImportBusinessTopic_NamedTooltip", resourceCulture);
            }
        }

        internal static string ImportBusinessTopic_Refresh_Title
        {
            get
            {
                return ResourceManager.GetString("ImportBusinessTopic_Refresh_Title", resourceCulture);
            }
        }

        internal static string ImportBusinessTopic_ShowConfiguration_Title
        {
            get
            {
                return ResourceManager.GetString("ImportBusinessTopic_ShowConfiguration_Title", resourceCulture);
            }
        }

        internal static string ImportBusinessTopic_Tooltip
        {
            get
            {
                return ResourceManager.GetString("ImportBusinessTopic_Tooltip", resourceCulture);
            }
        }

        internal static string ImportBusinessTopicErrorState_NamedTooltip
        {
            get
            {
                return ResourceManager.GetString("ImportBusinessTopicErrorState_NamedTooltip", resourceCulture);
            }
        }

        internal static string ImportBusinessTopicErrorState_Tooltip
        {
            get
            {
                return ResourceManager.GetString("ImportBusinessTopicErrorState_Tooltip", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ImportDataExample
        {
            get
            {
                object obj = ResourceManager.GetObject("ImportDataExample", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ImportLevelColumn_Format
        {
            get
            {
                return ResourceManager.GetString("ImportLevelColumn_Format", resourceCulture);
            }
        }

        internal static string ImportOptions_Title
        {
            get
            {
                return ResourceManager.GetString("ImportOptions_Title", resourceCulture);
            }
        }

        internal static string ImportProgress_Title
        {
            get
            {
                return ResourceManager.GetString("ImportProgress_Title", resourceCulture);
            }
        }

        internal static string ImportTitle
        {
            get
            {
                return ResourceManager.GetString("ImportTitle", resourceCulture);
            }
        }

        internal static string ImportWizard_BackButtonAccName
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_BackButtonAccName", resourceCulture);
            }
        }

        internal static string ImportWizard_CantCreateNewDocument
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_CantCreateNewDocument", resourceCulture);
            }
        }

        internal static string ImportWizard_CantReadExcelDocument_Format
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_CantReadExcelDocument_Format", resourceCulture);
            }
        }

        internal static string ImportWizard_CantReadPreset_Format
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_CantReadPreset_Format", resourceCulture);
            }
        }

        internal static string ImportWizard_CantUseFlowchart
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_CantUseFlowchart", resourceCulture);
            }
        }

        internal static string ImportWizard_CantWritePreset_Format
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_CantWritePreset_Format", resourceCulture);
            }
        }

        internal static string ImportWizard_DocumentIsInvalid
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_DocumentIsInvalid", resourceCulture);
            }
        }

        internal static string ImportWizard_EmptySelection
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_EmptySelection", resourceCulture);
            }
        }

        internal static string ImportWizard_FileNotExist_Format
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_FileNotExist_Format", resourceCulture);
            }
        }

        internal static string ImportWizard_ImportButton
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_ImportButton", resourceCulture);
            }
        }

        internal static string ImportWizard_ImportFailed
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_ImportFailed", resourceCulture);
            }
        }

        internal static string ImportWizard_LockedTopic
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_LockedTopic", resourceCulture);
            }
        }

        internal static string ImportWizard_NoSourceFile
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_NoSourceFile", resourceCulture);
            }
        }

        internal static string ImportWizard_OptionsButtonAccName
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_OptionsButtonAccName", resourceCulture);
            }
        }

        internal static string ImportWizard_OtherBusinessTypeTopic
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_OtherBusinessTypeTopic", resourceCulture);
            }
        }

        internal static string ImportWizard_PresetSaveButtonAccName
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_PresetSaveButtonAccName", resourceCulture);
            }
        }

        internal static string ImportWizard_RootTopicWithEmptySettings
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_RootTopicWithEmptySettings", resourceCulture);
            }
        }

        internal static string ImportWizard_ThereAreNoDocuments
        {
            get
            {
                return ResourceManager.GetString("ImportWizard_ThereAreNoDocuments", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap InfoButton_16
        {
            get
            {
                object obj = ResourceManager.GetObject("InfoButton_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LayoutMapScheme
        {
            get
            {
                object obj = ResourceManager.GetObject("LayoutMapScheme", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LayoutOutlined
        {
            get
            {
                object obj = ResourceManager.GetObject("LayoutOutlined", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LayoutPivout
        {
            get
            {
                object obj = ResourceManager.GetObject("LayoutPivout", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LevelCommands_16
        {
            get
            {
                object obj = ResourceManager.GetObject("LevelCommands_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LevelCommands_32
        {
            get
            {
                object obj = ResourceManager.GetObject("LevelCommands_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string LevelControl_HorizontalSourceCue
        {
            get
            {
                return ResourceManager.GetString("LevelControl_HorizontalSourceCue", resourceCulture);
            }
        }

        internal static string LevelControl_VerticalSourceCue
        {
            get
            {
                return ResourceManager.GetString("LevelControl_VerticalSourceCue", resourceCulture);
            }
        }

        internal static string MainTopic_Format
        {
            get
            {
                return ResourceManager.GetString("MainTopic_Format", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap MapElementsTab_16
        {
            get
            {
                object obj = ResourceManager.GetObject("MapElementsTab_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MapElementsTab_32
        {
            get
            {
                object obj = ResourceManager.GetObject("MapElementsTab_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MapElementsTab_64
        {
            get
            {
                object obj = ResourceManager.GetObject("MapElementsTab_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Milestone_Yes
        {
            get
            {
                return ResourceManager.GetString("Milestone_Yes", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap NavigationButtons_16
        {
            get
            {
                object obj = ResourceManager.GetObject("NavigationButtons_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap NavigationButtons_20
        {
            get
            {
                object obj = ResourceManager.GetObject("NavigationButtons_20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap NavigationButtons_40
        {
            get
            {
                object obj = ResourceManager.GetObject("NavigationButtons_40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string NMore
        {
            get
            {
                return ResourceManager.GetString("NMore", resourceCulture);
            }
        }

        internal static string NoteControl_HorizontalSourceCue
        {
            get
            {
                return ResourceManager.GetString("NoteControl_HorizontalSourceCue", resourceCulture);
            }
        }

        internal static string NoteControl_VerticalSourceCue
        {
            get
            {
                return ResourceManager.GetString("NoteControl_VerticalSourceCue", resourceCulture);
            }
        }

        internal static string NoteSheet_Format
        {
            get
            {
                return ResourceManager.GetString("NoteSheet_Format", resourceCulture);
            }
        }

        internal static string OtherTopic_Format
        {
            get
            {
                return ResourceManager.GetString("OtherTopic_Format", resourceCulture);
            }
        }

        internal static string PageContentOrder_Title
        {
            get
            {
                return ResourceManager.GetString("PageContentOrder_Title", resourceCulture);
            }
        }

        internal static string PageContentSectionTitle
        {
            get
            {
                return ResourceManager.GetString("PageContentSectionTitle", resourceCulture);
            }
        }

        internal static string PageExportType_EmptyPath
        {
            get
            {
                return ResourceManager.GetString("PageExportType_EmptyPath", resourceCulture);
            }
        }

        internal static string PageExportType_InvalidPath
        {
            get
            {
                return ResourceManager.GetString("PageExportType_InvalidPath", resourceCulture);
            }
        }

        internal static string PageExportType_Title
        {
            get
            {
                return ResourceManager.GetString("PageExportType_Title", resourceCulture);
            }
        }

        internal static string PageFormatting_Title
        {
            get
            {
                return ResourceManager.GetString("PageFormatting_Title", resourceCulture);
            }
        }

        internal static string PageHeader_Title
        {
            get
            {
                return ResourceManager.GetString("PageHeader_Title", resourceCulture);
            }
        }

        internal static string PageIcons_Title
        {
            get
            {
                return ResourceManager.GetString("PageIcons_Title", resourceCulture);
            }
        }

        internal static string PageLayout_Title
        {
            get
            {
                return ResourceManager.GetString("PageLayout_Title", resourceCulture);
            }
        }

        internal static string PageMapElements_Title
        {
            get
            {
                return ResourceManager.GetString("PageMapElements_Title", resourceCulture);
            }
        }

        internal static string PageProgress_Title
        {
            get
            {
                return ResourceManager.GetString("PageProgress_Title", resourceCulture);
            }
        }

        internal static string PageProperties_Title
        {
            get
            {
                return ResourceManager.GetString("PageProperties_Title", resourceCulture);
            }
        }

        internal static string PageStyleSectionTitle
        {
            get
            {
                return ResourceManager.GetString("PageStyleSectionTitle", resourceCulture);
            }
        }

        internal static string PageTags_Title
        {
            get
            {
                return ResourceManager.GetString("PageTags_Title", resourceCulture);
            }
        }

        internal static string PageTaskInfo_Title
        {
            get
            {
                return ResourceManager.GetString("PageTaskInfo_Title", resourceCulture);
            }
        }

        internal static string PresetFilesFilter_Description
        {
            get
            {
                return ResourceManager.GetString("PresetFilesFilter_Description", resourceCulture);
            }
        }

        internal static string PresetInitalFileName
        {
            get
            {
                return ResourceManager.GetString("PresetInitalFileName", resourceCulture);
            }
        }

        internal static string Priority1
        {
            get
            {
                return ResourceManager.GetString("Priority1", resourceCulture);
            }
        }

        internal static string Priority2
        {
            get
            {
                return ResourceManager.GetString("Priority2", resourceCulture);
            }
        }

        internal static string Priority3
        {
            get
            {
                return ResourceManager.GetString("Priority3", resourceCulture);
            }
        }

        internal static string Priority4
        {
            get
            {
                return ResourceManager.GetString("Priority4", resourceCulture);
            }
        }

        internal static string Priority5
        {
            get
            {
                return ResourceManager.GetString("Priority5", resourceCulture);
            }
        }

        internal static string Priority6
        {
            get
            {
                return ResourceManager.GetString("Priority6", resourceCulture);
            }
        }

        internal static string Priority7
        {
            get
            {
                return ResourceManager.GetString("Priority7", resourceCulture);
            }
        }

        internal static string Priority8
        {
            get
            {
                return ResourceManager.GetString("Priority8", resourceCulture);
            }
        }

        internal static string Priority9
        {
            get
            {
                return ResourceManager.GetString("Priority9", resourceCulture);
            }
        }

        internal static string PriorityNone
        {
            get
            {
                return ResourceManager.GetString("PriorityNone", resourceCulture);
            }
        }

        internal static string Progress_Format
        {
            get
            {
                return ResourceManager.GetString("Progress_Format", resourceCulture);
            }
        }

        internal static string PropertyControl_HorizontalSourceCue
        {
            get
            {
                return ResourceManager.GetString("PropertyControl_HorizontalSourceCue", resourceCulture);
            }
        }

        internal static string PropertyControl_VerticalSourceCue
        {
            get
            {
                return ResourceManager.GetString("PropertyControl_VerticalSourceCue", resourceCulture);
            }
        }

        internal static string PropertyFormat_Boolean
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Boolean", resourceCulture);
            }
        }

        internal static string PropertyFormat_Color
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Color", resourceCulture);
            }
        }

        internal static string PropertyFormat_Currency
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Currency", resourceCulture);
            }
        }

        internal static string PropertyFormat_Date
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Date", resourceCulture);
            }
        }

        internal static string PropertyFormat_DateAndTime
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_DateAndTime", resourceCulture);
            }
        }

        internal static string PropertyFormat_FileOrFolderLink
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_FileOrFolderLink", resourceCulture);
            }
        }

        internal static string PropertyFormat_Integer
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Integer", resourceCulture);
            }
        }

        internal static string PropertyFormat_List
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_List", resourceCulture);
            }
        }

        internal static string PropertyFormat_MaskedField
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_MaskedField", resourceCulture);
            }
        }

        internal static string PropertyFormat_MultiLineText
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_MultiLineText", resourceCulture);
            }
        }

        internal static string PropertyFormat_Percentage
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Percentage", resourceCulture);
            }
        }

        internal static string PropertyFormat_Real
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Real", resourceCulture);
            }
        }

        internal static string PropertyFormat_Text
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Text", resourceCulture);
            }
        }

        internal static string PropertyFormat_Time
        {
            get
            {
                return ResourceManager.GetString("PropertyFormat_Time", resourceCulture);
            }
        }

        internal static string PropertyName_Format
        {
            get
            {
                return ResourceManager.GetString("PropertyName_Format", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap PropertyTab_16
        {
            get
            {
                object obj = ResourceManager.GetObject("PropertyTab_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PropertyTab_32
        {
            get
            {
                object obj = ResourceManager.GetObject("PropertyTab_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PropertyTab_64
        {
            get
            {
                object obj = ResourceManager.GetObject("PropertyTab_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string RefreshConfirmation
        {
            get
            {
                return ResourceManager.GetString("RefreshConfirmation", resourceCulture);
            }
        }

        internal static string ReImportProgress_Title
        {
            get
            {
                return ResourceManager.GetString("ReImportProgress_Title", resourceCulture);
            }
        }

        internal static string RelationshipType_Bidirectional
        {
            get
            {
                return ResourceManager.GetString("RelationshipType_Bidirectional", resourceCulture);
            }
        }

        internal static string RelationshipType_Input
        {
            get
            {
                return ResourceManager.GetString("RelationshipType_Input", resourceCulture);
            }
        }

        internal static string RelationshipType_Output
        {
            get
            {
                return ResourceManager.GetString("RelationshipType_Output", resourceCulture);
            }
        }

        internal static string SavePresetFile_Title
        {
            get
            {
                return ResourceManager.GetString("SavePresetFile_Title", resourceCulture);
            }
        }

        internal static string SelectPresetFile_Title
        {
            get
            {
                return ResourceManager.GetString("SelectPresetFile_Title", resourceCulture);
            }
        }

        internal static string StopButton_Title
        {
            get
            {
                return ResourceManager.GetString("StopButton_Title", resourceCulture);
            }
        }

        internal static string Subtopic_Format
        {
            get
            {
                return ResourceManager.GetString("Subtopic_Format", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap TagTab_16
        {
            get
            {
                object obj = ResourceManager.GetObject("TagTab_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TagTab_32
        {
            get
            {
                object obj = ResourceManager.GetObject("TagTab_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TagTab_64
        {
            get
            {
                object obj = ResourceManager.GetObject("TagTab_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string TaskDependency_FinishToFinish
        {
            get
            {
                return ResourceManager.GetString("TaskDependency_FinishToFinish", resourceCulture);
            }
        }

        internal static string TaskDependency_FinishToStart
        {
            get
            {
                return ResourceManager.GetString("TaskDependency_FinishToStart", resourceCulture);
            }
        }

        internal static string TaskDependency_None
        {
            get
            {
                return ResourceManager.GetString("TaskDependency_None", resourceCulture);
            }
        }

        internal static string TaskDependency_StartToFinish
        {
            get
            {
                return ResourceManager.GetString("TaskDependency_StartToFinish", resourceCulture);
            }
        }

        internal static string TaskDependency_StartToStart
        {
            get
            {
                return ResourceManager.GetString("TaskDependency_StartToStart", resourceCulture);
            }
        }

        internal static string TaskDueDateControl_HorizontalSourceCue
        {
            get
            {
                return ResourceManager.GetString("TaskDueDateControl_HorizontalSourceCue", resourceCulture);
            }
        }

        internal static string TaskDueDateControl_VerticalSourceCue
        {
            get
            {
                return ResourceManager.GetString("TaskDueDateControl_VerticalSourceCue", resourceCulture);
            }
        }

        internal static string TaskDurationUnit_Auto
        {
            get
            {
                return ResourceManager.GetString("TaskDurationUnit_Auto", resourceCulture);
            }
        }

        internal static string TaskDurationUnit_Hours
        {
            get
            {
                return ResourceManager.GetString("TaskDurationUnit_Hours", resourceCulture);
            }
        }

        internal static string TaskDurationUnit_Minutes
        {
            get
            {
                return ResourceManager.GetString("TaskDurationUnit_Minutes", resourceCulture);
            }
        }

        internal static string TaskDurationUnit_Months
        {
            get
            {
                return ResourceManager.GetString("TaskDurationUnit_Months", resourceCulture);
            }
        }

        internal static string TaskDurationUnit_Weeks
        {
            get
            {
                return ResourceManager.GetString("TaskDurationUnit_Weeks", resourceCulture);
            }
        }

        internal static string TaskDurationUnit_Workdays
        {
            get
            {
                return ResourceManager.GetString("TaskDurationUnit_Workdays", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap TaskInfoTab_16
        {
            get
            {
                object obj = ResourceManager.GetObject("TaskInfoTab_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TaskInfoTab_32
        {
            get
            {
                object obj = ResourceManager.GetObject("TaskInfoTab_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TaskInfoTab_64
        {
            get
            {
                object obj = ResourceManager.GetObject("TaskInfoTab_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string TaskResourceName_Format
        {
            get
            {
                return ResourceManager.GetString("TaskResourceName_Format", resourceCulture);
            }
        }

        internal static string TaskStartDateControl_HorizontalSourceCue
        {
            get
            {
                return ResourceManager.GetString("TaskStartDateControl_HorizontalSourceCue", resourceCulture);
            }
        }

        internal static string TaskStartDateControl_VerticalSourceCue
        {
            get
            {
                return ResourceManager.GetString("TaskStartDateControl_VerticalSourceCue", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap TextAlignments_16
        {
            get
            {
                object obj = ResourceManager.GetObject("TextAlignments_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TextAlignments_32
        {
            get
            {
                object obj = ResourceManager.GetObject("TextAlignments_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TextAlignments_64
        {
            get
            {
                object obj = ResourceManager.GetObject("TextAlignments_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Upload_Title
        {
            get
            {
                return ResourceManager.GetString("Upload_Title", resourceCulture);
            }
        }
    }
}
