namespace Elnerex.MmWordAddIn.Properties
{
    /// <summary>The add-in's strings and images (Resources.resx).</summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal static System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new System.Resources.ResourceManager("Elnerex.MmWordAddIn.Properties.Resources", typeof(Resources).Assembly));

        internal static System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        internal static string AttachmentPrefix => ResourceManager.GetString("AttachmentPrefix", resourceCulture);
        internal static string AttachmentsFolderSuffix => ResourceManager.GetString("AttachmentsFolderSuffix", resourceCulture);
        internal static System.Drawing.Bitmap BlankImage => (System.Drawing.Bitmap)ResourceManager.GetObject("BlankImage", resourceCulture);
        internal static string BoundaryInfoFormat => ResourceManager.GetString("BoundaryInfoFormat", resourceCulture);
        internal static string CalloutPrefix => ResourceManager.GetString("CalloutPrefix", resourceCulture);
        internal static string CancelButton_Title => ResourceManager.GetString("CancelButton_Title", resourceCulture);
        internal static string CloseButton_Title => ResourceManager.GetString("CloseButton_Title", resourceCulture);
        internal static string CommentsTitle => ResourceManager.GetString("CommentsTitle", resourceCulture);
        internal static string DependencyFtFPredecessor => ResourceManager.GetString("DependencyFtFPredecessor", resourceCulture);
        internal static string DependencyFtFSuccessor => ResourceManager.GetString("DependencyFtFSuccessor", resourceCulture);
        internal static string DependencyFtSPredecessor => ResourceManager.GetString("DependencyFtSPredecessor", resourceCulture);
        internal static string DependencyFtSSuccessor => ResourceManager.GetString("DependencyFtSSuccessor", resourceCulture);
        internal static string DependencyPrefix => ResourceManager.GetString("DependencyPrefix", resourceCulture);
        internal static string DependencyStFPredecessor => ResourceManager.GetString("DependencyStFPredecessor", resourceCulture);
        internal static string DependencyStFSuccessor => ResourceManager.GetString("DependencyStFSuccessor", resourceCulture);
        internal static string DependencyStSPredecessor => ResourceManager.GetString("DependencyStSPredecessor", resourceCulture);
        internal static string DependencyStSSuccessor => ResourceManager.GetString("DependencyStSSuccessor", resourceCulture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", resourceCulture);
        internal static string ExportErrorFormat => ResourceManager.GetString("ExportErrorFormat", resourceCulture);
        internal static string ExportFilterDescription => ResourceManager.GetString("ExportFilterDescription", resourceCulture);
        internal static string ExportMacroEnabledFilterDescription => ResourceManager.GetString("ExportMacroEnabledFilterDescription", resourceCulture);
        internal static string ExportStatus_Building_Preview => ResourceManager.GetString("ExportStatus_Building_Preview", resourceCulture);
        internal static string ExportStatus_Canceled => ResourceManager.GetString("ExportStatus_Canceled", resourceCulture);
        internal static string ExportStatus_Collecting_Icons => ResourceManager.GetString("ExportStatus_Collecting_Icons", resourceCulture);
        internal static string ExportStatus_Collecting_Properties => ResourceManager.GetString("ExportStatus_Collecting_Properties", resourceCulture);
        internal static string ExportStatus_Collecting_Tags => ResourceManager.GetString("ExportStatus_Collecting_Tags", resourceCulture);
        internal static string ExportStatus_Collecting_TemplateStyles => ResourceManager.GetString("ExportStatus_Collecting_TemplateStyles", resourceCulture);
        internal static string ExportStatus_Collecting_TopicInfo => ResourceManager.GetString("ExportStatus_Collecting_TopicInfo", resourceCulture);
        internal static string ExportStatus_Completed => ResourceManager.GetString("ExportStatus_Completed", resourceCulture);
        internal static string ExportStatus_Faulted => ResourceManager.GetString("ExportStatus_Faulted", resourceCulture);
        internal static string ExportStatus_InProgress => ResourceManager.GetString("ExportStatus_InProgress", resourceCulture);
        internal static string ExportStatus_InProgress_Finishing => ResourceManager.GetString("ExportStatus_InProgress_Finishing", resourceCulture);
        internal static string ExportStatus_InProgress_Format => ResourceManager.GetString("ExportStatus_InProgress_Format", resourceCulture);
        internal static string ExportTitle => ResourceManager.GetString("ExportTitle", resourceCulture);
        internal static string ExportWizard_CancelConfirmation_Format => ResourceManager.GetString("ExportWizard_CancelConfirmation_Format", resourceCulture);
        internal static string ExportWizard_FinishButton => ResourceManager.GetString("ExportWizard_FinishButton", resourceCulture);
        internal static string ExportWizard_Title => ResourceManager.GetString("ExportWizard_Title", resourceCulture);
        internal static string FileSaveError => ResourceManager.GetString("FileSaveError", resourceCulture);
        internal static string IconRepresentation_Image => ResourceManager.GetString("IconRepresentation_Image", resourceCulture);
        internal static string IconRepresentation_ImageAndText => ResourceManager.GetString("IconRepresentation_ImageAndText", resourceCulture);
        internal static string IconRepresentation_Text => ResourceManager.GetString("IconRepresentation_Text", resourceCulture);
        internal static string IconStyle_AfterTopicText => ResourceManager.GetString("IconStyle_AfterTopicText", resourceCulture);
        internal static string IconStyle_BeforeTopicText => ResourceManager.GetString("IconStyle_BeforeTopicText", resourceCulture);
        internal static string IconStyle_UnderTopicText => ResourceManager.GetString("IconStyle_UnderTopicText", resourceCulture);
        internal static string IconsGroupTitle => ResourceManager.GetString("IconsGroupTitle", resourceCulture);
        internal static string ImportFilterDescription => ResourceManager.GetString("ImportFilterDescription", resourceCulture);
        internal static string ImportTitle => ResourceManager.GetString("ImportTitle", resourceCulture);
        internal static string LevelXFormat => ResourceManager.GetString("LevelXFormat", resourceCulture);
        internal static string LevelsAll => ResourceManager.GetString("LevelsAll", resourceCulture);
        internal static string LinkPrefix => ResourceManager.GetString("LinkPrefix", resourceCulture);
        internal static System.Drawing.Bitmap ListLayout => (System.Drawing.Bitmap)ResourceManager.GetObject("ListLayout", resourceCulture);
        internal static string MapElements_Callouts => ResourceManager.GetString("MapElements_Callouts", resourceCulture);
        internal static string MapElements_Comments => ResourceManager.GetString("MapElements_Comments", resourceCulture);
        internal static string MapElements_Hyperlinks => ResourceManager.GetString("MapElements_Hyperlinks", resourceCulture);
        internal static string MapElements_Relationships => ResourceManager.GetString("MapElements_Relationships", resourceCulture);
        internal static string NoBullets => ResourceManager.GetString("NoBullets", resourceCulture);
        internal static string NoIndenting => ResourceManager.GetString("NoIndenting", resourceCulture);
        internal static string NoNumbering => ResourceManager.GetString("NoNumbering", resourceCulture);
        internal static string PageAdditionalContent_Title => ResourceManager.GetString("PageAdditionalContent_Title", resourceCulture);
        internal static string PageContentOrder_Title => ResourceManager.GetString("PageContentOrder_Title", resourceCulture);
        internal static string PageDocumentFormatting_Title => ResourceManager.GetString("PageDocumentFormatting_Title", resourceCulture);
        internal static string PageExportType_Title => ResourceManager.GetString("PageExportType_Title", resourceCulture);
        internal static string PageIconsStyle_Title => ResourceManager.GetString("PageIconsStyle_Title", resourceCulture);
        internal static string PageIcons_Title => ResourceManager.GetString("PageIcons_Title", resourceCulture);
        internal static string PageMapElements_Title => ResourceManager.GetString("PageMapElements_Title", resourceCulture);
        internal static string PageOrderSectionTitle => ResourceManager.GetString("PageOrderSectionTitle", resourceCulture);
        internal static string PageProperties_Title => ResourceManager.GetString("PageProperties_Title", resourceCulture);
        internal static string PageTags_Title => ResourceManager.GetString("PageTags_Title", resourceCulture);
        internal static string PageTaskInfo_Title => ResourceManager.GetString("PageTaskInfo_Title", resourceCulture);
        internal static string PageTemplateStyle_NotesFirstItem => ResourceManager.GetString("PageTemplateStyle_NotesFirstItem", resourceCulture);
        internal static string PageTemplateStyle_SelectTemplate => ResourceManager.GetString("PageTemplateStyle_SelectTemplate", resourceCulture);
        internal static string PageTemplateStyle_TemplateMissed_Format => ResourceManager.GetString("PageTemplateStyle_TemplateMissed_Format", resourceCulture);
        internal static string PageTemplateStyle_Title => ResourceManager.GetString("PageTemplateStyle_Title", resourceCulture);
        internal static string PageTemplateStyle_WordTemplateFile => ResourceManager.GetString("PageTemplateStyle_WordTemplateFile", resourceCulture);
        internal static string PageTopicLayout_Title => ResourceManager.GetString("PageTopicLayout_Title", resourceCulture);
        internal static string PageTopics_Title => ResourceManager.GetString("PageTopics_Title", resourceCulture);
        internal static string PageXFormat => ResourceManager.GetString("PageXFormat", resourceCulture);
        internal static System.Drawing.Bitmap ParagraphLayout => (System.Drawing.Bitmap)ResourceManager.GetObject("ParagraphLayout", resourceCulture);
        internal static System.Drawing.Bitmap PrintCollate => (System.Drawing.Bitmap)ResourceManager.GetObject("PrintCollate", resourceCulture);
        internal static System.Drawing.Bitmap PrintNoCollate => (System.Drawing.Bitmap)ResourceManager.GetObject("PrintNoCollate", resourceCulture);
        internal static string PrintOutline_DefaultFormat => ResourceManager.GetString("PrintOutline_DefaultFormat", resourceCulture);
        internal static string PrintOutline_Printing => ResourceManager.GetString("PrintOutline_Printing", resourceCulture);
        internal static string PriorityNone => ResourceManager.GetString("PriorityNone", resourceCulture);
        internal static string PriorityNumber => ResourceManager.GetString("PriorityNumber", resourceCulture);
        internal static string ProgressNumber => ResourceManager.GetString("ProgressNumber", resourceCulture);
        internal static string PropertiesGroupTitle => ResourceManager.GetString("PropertiesGroupTitle", resourceCulture);
        internal static string RelationshipPredecessorLabel => ResourceManager.GetString("RelationshipPredecessorLabel", resourceCulture);
        internal static string RelationshipPrefix => ResourceManager.GetString("RelationshipPrefix", resourceCulture);
        internal static string RelationshipSuccessorLabel => ResourceManager.GetString("RelationshipSuccessorLabel", resourceCulture);
        internal static string SendToDescription => ResourceManager.GetString("SendToDescription", resourceCulture);
        internal static string StartPageAfterTemplateContent => ResourceManager.GetString("StartPageAfterTemplateContent", resourceCulture);
        internal static string StopButton_Title => ResourceManager.GetString("StopButton_Title", resourceCulture);
        internal static System.Drawing.Bitmap TableLayout => (System.Drawing.Bitmap)ResourceManager.GetObject("TableLayout", resourceCulture);
        internal static string TagsGroupTitle => ResourceManager.GetString("TagsGroupTitle", resourceCulture);
        internal static string TaskDurationDaysFormat => ResourceManager.GetString("TaskDurationDaysFormat", resourceCulture);
        internal static string TaskDurationHoursFormat => ResourceManager.GetString("TaskDurationHoursFormat", resourceCulture);
        internal static string TaskDurationMinutesFormat => ResourceManager.GetString("TaskDurationMinutesFormat", resourceCulture);
        internal static string TaskDurationMonthFormat => ResourceManager.GetString("TaskDurationMonthFormat", resourceCulture);
        internal static string TaskDurationUnit_Hours => ResourceManager.GetString("TaskDurationUnit_Hours", resourceCulture);
        internal static string TaskDurationUnit_Minutes => ResourceManager.GetString("TaskDurationUnit_Minutes", resourceCulture);
        internal static string TaskDurationUnit_Months => ResourceManager.GetString("TaskDurationUnit_Months", resourceCulture);
        internal static string TaskDurationUnit_Weeks => ResourceManager.GetString("TaskDurationUnit_Weeks", resourceCulture);
        internal static string TaskDurationUnit_Workdays => ResourceManager.GetString("TaskDurationUnit_Workdays", resourceCulture);
        internal static string TaskDurationWeeksFormat => ResourceManager.GetString("TaskDurationWeeksFormat", resourceCulture);
        internal static string TaskInfoDependency => ResourceManager.GetString("TaskInfoDependency", resourceCulture);
        internal static string TaskInfoDueDate => ResourceManager.GetString("TaskInfoDueDate", resourceCulture);
        internal static string TaskInfoDuration => ResourceManager.GetString("TaskInfoDuration", resourceCulture);
        internal static string TaskInfoEffort => ResourceManager.GetString("TaskInfoEffort", resourceCulture);
        internal static string TaskInfoGeneralCosts => ResourceManager.GetString("TaskInfoGeneralCosts", resourceCulture);
        internal static string TaskInfoGroupTitle => ResourceManager.GetString("TaskInfoGroupTitle", resourceCulture);
        internal static string TaskInfoMilestone => ResourceManager.GetString("TaskInfoMilestone", resourceCulture);
        internal static string TaskInfoPriority => ResourceManager.GetString("TaskInfoPriority", resourceCulture);
        internal static string TaskInfoProgress => ResourceManager.GetString("TaskInfoProgress", resourceCulture);
        internal static string TaskInfoResourceCosts => ResourceManager.GetString("TaskInfoResourceCosts", resourceCulture);
        internal static string TaskInfoResources => ResourceManager.GetString("TaskInfoResources", resourceCulture);
        internal static string TaskInfoStartDate => ResourceManager.GetString("TaskInfoStartDate", resourceCulture);
        internal static string TaskInfoTotalCosts => ResourceManager.GetString("TaskInfoTotalCosts", resourceCulture);
        internal static string WordBackstageExportCaption => ResourceManager.GetString("WordBackstageExportCaption", resourceCulture);
        internal static string WordBackstageExportTooltip => ResourceManager.GetString("WordBackstageExportTooltip", resourceCulture);
        internal static string WordBackstageImportCaption => ResourceManager.GetString("WordBackstageImportCaption", resourceCulture);
        internal static string WordBackstageImportTooltip => ResourceManager.GetString("WordBackstageImportTooltip", resourceCulture);
        internal static string PageContentSectionTitle => ResourceManager.GetString("PageContentSectionTitle", resourceCulture);
        internal static string PageStyleSectionTitle => ResourceManager.GetString("PageStyleSectionTitle", resourceCulture);
    }
}
