namespace TelmeTro {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TelmeTro {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TelmeTro() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelmeTro.TelmeTro", typeof(TelmeTro).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ActivityText_Connecting {
            get {
                return ResourceManager.GetString("ActivityText_Connecting", resourceCulture);
            }
        }
        
        internal static string ActivityText_ConnectingSimple {
            get {
                return ResourceManager.GetString("ActivityText_ConnectingSimple", resourceCulture);
            }
        }
        
        internal static string ActivityText_ConnectingWithSiteName {
            get {
                return ResourceManager.GetString("ActivityText_ConnectingWithSiteName", resourceCulture);
            }
        }
        
        internal static string ActivityText_LoadingSiteList {
            get {
                return ResourceManager.GetString("ActivityText_LoadingSiteList", resourceCulture);
            }
        }
        
        internal static string ActivityText_LoadingSiteLists {
            get {
                return ResourceManager.GetString("ActivityText_LoadingSiteLists", resourceCulture);
            }
        }
        
        internal static string ActivityText_LoadingSiteListsGeneral {
            get {
                return ResourceManager.GetString("ActivityText_LoadingSiteListsGeneral", resourceCulture);
            }
        }
        
        internal static string ActivityText_RefreshLinkedText {
            get {
                return ResourceManager.GetString("ActivityText_RefreshLinkedText", resourceCulture);
            }
        }
        
        internal static string ActivityText_RefreshText {
            get {
                return ResourceManager.GetString("ActivityText_RefreshText", resourceCulture);
            }
        }
        
        internal static string ActivityText_RetrievingSubsites {
            get {
                return ResourceManager.GetString("ActivityText_RetrievingSubsites", resourceCulture);
            }
        }
        
        internal static string AddInName {
            get {
                return ResourceManager.GetString("AddInName", resourceCulture);
            }
        }
        
        internal static string AddInPurchaseUrl {
            get {
                return ResourceManager.GetString("AddInPurchaseUrl", resourceCulture);
            }
        }
        
        internal static string BetaExpired {
            get {
                return ResourceManager.GetString("BetaExpired", resourceCulture);
            }
        }
        
        internal static string BusTopic_ToolTip {
            get {
                return ResourceManager.GetString("BusTopic_ToolTip", resourceCulture);
            }
        }
        
        internal static string Categories_SingleValue_Warning {
            get {
                return ResourceManager.GetString("Categories_SingleValue_Warning", resourceCulture);
            }
        }
        
        internal static string Categories_SPCategoriesNotFound {
            get {
                return ResourceManager.GetString("Categories_SPCategoriesNotFound", resourceCulture);
            }
        }
        
        internal static string Cmd_About_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_About_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_About_Title {
            get {
                return ResourceManager.GetString("Cmd_About_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_About_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_About_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_About_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_About_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_AddToSC_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_AddToSC_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_AddToSC_Title {
            get {
                return ResourceManager.GetString("Cmd_AddToSC_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_AddToSC_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_AddToSC_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_AddToSC_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_AddToSC_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Calendar_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Calendar_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Calendar_Title {
            get {
                return ResourceManager.GetString("Cmd_Calendar_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Calendar_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Calendar_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Calendar_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Calendar_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Cancel_Refresh {
            get {
                return ResourceManager.GetString("Cmd_Cancel_Refresh", resourceCulture);
            }
        }
        
        internal static string Cmd_ChooseDashConnections_Title {
            get {
                return ResourceManager.GetString("Cmd_ChooseDashConnections_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_CustomList_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_CustomList_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_CustomList_Title {
            get {
                return ResourceManager.GetString("Cmd_CustomList_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_CustomList_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_CustomList_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_CustomList_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_CustomList_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Dashboard_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Dashboard_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Dashboard_Title {
            get {
                return ResourceManager.GetString("Cmd_Dashboard_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Dashboard_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Dashboard_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Dashboard_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Dashboard_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Documents_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Documents_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Documents_Title {
            get {
                return ResourceManager.GetString("Cmd_Documents_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Documents_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Documents_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Documents_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Documents_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_GetErrorDetails_Title {
            get {
                return ResourceManager.GetString("Cmd_GetErrorDetails_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Help_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Help_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Help_Title {
            get {
                return ResourceManager.GetString("Cmd_Help_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Help_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Help_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Help_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Help_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Images_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Images_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Images_Title {
            get {
                return ResourceManager.GetString("Cmd_Images_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Images_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Images_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Images_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Images_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_ImportCategories_Title {
            get {
                return ResourceManager.GetString("Cmd_ImportCategories_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_ImportCategories_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_ImportCategories_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_ImportCategories_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_ImportCategories_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_ImportResources_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_ImportResources_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_ImportResources_Title {
            get {
                return ResourceManager.GetString("Cmd_ImportResources_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_ImportResources_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_ImportResources_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_ImportResources_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_ImportResources_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Info_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Info_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Info_Title {
            get {
                return ResourceManager.GetString("Cmd_Info_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Info_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Info_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Info_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Info_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Issues_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Issues_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Issues_Title {
            get {
                return ResourceManager.GetString("Cmd_Issues_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Issues_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Issues_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Issues_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Issues_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_List_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_List_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_List_Title {
            get {
                return ResourceManager.GetString("Cmd_List_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_List_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_List_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_List_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_List_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_MainButton_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_MainButton_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_MainButton_Title {
            get {
                return ResourceManager.GetString("Cmd_MainButton_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_MainButton_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_MainButton_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_MainButton_TooltipShort {
            get {
                return ResourceManager.GetString("Cmd_MainButton_TooltipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_MarkRead_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_MarkRead_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_MarkRead_Title {
            get {
                return ResourceManager.GetString("Cmd_MarkRead_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_MarkRead_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_MarkRead_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_MarkRead_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_MarkRead_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_MarkUnread_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_MarkUnread_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_MarkUnread_Title {
            get {
                return ResourceManager.GetString("Cmd_MarkUnread_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_MarkUnread_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_MarkUnread_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_MarkUnread_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_MarkUnread_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_NewSPFolder_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_NewSPFolder_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_NewSPFolder_Title {
            get {
                return ResourceManager.GetString("Cmd_NewSPFolder_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_NewSPFolder_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_NewSPFolder_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_NewSPFolder_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_NewSPFolder_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_NewSPItem_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_NewSPItem_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_NewSPItem_Title {
            get {
                return ResourceManager.GetString("Cmd_NewSPItem_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_NewSPItem_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_NewSPItem_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_NewSPItem_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_NewSPItem_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Search_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Search_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Search_Title {
            get {
                return ResourceManager.GetString("Cmd_Search_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Search_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Search_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Search_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Search_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_SendToSP_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_SendToSP_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_SendToSP_Title {
            get {
                return ResourceManager.GetString("Cmd_SendToSP_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_SendToSP_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_SendToSP_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_SendToSP_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_SendToSP_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_SiteExplorer_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_SiteExplorer_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_SiteExplorer_Title {
            get {
                return ResourceManager.GetString("Cmd_SiteExplorer_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_SiteExplorer_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_SiteExplorer_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_SiteExplorer_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_SiteExplorer_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Tasks_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Tasks_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Tasks_Title {
            get {
                return ResourceManager.GetString("Cmd_Tasks_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Tasks_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Tasks_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Tasks_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Tasks_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string Cmd_Transform_Accelerator {
            get {
                return ResourceManager.GetString("Cmd_Transform_Accelerator", resourceCulture);
            }
        }
        
        internal static string Cmd_Transform_Title {
            get {
                return ResourceManager.GetString("Cmd_Transform_Title", resourceCulture);
            }
        }
        
        internal static string Cmd_Transform_ToolTip {
            get {
                return ResourceManager.GetString("Cmd_Transform_ToolTip", resourceCulture);
            }
        }
        
        internal static string Cmd_Transform_ToolTipShort {
            get {
                return ResourceManager.GetString("Cmd_Transform_ToolTipShort", resourceCulture);
            }
        }
        
        internal static string ComparisonBooleanEquals {
            get {
                return ResourceManager.GetString("ComparisonBooleanEquals", resourceCulture);
            }
        }
        
        internal static string ComparisonBooleanNotEquals {
            get {
                return ResourceManager.GetString("ComparisonBooleanNotEquals", resourceCulture);
            }
        }
        
        internal static string ComparisonChooseRange {
            get {
                return ResourceManager.GetString("ComparisonChooseRange", resourceCulture);
            }
        }
        
        internal static string ComparisonDateEquals {
            get {
                return ResourceManager.GetString("ComparisonDateEquals", resourceCulture);
            }
        }
        
        internal static string ComparisonDateGreaterThan {
            get {
                return ResourceManager.GetString("ComparisonDateGreaterThan", resourceCulture);
            }
        }
        
        internal static string ComparisonDateGreaterThanEqualTo {
            get {
                return ResourceManager.GetString("ComparisonDateGreaterThanEqualTo", resourceCulture);
            }
        }
        
        internal static string ComparisonDateLessThan {
            get {
                return ResourceManager.GetString("ComparisonDateLessThan", resourceCulture);
            }
        }
        
        internal static string ComparisonDateLessThanEqualTo {
            get {
                return ResourceManager.GetString("ComparisonDateLessThanEqualTo", resourceCulture);
            }
        }
        
        internal static string ComparisonDateNotEquals {
            get {
                return ResourceManager.GetString("ComparisonDateNotEquals", resourceCulture);
            }
        }
        
        internal static string ComparisonNumericEqualTo {
            get {
                return ResourceManager.GetString("ComparisonNumericEqualTo", resourceCulture);
            }
        }
        
        internal static string ComparisonNumericGreaterThan {
            get {
                return ResourceManager.GetString("ComparisonNumericGreaterThan", resourceCulture);
            }
        }
        
        internal static string ComparisonNumericGreaterThanEqualTo {
            get {
                return ResourceManager.GetString("ComparisonNumericGreaterThanEqualTo", resourceCulture);
            }
        }
        
        internal static string ComparisonNumericLessThan {
            get {
                return ResourceManager.GetString("ComparisonNumericLessThan", resourceCulture);
            }
        }
        
        internal static string ComparisonNumericLessThanEqualTo {
            get {
                return ResourceManager.GetString("ComparisonNumericLessThanEqualTo", resourceCulture);
            }
        }
        
        internal static string ComparisonNumericNotEqualTo {
            get {
                return ResourceManager.GetString("ComparisonNumericNotEqualTo", resourceCulture);
            }
        }
        
        internal static string ComparisonTextBeginsWith {
            get {
                return ResourceManager.GetString("ComparisonTextBeginsWith", resourceCulture);
            }
        }
        
        internal static string ComparisonTextEqualTo {
            get {
                return ResourceManager.GetString("ComparisonTextEqualTo", resourceCulture);
            }
        }
        
        internal static string ComparisonTextLike {
            get {
                return ResourceManager.GetString("ComparisonTextLike", resourceCulture);
            }
        }
        
        internal static string ComparisonTextNotEqualTo {
            get {
                return ResourceManager.GetString("ComparisonTextNotEqualTo", resourceCulture);
            }
        }
        
        internal static string ConnectionStatus_NotAuthenticated {
            get {
                return ResourceManager.GetString("ConnectionStatus_NotAuthenticated", resourceCulture);
            }
        }
        
        internal static string ControlStripIcon_ToolTip {
            get {
                return ResourceManager.GetString("ControlStripIcon_ToolTip", resourceCulture);
            }
        }
        
        internal static string Copyright {
            get {
                return ResourceManager.GetString("Copyright", resourceCulture);
            }
        }
        
        internal static string CustomFilterPrompt {
            get {
                return ResourceManager.GetString("CustomFilterPrompt", resourceCulture);
            }
        }
        
        internal static string CustomPropName_Attachments {
            get {
                return ResourceManager.GetString("CustomPropName_Attachments", resourceCulture);
            }
        }
        
        internal static string CustomPropName_ContentType {
            get {
                return ResourceManager.GetString("CustomPropName_ContentType", resourceCulture);
            }
        }
        
        internal static string CustomPropName_CreatedAt {
            get {
                return ResourceManager.GetString("CustomPropName_CreatedAt", resourceCulture);
            }
        }
        
        internal static string CustomPropName_CreatedBy {
            get {
                return ResourceManager.GetString("CustomPropName_CreatedBy", resourceCulture);
            }
        }
        
        internal static string CustomPropName_ID {
            get {
                return ResourceManager.GetString("CustomPropName_ID", resourceCulture);
            }
        }
        
        internal static string CustomPropName_LastModifiedAt {
            get {
                return ResourceManager.GetString("CustomPropName_LastModifiedAt", resourceCulture);
            }
        }
        
        internal static string CustomPropName_ModifiedBy {
            get {
                return ResourceManager.GetString("CustomPropName_ModifiedBy", resourceCulture);
            }
        }
        
        internal static string CustomPropName_Predecessors {
            get {
                return ResourceManager.GetString("CustomPropName_Predecessors", resourceCulture);
            }
        }
        
        internal static string CustomPropName_Status {
            get {
                return ResourceManager.GetString("CustomPropName_Status", resourceCulture);
            }
        }
        
        internal static string Dashboard_IssuesTitle {
            get {
                return ResourceManager.GetString("Dashboard_IssuesTitle", resourceCulture);
            }
        }
        
        internal static string Dashboard_TaskTitle {
            get {
                return ResourceManager.GetString("Dashboard_TaskTitle", resourceCulture);
            }
        }
        
        internal static string Dashboard_ThisMonthTitle {
            get {
                return ResourceManager.GetString("Dashboard_ThisMonthTitle", resourceCulture);
            }
        }
        
        internal static string Dashboard_ThisWeekTitle {
            get {
                return ResourceManager.GetString("Dashboard_ThisWeekTitle", resourceCulture);
            }
        }
        
        internal static string DashboardMapPartEditCaption {
            get {
                return ResourceManager.GetString("DashboardMapPartEditCaption", resourceCulture);
            }
        }
        
        internal static string DashboardTitle {
            get {
                return ResourceManager.GetString("DashboardTitle", resourceCulture);
            }
        }
        
        internal static string DashMsg_ToEditSiteConnections {
            get {
                return ResourceManager.GetString("DashMsg_ToEditSiteConnections", resourceCulture);
            }
        }
        
        internal static string DataFolderName {
            get {
                return ResourceManager.GetString("DataFolderName", resourceCulture);
            }
        }
        
        internal static string DateRange_AfterToday {
            get {
                return ResourceManager.GetString("DateRange_AfterToday", resourceCulture);
            }
        }
        
        internal static string DateRange_Any {
            get {
                return ResourceManager.GetString("DateRange_Any", resourceCulture);
            }
        }
        
        internal static string DateRange_BeforeToday {
            get {
                return ResourceManager.GetString("DateRange_BeforeToday", resourceCulture);
            }
        }
        
        internal static string DateRange_LastMonth {
            get {
                return ResourceManager.GetString("DateRange_LastMonth", resourceCulture);
            }
        }
        
        internal static string DateRange_LastWeek {
            get {
                return ResourceManager.GetString("DateRange_LastWeek", resourceCulture);
            }
        }
        
        internal static string DateRange_NextMonth {
            get {
                return ResourceManager.GetString("DateRange_NextMonth", resourceCulture);
            }
        }
        
        internal static string DateRange_NextWeek {
            get {
                return ResourceManager.GetString("DateRange_NextWeek", resourceCulture);
            }
        }
        
        internal static string DateRange_OnOrAfterToday {
            get {
                return ResourceManager.GetString("DateRange_OnOrAfterToday", resourceCulture);
            }
        }
        
        internal static string DateRange_OnOrBeforeToday {
            get {
                return ResourceManager.GetString("DateRange_OnOrBeforeToday", resourceCulture);
            }
        }
        
        internal static string DateRange_ThisMonth {
            get {
                return ResourceManager.GetString("DateRange_ThisMonth", resourceCulture);
            }
        }
        
        internal static string DateRange_ThisWeek {
            get {
                return ResourceManager.GetString("DateRange_ThisWeek", resourceCulture);
            }
        }
        
        internal static string DateRange_Today {
            get {
                return ResourceManager.GetString("DateRange_Today", resourceCulture);
            }
        }
        
        internal static string DateRange_Tomorrow {
            get {
                return ResourceManager.GetString("DateRange_Tomorrow", resourceCulture);
            }
        }
        
        internal static string DateRange_Yesterday {
            get {
                return ResourceManager.GetString("DateRange_Yesterday", resourceCulture);
            }
        }
        
        internal static string Dialog_CreateFolder_Title {
            get {
                return ResourceManager.GetString("Dialog_CreateFolder_Title", resourceCulture);
            }
        }
        
        internal static string Dialog_CreateItem_Caption {
            get {
                return ResourceManager.GetString("Dialog_CreateItem_Caption", resourceCulture);
            }
        }
        
        internal static string Dialog_CreateItem_ScopeHeader {
            get {
                return ResourceManager.GetString("Dialog_CreateItem_ScopeHeader", resourceCulture);
            }
        }
        
        internal static string Dialog_CreateItem_ScopeSelectedAndSubItems {
            get {
                return ResourceManager.GetString("Dialog_CreateItem_ScopeSelectedAndSubItems", resourceCulture);
            }
        }
        
        internal static string Dialog_CreateItem_ScopeSelectedOnly {
            get {
                return ResourceManager.GetString("Dialog_CreateItem_ScopeSelectedOnly", resourceCulture);
            }
        }
        
        internal static string Dialog_CreateItem_SendButton {
            get {
                return ResourceManager.GetString("Dialog_CreateItem_SendButton", resourceCulture);
            }
        }
        
        internal static string Dialog_CreateItem_Title {
            get {
                return ResourceManager.GetString("Dialog_CreateItem_Title", resourceCulture);
            }
        }
        
        internal static string Dialog_CreateItem_TitleSendTo {
            get {
                return ResourceManager.GetString("Dialog_CreateItem_TitleSendTo", resourceCulture);
            }
        }
        
        internal static string Dialog_SendProgress_Caption {
            get {
                return ResourceManager.GetString("Dialog_SendProgress_Caption", resourceCulture);
            }
        }
        
        internal static string Dialog_SendProgress_CloseButton {
            get {
                return ResourceManager.GetString("Dialog_SendProgress_CloseButton", resourceCulture);
            }
        }
        
        internal static string Dialog_SendProgress_ProgressText {
            get {
                return ResourceManager.GetString("Dialog_SendProgress_ProgressText", resourceCulture);
            }
        }
        
        internal static string Dialog_SendProgress_ProgressTextSingular {
            get {
                return ResourceManager.GetString("Dialog_SendProgress_ProgressTextSingular", resourceCulture);
            }
        }
        
        internal static string Dialog_SendProgress_StopButton {
            get {
                return ResourceManager.GetString("Dialog_SendProgress_StopButton", resourceCulture);
            }
        }
        
        internal static string ErrMsg_AddingItemToSP {
            get {
                return ResourceManager.GetString("ErrMsg_AddingItemToSP", resourceCulture);
            }
        }
        
        internal static string ErrMsg_AddingNewMapPart {
            get {
                return ResourceManager.GetString("ErrMsg_AddingNewMapPart", resourceCulture);
            }
        }
        
        internal static string ErrMsg_AddingRibbonCommands {
            get {
                return ResourceManager.GetString("ErrMsg_AddingRibbonCommands", resourceCulture);
            }
        }
        
        internal static string ErrMsg_AssigningThumbnail {
            get {
                return ResourceManager.GetString("ErrMsg_AssigningThumbnail", resourceCulture);
            }
        }
        
        internal static string ErrMsg_AssigningTopicImage {
            get {
                return ResourceManager.GetString("ErrMsg_AssigningTopicImage", resourceCulture);
            }
        }
        
        internal static string ErrMsg_AuthenticatingSite {
            get {
                return ResourceManager.GetString("ErrMsg_AuthenticatingSite", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CancelCommand {
            get {
                return ResourceManager.GetString("ErrMsg_CancelCommand", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CancellingCommand {
            get {
                return ResourceManager.GetString("ErrMsg_CancellingCommand", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CantFindControlStipIcon {
            get {
                return ResourceManager.GetString("ErrMsg_CantFindControlStipIcon", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CheckingActivation {
            get {
                return ResourceManager.GetString("ErrMsg_CheckingActivation", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ClosingAddIn {
            get {
                return ResourceManager.GetString("ErrMsg_ClosingAddIn", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ConnectingToSP {
            get {
                return ResourceManager.GetString("ErrMsg_ConnectingToSP", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ConvertingToRTF {
            get {
                return ResourceManager.GetString("ErrMsg_ConvertingToRTF", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CreateNewMapPart {
            get {
                return ResourceManager.GetString("ErrMsg_CreateNewMapPart", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CreateRibbonTab {
            get {
                return ResourceManager.GetString("ErrMsg_CreateRibbonTab", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CreatingNewSPItem {
            get {
                return ResourceManager.GetString("ErrMsg_CreatingNewSPItem", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CreatingSC {
            get {
                return ResourceManager.GetString("ErrMsg_CreatingSC", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CreatingTopicGrouping {
            get {
                return ResourceManager.GetString("ErrMsg_CreatingTopicGrouping", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CreatingTopicHyperlink {
            get {
                return ResourceManager.GetString("ErrMsg_CreatingTopicHyperlink", resourceCulture);
            }
        }
        
        internal static string ErrMsg_CreatingTopicStructure {
            get {
                return ResourceManager.GetString("ErrMsg_CreatingTopicStructure", resourceCulture);
            }
        }
        
        internal static string ErrMsg_DeleteSPTopics {
            get {
                return ResourceManager.GetString("ErrMsg_DeleteSPTopics", resourceCulture);
            }
        }
        
        internal static string ErrMsg_DisconnectSPTopics {
            get {
                return ResourceManager.GetString("ErrMsg_DisconnectSPTopics", resourceCulture);
            }
        }
        
        internal static string ErrMsg_DownloadingThumbNails {
            get {
                return ResourceManager.GetString("ErrMsg_DownloadingThumbNails", resourceCulture);
            }
        }
        
        internal static string ErrMsg_EditMapPart {
            get {
                return ResourceManager.GetString("ErrMsg_EditMapPart", resourceCulture);
            }
        }
        
        internal static string ErrMsg_GettingMembers {
            get {
                return ResourceManager.GetString("ErrMsg_GettingMembers", resourceCulture);
            }
        }
        
        internal static string ErrMsg_GettingSiteInfo {
            get {
                return ResourceManager.GetString("ErrMsg_GettingSiteInfo", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ImportingSCs {
            get {
                return ResourceManager.GetString("ErrMsg_ImportingSCs", resourceCulture);
            }
        }
        
        internal static string ErrMsg_Initialization {
            get {
                return ResourceManager.GetString("ErrMsg_Initialization", resourceCulture);
            }
        }
        
        internal static string ErrMsg_InitializingOptions {
            get {
                return ResourceManager.GetString("ErrMsg_InitializingOptions", resourceCulture);
            }
        }
        
        internal static string ErrMsg_InvalidSiteUrl {
            get {
                return ResourceManager.GetString("ErrMsg_InvalidSiteUrl", resourceCulture);
            }
        }
        
        internal static string ErrMsg_LoadingGroupingInfo {
            get {
                return ResourceManager.GetString("ErrMsg_LoadingGroupingInfo", resourceCulture);
            }
        }
        
        internal static string ErrMsg_LoadSCFile {
            get {
                return ResourceManager.GetString("ErrMsg_LoadSCFile", resourceCulture);
            }
        }
        
        internal static string ErrMsg_LoadSCFileNoEx {
            get {
                return ResourceManager.GetString("ErrMsg_LoadSCFileNoEx", resourceCulture);
            }
        }
        
        internal static string ErrMsg_NoListWriteAccess {
            get {
                return ResourceManager.GetString("ErrMsg_NoListWriteAccess", resourceCulture);
            }
        }
        
        internal static string ErrMsg_NoSiteConnections {
            get {
                return ResourceManager.GetString("ErrMsg_NoSiteConnections", resourceCulture);
            }
        }
        
        internal static string ErrMsg_NoValidSiteWithTopic {
            get {
                return ResourceManager.GetString("ErrMsg_NoValidSiteWithTopic", resourceCulture);
            }
        }
        
        internal static string ErrMsg_OpeningWelcomeMap {
            get {
                return ResourceManager.GetString("ErrMsg_OpeningWelcomeMap", resourceCulture);
            }
        }
        
        internal static string ErrMsg_PerformingContentSearch {
            get {
                return ResourceManager.GetString("ErrMsg_PerformingContentSearch", resourceCulture);
            }
        }
        
        internal static string ErrMsg_PerformingOperation {
            get {
                return ResourceManager.GetString("ErrMsg_PerformingOperation", resourceCulture);
            }
        }
        
        internal static string ErrMsg_PeriodicMapRefresh {
            get {
                return ResourceManager.GetString("ErrMsg_PeriodicMapRefresh", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ReadingMOSSSites {
            get {
                return ResourceManager.GetString("ErrMsg_ReadingMOSSSites", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ReadingSPLists {
            get {
                return ResourceManager.GetString("ErrMsg_ReadingSPLists", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ReadingSPListView {
            get {
                return ResourceManager.GetString("ErrMsg_ReadingSPListView", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ReadingSPListViews {
            get {
                return ResourceManager.GetString("ErrMsg_ReadingSPListViews", resourceCulture);
            }
        }
        
        internal static string ErrMsg_ReadListItems {
            get {
                return ResourceManager.GetString("ErrMsg_ReadListItems", resourceCulture);
            }
        }
        
        internal static string ErrMsg_Refreshing {
            get {
                return ResourceManager.GetString("ErrMsg_Refreshing", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RefreshingMapPart {
            get {
                return ResourceManager.GetString("ErrMsg_RefreshingMapPart", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RefreshingMapPartGeneral {
            get {
                return ResourceManager.GetString("ErrMsg_RefreshingMapPartGeneral", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RefreshingSelected {
            get {
                return ResourceManager.GetString("ErrMsg_RefreshingSelected", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RemovingMapPart {
            get {
                return ResourceManager.GetString("ErrMsg_RemovingMapPart", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RetrieveSPFieldChoices {
            get {
                return ResourceManager.GetString("ErrMsg_RetrieveSPFieldChoices", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RetrieveSubsites {
            get {
                return ResourceManager.GetString("ErrMsg_RetrieveSubsites", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RetrieveTopicErrorInfo {
            get {
                return ResourceManager.GetString("ErrMsg_RetrieveTopicErrorInfo", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RetrievingSiteLists {
            get {
                return ResourceManager.GetString("ErrMsg_RetrievingSiteLists", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RetrievingSPItem {
            get {
                return ResourceManager.GetString("ErrMsg_RetrievingSPItem", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RetrievingSPItems {
            get {
                return ResourceManager.GetString("ErrMsg_RetrievingSPItems", resourceCulture);
            }
        }
        
        internal static string ErrMsg_RetrievingSubsites {
            get {
                return ResourceManager.GetString("ErrMsg_RetrievingSubsites", resourceCulture);
            }
        }
        
        internal static string ErrMsg_SendingItemsToSharePoint {
            get {
                return ResourceManager.GetString("ErrMsg_SendingItemsToSharePoint", resourceCulture);
            }
        }
        
        internal static string ErrMsg_SendToSp_PriorityOutofRange {
            get {
                return ResourceManager.GetString("ErrMsg_SendToSp_PriorityOutofRange", resourceCulture);
            }
        }
        
        internal static string ErrMsg_SendToSp_ResourcesNotSent {
            get {
                return ResourceManager.GetString("ErrMsg_SendToSp_ResourcesNotSent", resourceCulture);
            }
        }
        
        internal static string ErrMsg_SendToSp_ResourcesNotSentSingular {
            get {
                return ResourceManager.GetString("ErrMsg_SendToSp_ResourcesNotSentSingular", resourceCulture);
            }
        }
        
        internal static string ErrMsg_SendToSp_TitleBlank {
            get {
                return ResourceManager.GetString("ErrMsg_SendToSp_TitleBlank", resourceCulture);
            }
        }
        
        internal static string ErrMsg_SendToSp_TitleBlankSingular {
            get {
                return ResourceManager.GetString("ErrMsg_SendToSp_TitleBlankSingular", resourceCulture);
            }
        }
        
        internal static string ErrMsg_SharingSCs {
            get {
                return ResourceManager.GetString("ErrMsg_SharingSCs", resourceCulture);
            }
        }
        
        internal static string ErrMsg_StoreSC {
            get {
                return ResourceManager.GetString("ErrMsg_StoreSC", resourceCulture);
            }
        }
        
        internal static string ErrMsg_StoringSiteConnections {
            get {
                return ResourceManager.GetString("ErrMsg_StoringSiteConnections", resourceCulture);
            }
        }
        
        internal static string ErrMsg_SubmitOptions {
            get {
                return ResourceManager.GetString("ErrMsg_SubmitOptions", resourceCulture);
            }
        }

        internal static string ErrMsg_SyncSite {
            get {
                return ResourceManager.GetString("ErrMsg_SyncSite", resourceCulture);
            }
        }

        internal static string ErrMsg_TopicMovement {
            get {
                return ResourceManager.GetString("ErrMsg_TopicMovement", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UnableToAddPredicate {
            get {
                return ResourceManager.GetString("ErrMsg_UnableToAddPredicate", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UnableToLoadFilter {
            get {
                return ResourceManager.GetString("ErrMsg_UnableToLoadFilter", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UpdatingMapPartFiles {
            get {
                return ResourceManager.GetString("ErrMsg_UpdatingMapPartFiles", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UpdatingMapPartFilesGeneral {
            get {
                return ResourceManager.GetString("ErrMsg_UpdatingMapPartFilesGeneral", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UpdatingSiteConnection {
            get {
                return ResourceManager.GetString("ErrMsg_UpdatingSiteConnection", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UpdatingTopic {
            get {
                return ResourceManager.GetString("ErrMsg_UpdatingTopic", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UpdatingTopicFromSP {
            get {
                return ResourceManager.GetString("ErrMsg_UpdatingTopicFromSP", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UpdatingTopicProperty {
            get {
                return ResourceManager.GetString("ErrMsg_UpdatingTopicProperty", resourceCulture);
            }
        }
        
        internal static string ErrMsg_UpdatingTopicsFromSP {
            get {
                return ResourceManager.GetString("ErrMsg_UpdatingTopicsFromSP", resourceCulture);
            }
        }

        internal static string ErrMsg_ValidatingSiteConnections {
            get {
                return ResourceManager.GetString("ErrMsg_ValidatingSiteConnections", resourceCulture);
            }
        }
        
        internal static string ErrMsgDetails_CantGetGroupings {
            get {
                return ResourceManager.GetString("ErrMsgDetails_CantGetGroupings", resourceCulture);
            }
        }
        
        internal static string ErrMsgDetails_CantGetMap {
            get {
                return ResourceManager.GetString("ErrMsgDetails_CantGetMap", resourceCulture);
            }
        }
        
        internal static string ErrMsgDetails_CantGetMapPart {
            get {
                return ResourceManager.GetString("ErrMsgDetails_CantGetMapPart", resourceCulture);
            }
        }
        
        internal static string ErrMsgDetails_CantGetMapPartDefinition {
            get {
                return ResourceManager.GetString("ErrMsgDetails_CantGetMapPartDefinition", resourceCulture);
            }
        }
        
        internal static string ErrMsgDetails_CantGetSPItem {
            get {
                return ResourceManager.GetString("ErrMsgDetails_CantGetSPItem", resourceCulture);
            }
        }
        
        internal static string ErrMsgDetails_MaxLoginsReached {
            get {
                return ResourceManager.GetString("ErrMsgDetails_MaxLoginsReached", resourceCulture);
            }
        }
        
        internal static string ErrMsgDetails_PopulatingSiteConnections {
            get {
                return ResourceManager.GetString("ErrMsgDetails_PopulatingSiteConnections", resourceCulture);
            }
        }
        
        internal static string ErrMsgDetails_UnableToConnect {
            get {
                return ResourceManager.GetString("ErrMsgDetails_UnableToConnect", resourceCulture);
            }
        }
        
        internal static string ErrMsgGALVOMEX_ServerNotFound {
            get {
                return ResourceManager.GetString("ErrMsgGALVOMEX_ServerNotFound", resourceCulture);
            }
        }
        
        internal static string Filter_AssignedTo {
            get {
                return ResourceManager.GetString("Filter_AssignedTo", resourceCulture);
            }
        }
        
        internal static string Filter_Category {
            get {
                return ResourceManager.GetString("Filter_Category", resourceCulture);
            }
        }
        
        internal static string Filter_CheckedOutTo {
            get {
                return ResourceManager.GetString("Filter_CheckedOutTo", resourceCulture);
            }
        }
        
        internal static string Filter_Complete_Any {
            get {
                return ResourceManager.GetString("Filter_Complete_Any", resourceCulture);
            }
        }
        
        internal static string Filter_Complete_Completed {
            get {
                return ResourceManager.GetString("Filter_Complete_Completed", resourceCulture);
            }
        }
        
        internal static string Filter_Complete_NotStarted {
            get {
                return ResourceManager.GetString("Filter_Complete_NotStarted", resourceCulture);
            }
        }
        
        internal static string Filter_Complete_RangeBetween {
            get {
                return ResourceManager.GetString("Filter_Complete_RangeBetween", resourceCulture);
            }
        }
        
        internal static string Filter_Complete_RangeBetweenAnd {
            get {
                return ResourceManager.GetString("Filter_Complete_RangeBetweenAnd", resourceCulture);
            }
        }
        
        internal static string Filter_Complete_Title {
            get {
                return ResourceManager.GetString("Filter_Complete_Title", resourceCulture);
            }
        }
        
        internal static string Filter_CreatedBy {
            get {
                return ResourceManager.GetString("Filter_CreatedBy", resourceCulture);
            }
        }
        
        internal static string Filter_CreatedOn {
            get {
                return ResourceManager.GetString("Filter_CreatedOn", resourceCulture);
            }
        }
        
        internal static string Filter_DatePictTaken {
            get {
                return ResourceManager.GetString("Filter_DatePictTaken", resourceCulture);
            }
        }
        
        internal static string Filter_Description {
            get {
                return ResourceManager.GetString("Filter_Description", resourceCulture);
            }
        }
        
        internal static string Filter_Document_Name {
            get {
                return ResourceManager.GetString("Filter_Document_Name", resourceCulture);
            }
        }
        
        internal static string Filter_Document_Title {
            get {
                return ResourceManager.GetString("Filter_Document_Title", resourceCulture);
            }
        }
        
        internal static string Filter_Due {
            get {
                return ResourceManager.GetString("Filter_Due", resourceCulture);
            }
        }
        
        internal static string Filter_EndDate {
            get {
                return ResourceManager.GetString("Filter_EndDate", resourceCulture);
            }
        }
        
        internal static string Filter_ExcludeKeywords {
            get {
                return ResourceManager.GetString("Filter_ExcludeKeywords", resourceCulture);
            }
        }
        
        internal static string Filter_Field {
            get {
                return ResourceManager.GetString("Filter_Field", resourceCulture);
            }
        }
        
        internal static string Filter_FileType {
            get {
                return ResourceManager.GetString("Filter_FileType", resourceCulture);
            }
        }
        
        internal static string Filter_Image_Title {
            get {
                return ResourceManager.GetString("Filter_Image_Title", resourceCulture);
            }
        }
        
        internal static string Filter_IncludeKeywords {
            get {
                return ResourceManager.GetString("Filter_IncludeKeywords", resourceCulture);
            }
        }
        
        internal static string Filter_Keyword_Add {
            get {
                return ResourceManager.GetString("Filter_Keyword_Add", resourceCulture);
            }
        }
        
        internal static string Filter_Keyword_ByAll {
            get {
                return ResourceManager.GetString("Filter_Keyword_ByAll", resourceCulture);
            }
        }
        
        internal static string Filter_Keyword_ByDescription {
            get {
                return ResourceManager.GetString("Filter_Keyword_ByDescription", resourceCulture);
            }
        }
        
        internal static string Filter_Keyword_ByTitle {
            get {
                return ResourceManager.GetString("Filter_Keyword_ByTitle", resourceCulture);
            }
        }
        
        internal static string Filter_Keyword_SearchIn {
            get {
                return ResourceManager.GetString("Filter_Keyword_SearchIn", resourceCulture);
            }
        }
        
        internal static string Filter_Keyword_SearchText {
            get {
                return ResourceManager.GetString("Filter_Keyword_SearchText", resourceCulture);
            }
        }
        
        internal static string Filter_Keyword_SectionTitle {
            get {
                return ResourceManager.GetString("Filter_Keyword_SectionTitle", resourceCulture);
            }
        }
        
        internal static string Filter_Keywords {
            get {
                return ResourceManager.GetString("Filter_Keywords", resourceCulture);
            }
        }
        
        internal static string Filter_Location {
            get {
                return ResourceManager.GetString("Filter_Location", resourceCulture);
            }
        }
        
        internal static string Filter_ModifiedBy {
            get {
                return ResourceManager.GetString("Filter_ModifiedBy", resourceCulture);
            }
        }
        
        internal static string Filter_ModifiedOn {
            get {
                return ResourceManager.GetString("Filter_ModifiedOn", resourceCulture);
            }
        }
        
        internal static string Filter_Name {
            get {
                return ResourceManager.GetString("Filter_Name", resourceCulture);
            }
        }
        
        internal static string Filter_Operator {
            get {
                return ResourceManager.GetString("Filter_Operator", resourceCulture);
            }
        }
        
        internal static string Filter_PercentCompletePrefix {
            get {
                return ResourceManager.GetString("Filter_PercentCompletePrefix", resourceCulture);
            }
        }
        
        internal static string Filter_Priority_Any {
            get {
                return ResourceManager.GetString("Filter_Priority_Any", resourceCulture);
            }
        }
        
        internal static string Filter_StartDate {
            get {
                return ResourceManager.GetString("Filter_StartDate", resourceCulture);
            }
        }
        
        internal static string Filter_Status {
            get {
                return ResourceManager.GetString("Filter_Status", resourceCulture);
            }
        }
        
        internal static string Filter_Title {
            get {
                return ResourceManager.GetString("Filter_Title", resourceCulture);
            }
        }
        
        internal static string Filter_URL {
            get {
                return ResourceManager.GetString("Filter_URL", resourceCulture);
            }
        }
        
        internal static string Filter_Value {
            get {
                return ResourceManager.GetString("Filter_Value", resourceCulture);
            }
        }
        
        internal static string Filter_YesNo_No {
            get {
                return ResourceManager.GetString("Filter_YesNo_No", resourceCulture);
            }
        }
        
        internal static string Filter_YesNo_Yes {
            get {
                return ResourceManager.GetString("Filter_YesNo_Yes", resourceCulture);
            }
        }
        
        internal static string FilterPriority_Title {
            get {
                return ResourceManager.GetString("FilterPriority_Title", resourceCulture);
            }
        }
        
        internal static string FilterPrompt_EnterNameOrEmail {
            get {
                return ResourceManager.GetString("FilterPrompt_EnterNameOrEmail", resourceCulture);
            }
        }
        
        internal static string FilterPrompt_PickDate {
            get {
                return ResourceManager.GetString("FilterPrompt_PickDate", resourceCulture);
            }
        }
        
        internal static string FilterPrompt_PickDateRange {
            get {
                return ResourceManager.GetString("FilterPrompt_PickDateRange", resourceCulture);
            }
        }
        
        internal static string FilterValue_AllFileTypes {
            get {
                return ResourceManager.GetString("FilterValue_AllFileTypes", resourceCulture);
            }
        }
        
        internal static string FilterValue_Anyone {
            get {
                return ResourceManager.GetString("FilterValue_Anyone", resourceCulture);
            }
        }
        
        internal static string FilterValue_Anyone_AssignedTo {
            get {
                return ResourceManager.GetString("FilterValue_Anyone_AssignedTo", resourceCulture);
            }
        }
        
        internal static string FilterValue_Anyone_CheckedOutBy {
            get {
                return ResourceManager.GetString("FilterValue_Anyone_CheckedOutBy", resourceCulture);
            }
        }
        
        internal static string FilterValue_Anyone_CreatedBy {
            get {
                return ResourceManager.GetString("FilterValue_Anyone_CreatedBy", resourceCulture);
            }
        }
        
        internal static string FilterValue_Anyone_ModifiedBy {
            get {
                return ResourceManager.GetString("FilterValue_Anyone_ModifiedBy", resourceCulture);
            }
        }
        
        internal static string FilterValue_AnyTime {
            get {
                return ResourceManager.GetString("FilterValue_AnyTime", resourceCulture);
            }
        }
        
        internal static string FilterValue_GeneralAny {
            get {
                return ResourceManager.GetString("FilterValue_GeneralAny", resourceCulture);
            }
        }
        
        internal static string FilterValue_Me_AssignedTo {
            get {
                return ResourceManager.GetString("FilterValue_Me_AssignedTo", resourceCulture);
            }
        }
        
        internal static string FilterValue_Me_CheckedOutBy {
            get {
                return ResourceManager.GetString("FilterValue_Me_CheckedOutBy", resourceCulture);
            }
        }
        
        internal static string FilterValue_Me_CreatedBy {
            get {
                return ResourceManager.GetString("FilterValue_Me_CreatedBy", resourceCulture);
            }
        }
        
        internal static string FilterValue_Me_General {
            get {
                return ResourceManager.GetString("FilterValue_Me_General", resourceCulture);
            }
        }
        
        internal static string FilterValue_Me_ModifiedBy {
            get {
                return ResourceManager.GetString("FilterValue_Me_ModifiedBy", resourceCulture);
            }
        }
        
        internal static string FormSCEdit_Caption {
            get {
                return ResourceManager.GetString("FormSCEdit_Caption", resourceCulture);
            }
        }
        
        internal static string FormSCEdit_DisplayNamePrompt {
            get {
                return ResourceManager.GetString("FormSCEdit_DisplayNamePrompt", resourceCulture);
            }
        }
        
        internal static string FormSCEdit_Header {
            get {
                return ResourceManager.GetString("FormSCEdit_Header", resourceCulture);
            }
        }
        
        internal static string FormSCEdit_TryWindowsCredentials {
            get {
                return ResourceManager.GetString("FormSCEdit_TryWindowsCredentials", resourceCulture);
            }
        }
        
        internal static string FormSCEdit_UrlPrompt {
            get {
                return ResourceManager.GetString("FormSCEdit_UrlPrompt", resourceCulture);
            }
        }
        
        internal static string General_ButtonCancel {
            get {
                return ResourceManager.GetString("General_ButtonCancel", resourceCulture);
            }
        }
        
        internal static string General_ButtonOK {
            get {
                return ResourceManager.GetString("General_ButtonOK", resourceCulture);
            }
        }
        
        internal static string General_SiteConnections {
            get {
                return ResourceManager.GetString("General_SiteConnections", resourceCulture);
            }
        }
        
        internal static string ItemIdentification {
            get {
                return ResourceManager.GetString("ItemIdentification", resourceCulture);
            }
        }
        
        internal static string ItemIdentificationDelim {
            get {
                return ResourceManager.GetString("ItemIdentificationDelim", resourceCulture);
            }
        }
        
        internal static string ItemType_Item {
            get {
                return ResourceManager.GetString("ItemType_Item", resourceCulture);
            }
        }
        
        internal static string ItemType_List {
            get {
                return ResourceManager.GetString("ItemType_List", resourceCulture);
            }
        }
        
        internal static string ItemType_MapPart {
            get {
                return ResourceManager.GetString("ItemType_MapPart", resourceCulture);
            }
        }
        
        internal static string ItemType_Property {
            get {
                return ResourceManager.GetString("ItemType_Property", resourceCulture);
            }
        }
        
        internal static string ItemType_Site {
            get {
                return ResourceManager.GetString("ItemType_Site", resourceCulture);
            }
        }
        
        internal static string ItemType_Task {
            get {
                return ResourceManager.GetString("ItemType_Task", resourceCulture);
            }
        }
        
        internal static string ItemType_View {
            get {
                return ResourceManager.GetString("ItemType_View", resourceCulture);
            }
        }
        
        internal static string KeywordsExcludes {
            get {
                return ResourceManager.GetString("KeywordsExcludes", resourceCulture);
            }
        }
        
        internal static string KeywordsIncludes {
            get {
                return ResourceManager.GetString("KeywordsIncludes", resourceCulture);
            }
        }
        
        internal static string LinkedTask_StdVariationTooltip {
            get {
                return ResourceManager.GetString("LinkedTask_StdVariationTooltip", resourceCulture);
            }
        }
        
        internal static string LinkedTopic_DeletedVariationTooltip {
            get {
                return ResourceManager.GetString("LinkedTopic_DeletedVariationTooltip", resourceCulture);
            }
        }
        
        internal static string LinkedTopicContext_Disconnect {
            get {
                return ResourceManager.GetString("LinkedTopicContext_Disconnect", resourceCulture);
            }
        }

        internal static string LinkedTopicContext_Refresh {
            get {
                return ResourceManager.GetString("LinkedTopicContext_Refresh", resourceCulture);
            }
        }

        internal static string LoginTypeNotSpecified {
            get {
                return ResourceManager.GetString("LoginTypeNotSpecified", resourceCulture);
            }
        }
        
        internal static string LoginTypeSharePointPrompt {
            get {
                return ResourceManager.GetString("LoginTypeSharePointPrompt", resourceCulture);
            }
        }
        
        internal static string LoginTypeStoredNameAndPassword {
            get {
                return ResourceManager.GetString("LoginTypeStoredNameAndPassword", resourceCulture);
            }
        }
        
        internal static string LoginTypeWindowsAuthentication {
            get {
                return ResourceManager.GetString("LoginTypeWindowsAuthentication", resourceCulture);
            }
        }
        
        internal static string MapPart_PropertyNameSC {
            get {
                return ResourceManager.GetString("MapPart_PropertyNameSC", resourceCulture);
            }
        }
        
        internal static string MapPartName_Calendar {
            get {
                return ResourceManager.GetString("MapPartName_Calendar", resourceCulture);
            }
        }
        
        internal static string MapPartName_Images {
            get {
                return ResourceManager.GetString("MapPartName_Images", resourceCulture);
            }
        }
        
        internal static string MapPartName_ImportCategories {
            get {
                return ResourceManager.GetString("MapPartName_ImportCategories", resourceCulture);
            }
        }
        
        internal static string MapPartName_ImportResources {
            get {
                return ResourceManager.GetString("MapPartName_ImportResources", resourceCulture);
            }
        }
        
        internal static string MapPartName_Issues {
            get {
                return ResourceManager.GetString("MapPartName_Issues", resourceCulture);
            }
        }
        
        internal static string MapPartName_SiteExplorer {
            get {
                return ResourceManager.GetString("MapPartName_SiteExplorer", resourceCulture);
            }
        }
        
        internal static string MapPartName_SPCustomList {
            get {
                return ResourceManager.GetString("MapPartName_SPCustomList", resourceCulture);
            }
        }
        
        internal static string MapPartName_SPDocuments {
            get {
                return ResourceManager.GetString("MapPartName_SPDocuments", resourceCulture);
            }
        }
        
        internal static string MapPartName_SPList {
            get {
                return ResourceManager.GetString("MapPartName_SPList", resourceCulture);
            }
        }
        
        internal static string MapPartName_SPSearch {
            get {
                return ResourceManager.GetString("MapPartName_SPSearch", resourceCulture);
            }
        }
        
        internal static string MapPartName_Tasks {
            get {
                return ResourceManager.GetString("MapPartName_Tasks", resourceCulture);
            }
        }
        
        internal static string MapParts_SharePointDirectory {
            get {
                return ResourceManager.GetString("MapParts_SharePointDirectory", resourceCulture);
            }
        }
        
        internal static string MapParts_WebServiceDirectory {
            get {
                return ResourceManager.GetString("MapParts_WebServiceDirectory", resourceCulture);
            }
        }
        
        internal static string Msg_AddNonAuthenticatedSite {
            get {
                return ResourceManager.GetString("Msg_AddNonAuthenticatedSite", resourceCulture);
            }
        }
        
        internal static string Msg_DuplicateUrls {
            get {
                return ResourceManager.GetString("Msg_DuplicateUrls", resourceCulture);
            }
        }
        
        internal static string Msg_EnterAValidUrl {
            get {
                return ResourceManager.GetString("Msg_EnterAValidUrl", resourceCulture);
            }
        }
        
        internal static string Msg_EnterSCName {
            get {
                return ResourceManager.GetString("Msg_EnterSCName", resourceCulture);
            }
        }
        
        internal static string Msg_EnterUniqueSCName {
            get {
                return ResourceManager.GetString("Msg_EnterUniqueSCName", resourceCulture);
            }
        }
        
        internal static string Msg_KeywordBlank {
            get {
                return ResourceManager.GetString("Msg_KeywordBlank", resourceCulture);
            }
        }
        
        internal static string Msg_KeywordInvalidChars {
            get {
                return ResourceManager.GetString("Msg_KeywordInvalidChars", resourceCulture);
            }
        }
        
        internal static string Msg_ListRetrievalCancelled {
            get {
                return ResourceManager.GetString("Msg_ListRetrievalCancelled", resourceCulture);
            }
        }
        
        internal static string Msg_NoSiteConnectionsToShare {
            get {
                return ResourceManager.GetString("Msg_NoSiteConnectionsToShare", resourceCulture);
            }
        }
        
        internal static string Msg_NoTopicSelected {
            get {
                return ResourceManager.GetString("Msg_NoTopicSelected", resourceCulture);
            }
        }
        
        internal static string Msg_RemoveSC {
            get {
                return ResourceManager.GetString("Msg_RemoveSC", resourceCulture);
            }
        }
        
        internal static string Msg_SelectSC {
            get {
                return ResourceManager.GetString("Msg_SelectSC", resourceCulture);
            }
        }
        
        internal static string Msg_UpdatingDashboardConnections {
            get {
                return ResourceManager.GetString("Msg_UpdatingDashboardConnections", resourceCulture);
            }
        }
        
        internal static string Msg1TaskSentToSp {
            get {
                return ResourceManager.GetString("Msg1TaskSentToSp", resourceCulture);
            }
        }
        
        internal static string MsgXTasksSentToSp {
            get {
                return ResourceManager.GetString("MsgXTasksSentToSp", resourceCulture);
            }
        }
        
        internal static string NoFoundLists {
            get {
                return ResourceManager.GetString("NoFoundLists", resourceCulture);
            }
        }
        
        internal static string Operation_ConvertDescrToRTF {
            get {
                return ResourceManager.GetString("Operation_ConvertDescrToRTF", resourceCulture);
            }
        }
        
        internal static string Operation_GetListItems {
            get {
                return ResourceManager.GetString("Operation_GetListItems", resourceCulture);
            }
        }
        
        internal static string Operation_GetSiteLists {
            get {
                return ResourceManager.GetString("Operation_GetSiteLists", resourceCulture);
            }
        }
        
        internal static string Operation_ItemCreate {
            get {
                return ResourceManager.GetString("Operation_ItemCreate", resourceCulture);
            }
        }
        
        internal static string Operation_ItemUpdate {
            get {
                return ResourceManager.GetString("Operation_ItemUpdate", resourceCulture);
            }
        }
        
        internal static string Operation_RefreshingListTopics {
            get {
                return ResourceManager.GetString("Operation_RefreshingListTopics", resourceCulture);
            }
        }
        
        internal static string Operation_RefreshingSiteTopics {
            get {
                return ResourceManager.GetString("Operation_RefreshingSiteTopics", resourceCulture);
            }
        }
        
        internal static string Operation_RefreshMapPart {
            get {
                return ResourceManager.GetString("Operation_RefreshMapPart", resourceCulture);
            }
        }
        
        internal static string Operation_RetrieveChoices {
            get {
                return ResourceManager.GetString("Operation_RetrieveChoices", resourceCulture);
            }
        }
        
        internal static string Operation_RetrieveMembers {
            get {
                return ResourceManager.GetString("Operation_RetrieveMembers", resourceCulture);
            }
        }
        
        internal static string Operation_RetrievingSPSchema {
            get {
                return ResourceManager.GetString("Operation_RetrievingSPSchema", resourceCulture);
            }
        }
        
        internal static string Operation_RetrievingSPViews {
            get {
                return ResourceManager.GetString("Operation_RetrievingSPViews", resourceCulture);
            }
        }
        
        internal static string Operation_SearchingSPSites {
            get {
                return ResourceManager.GetString("Operation_SearchingSPSites", resourceCulture);
            }
        }
        
        internal static string Operation_SendingTopicsToSP {
            get {
                return ResourceManager.GetString("Operation_SendingTopicsToSP", resourceCulture);
            }
        }
        
        internal static string Operation_TestConnection {
            get {
                return ResourceManager.GetString("Operation_TestConnection", resourceCulture);
            }
        }
        
        internal static string Operation_UpdateTopic {
            get {
                return ResourceManager.GetString("Operation_UpdateTopic", resourceCulture);
            }
        }
        
        internal static string Operation_UpdateTopicsFromQuery {
            get {
                return ResourceManager.GetString("Operation_UpdateTopicsFromQuery", resourceCulture);
            }
        }
        
        internal static string OperationErrorCount {
            get {
                return ResourceManager.GetString("OperationErrorCount", resourceCulture);
            }
        }
        
        internal static string OperationSummary_Failed {
            get {
                return ResourceManager.GetString("OperationSummary_Failed", resourceCulture);
            }
        }
        
        internal static string OptionPane_AboutBtn {
            get {
                return ResourceManager.GetString("OptionPane_AboutBtn", resourceCulture);
            }
        }
        
        internal static string OptionPane_DisplayOptionCollapsed {
            get {
                return ResourceManager.GetString("OptionPane_DisplayOptionCollapsed", resourceCulture);
            }
        }
        
        internal static string OptionPane_DisplayOptionExpanded {
            get {
                return ResourceManager.GetString("OptionPane_DisplayOptionExpanded", resourceCulture);
            }
        }
        
        internal static string OptionPane_DisplayOptionPrompt {
            get {
                return ResourceManager.GetString("OptionPane_DisplayOptionPrompt", resourceCulture);
            }
        }
        
        internal static string OptionPane_EnablePeriodicRefresh {
            get {
                return ResourceManager.GetString("OptionPane_EnablePeriodicRefresh", resourceCulture);
            }
        }
        
        internal static string OptionPane_ImportSites {
            get {
                return ResourceManager.GetString("OptionPane_ImportSites", resourceCulture);
            }
        }
        
        internal static string OptionPane_OpenModeEdit {
            get {
                return ResourceManager.GetString("OptionPane_OpenModeEdit", resourceCulture);
            }
        }
        
        internal static string OptionPane_OpenModePrompt {
            get {
                return ResourceManager.GetString("OptionPane_OpenModePrompt", resourceCulture);
            }
        }
        
        internal static string OptionPane_OpenModeView {
            get {
                return ResourceManager.GetString("OptionPane_OpenModeView", resourceCulture);
            }
        }
        
        internal static string OptionPane_RefreshInterval {
            get {
                return ResourceManager.GetString("OptionPane_RefreshInterval", resourceCulture);
            }
        }
        
        internal static string OptionPane_RefreshOnOpen {
            get {
                return ResourceManager.GetString("OptionPane_RefreshOnOpen", resourceCulture);
            }
        }
        
        internal static string OptionPane_SharePointSites {
            get {
                return ResourceManager.GetString("OptionPane_SharePointSites", resourceCulture);
            }
        }
        
        internal static string OptionPane_ShareSites {
            get {
                return ResourceManager.GetString("OptionPane_ShareSites", resourceCulture);
            }
        }
        
        internal static string OptionPane_TabTitle {
            get {
                return ResourceManager.GetString("OptionPane_TabTitle", resourceCulture);
            }
        }
        
        internal static string OptionPane_UpdateOnBrowserClose {
            get {
                return ResourceManager.GetString("OptionPane_UpdateOnBrowserClose", resourceCulture);
            }
        }
        
        internal static string Options_ChangeOpenSettingWarning {
            get {
                return ResourceManager.GetString("Options_ChangeOpenSettingWarning", resourceCulture);
            }
        }
        
        internal static string PercentCompleteRangeSummary {
            get {
                return ResourceManager.GetString("PercentCompleteRangeSummary", resourceCulture);
            }
        }
        
        internal static string PromptChooseSite {
            get {
                return ResourceManager.GetString("PromptChooseSite", resourceCulture);
            }
        }
        
        internal static string PromptCreateMapPartSCs {
            get {
                return ResourceManager.GetString("PromptCreateMapPartSCs", resourceCulture);
            }
        }
        
        internal static string Resources_LoadedFromSharePoint {
            get {
                return ResourceManager.GetString("Resources_LoadedFromSharePoint", resourceCulture);
            }
        }
        
        internal static string Resources_LoadingFromSharePoint {
            get {
                return ResourceManager.GetString("Resources_LoadingFromSharePoint", resourceCulture);
            }
        }
        
        internal static string Resources_LoadingFromSharePointDueToAuthentication {
            get {
                return ResourceManager.GetString("Resources_LoadingFromSharePointDueToAuthentication", resourceCulture);
            }
        }
        
        internal static string Resources_MMResourcesAreNotSupportedBySharePoint {
            get {
                return ResourceManager.GetString("Resources_MMResourcesAreNotSupportedBySharePoint", resourceCulture);
            }
        }
        
        internal static string Resources_MMResourcesNotFoundInSharePoint {
            get {
                return ResourceManager.GetString("Resources_MMResourcesNotFoundInSharePoint", resourceCulture);
            }
        }
        
        internal static string Resources_Ready {
            get {
                return ResourceManager.GetString("Resources_Ready", resourceCulture);
            }
        }
        
        internal static string Resources_SingleAssignment_Warning {
            get {
                return ResourceManager.GetString("Resources_SingleAssignment_Warning", resourceCulture);
            }
        }
        
        internal static string Resources_SPAssignedToColumn_NotFound {
            get {
                return ResourceManager.GetString("Resources_SPAssignedToColumn_NotFound", resourceCulture);
            }
        }
        
        internal static string Ribbon_Import_Menu_Label {
            get {
                return ResourceManager.GetString("Ribbon_Import_Menu_Label", resourceCulture);
            }
        }
        
        internal static string Ribbon_Management_Menu_Label {
            get {
                return ResourceManager.GetString("Ribbon_Management_Menu_Label", resourceCulture);
            }
        }
        
        internal static string Ribbon_Query_Menu_Label {
            get {
                return ResourceManager.GetString("Ribbon_Query_Menu_Label", resourceCulture);
            }
        }
        
        internal static string RibbonGroupQueriesName {
            get {
                return ResourceManager.GetString("RibbonGroupQueriesName", resourceCulture);
            }
        }

        internal static string RibbonGroupSendTasksToName {
            get {
                return ResourceManager.GetString("RibbonGroupSendTasksToName", resourceCulture);
            }
        }

        internal static string RibbonTab_Dashboard_Title {
            get {
                return ResourceManager.GetString("RibbonTab_Dashboard_Title", resourceCulture);
            }
        }
        
        internal static string RibbonTab_General_Title {
            get {
                return ResourceManager.GetString("RibbonTab_General_Title", resourceCulture);
            }
        }
        
        internal static string RibbonTab_Help_Title {
            get {
                return ResourceManager.GetString("RibbonTab_Help_Title", resourceCulture);
            }
        }
        
        internal static string RibbonTab_MainAccelerator {
            get {
                return ResourceManager.GetString("RibbonTab_MainAccelerator", resourceCulture);
            }
        }
        
        internal static string RibbonTab_MainTitle {
            get {
                return ResourceManager.GetString("RibbonTab_MainTitle", resourceCulture);
            }
        }
        
        internal static string RibbonTab_MapParts_Title {
            get {
                return ResourceManager.GetString("RibbonTab_MapParts_Title", resourceCulture);
            }
        }
        
        internal static string RibbonTab_SharePoint_Title {
            get {
                return ResourceManager.GetString("RibbonTab_SharePoint_Title", resourceCulture);
            }
        }
        
        internal static string SCColumnDisplayName {
            get {
                return ResourceManager.GetString("SCColumnDisplayName", resourceCulture);
            }
        }
        
        internal static string SCExport_InstructionsPart1 {
            get {
                return ResourceManager.GetString("SCExport_InstructionsPart1", resourceCulture);
            }
        }
        
        internal static string SCExport_InstructionsPart2 {
            get {
                return ResourceManager.GetString("SCExport_InstructionsPart2", resourceCulture);
            }
        }
        
        internal static string SCExport_InstructionsPart3 {
            get {
                return ResourceManager.GetString("SCExport_InstructionsPart3", resourceCulture);
            }
        }
        
        internal static string SCExportDialog_Caption {
            get {
                return ResourceManager.GetString("SCExportDialog_Caption", resourceCulture);
            }
        }
        
        internal static string SCExportEmail_Body1 {
            get {
                return ResourceManager.GetString("SCExportEmail_Body1", resourceCulture);
            }
        }
        
        internal static string SCExportEmail_Body2 {
            get {
                return ResourceManager.GetString("SCExportEmail_Body2", resourceCulture);
            }
        }
        
        internal static string SCExportEmail_Body3 {
            get {
                return ResourceManager.GetString("SCExportEmail_Body3", resourceCulture);
            }
        }
        
        internal static string SCExportEmail_Body4 {
            get {
                return ResourceManager.GetString("SCExportEmail_Body4", resourceCulture);
            }
        }
        
        internal static string SCExportEmail_Body5 {
            get {
                return ResourceManager.GetString("SCExportEmail_Body5", resourceCulture);
            }
        }
        
        internal static string SCExportEmail_Body6 {
            get {
                return ResourceManager.GetString("SCExportEmail_Body6", resourceCulture);
            }
        }
        
        internal static string SCExportEmail_Subject {
            get {
                return ResourceManager.GetString("SCExportEmail_Subject", resourceCulture);
            }
        }
        
        internal static string SCFileDialogFilter {
            get {
                return ResourceManager.GetString("SCFileDialogFilter", resourceCulture);
            }
        }
        
        internal static string SCImportDialog_Caption {
            get {
                return ResourceManager.GetString("SCImportDialog_Caption", resourceCulture);
            }
        }
        
        internal static string SendToSPKeyTip {
            get {
                return ResourceManager.GetString("SendToSPKeyTip", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_MainBtnTitle {
            get {
                return ResourceManager.GetString("SendToSPRibbon_MainBtnTitle", resourceCulture);
            }
        }

        internal static string SendToSPRibbon_MainBtnTooltipPt1 {
            get {
                return ResourceManager.GetString("SendToSPRibbon_MainBtnTooltipPt1", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_MainBtnTooltipPt2 {
            get {
                return ResourceManager.GetString("SendToSPRibbon_MainBtnTooltipPt2", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_MainBtnTooltipShort {
            get {
                return ResourceManager.GetString("SendToSPRibbon_MainBtnTooltipShort", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_RefreshAllBtnHotkey {
            get {
                return ResourceManager.GetString("SendToSPRibbon_RefreshAllBtnHotkey", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_RefreshAllBtnTitle {
            get {
                return ResourceManager.GetString("SendToSPRibbon_RefreshAllBtnTitle", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_RefreshSelectedBtnHotkey {
            get {
                return ResourceManager.GetString("SendToSPRibbon_RefreshSelectedBtnHotkey", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_RefreshSelectedBtnTitle {
            get {
                return ResourceManager.GetString("SendToSPRibbon_RefreshSelectedBtnTitle", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_SendBtnTitle {
            get {
                return ResourceManager.GetString("SendToSPRibbon_SendBtnTitle", resourceCulture);
            }
        }
        
        internal static string SendToSPRibbon_SendHotKey {
            get {
                return ResourceManager.GetString("SendToSPRibbon_SendHotKey", resourceCulture);
            }
        }
        
        internal static string SharePointMapPart {
            get {
                return ResourceManager.GetString("SharePointMapPart", resourceCulture);
            }
        }
        
        internal static string SiteConnections_Add {
            get {
                return ResourceManager.GetString("SiteConnections_Add", resourceCulture);
            }
        }
        
        internal static string SiteConnections_Delete {
            get {
                return ResourceManager.GetString("SiteConnections_Delete", resourceCulture);
            }
        }
        
        internal static string SiteConnections_Edit {
            get {
                return ResourceManager.GetString("SiteConnections_Edit", resourceCulture);
            }
        }
        
        internal static string SiteConnections_HeaderName {
            get {
                return ResourceManager.GetString("SiteConnections_HeaderName", resourceCulture);
            }
        }
        
        internal static string SiteConnections_HeaderUrl {
            get {
                return ResourceManager.GetString("SiteConnections_HeaderUrl", resourceCulture);
            }
        }
        
        internal static string SiteListMarkerGroupName {
            get {
                return ResourceManager.GetString("SiteListMarkerGroupName", resourceCulture);
            }
        }
        
        internal static string SPListSelector_ListHeader {
            get {
                return ResourceManager.GetString("SPListSelector_ListHeader", resourceCulture);
            }
        }
        
        internal static string SPListSelector_SiteHeader {
            get {
                return ResourceManager.GetString("SPListSelector_SiteHeader", resourceCulture);
            }
        }
        
        internal static string SPListSelector_TypeHeader {
            get {
                return ResourceManager.GetString("SPListSelector_TypeHeader", resourceCulture);
            }
        }
        
        internal static string SPListSelector_ViewHeader {
            get {
                return ResourceManager.GetString("SPListSelector_ViewHeader", resourceCulture);
            }
        }
        
        internal static string SPListViewBrowser_ChooseSite {
            get {
                return ResourceManager.GetString("SPListViewBrowser_ChooseSite", resourceCulture);
            }
        }
        
        internal static string SPListViewBrowser_ChooseView {
            get {
                return ResourceManager.GetString("SPListViewBrowser_ChooseView", resourceCulture);
            }
        }
        
        internal static string SPListViewBrowser_ListPromptWithType {
            get {
                return ResourceManager.GetString("SPListViewBrowser_ListPromptWithType", resourceCulture);
            }
        }
        
        internal static string SPListViewBrowser_Prompt {
            get {
                return ResourceManager.GetString("SPListViewBrowser_Prompt", resourceCulture);
            }
        }
        
        internal static string SPMapPartEditCaption {
            get {
                return ResourceManager.GetString("SPMapPartEditCaption", resourceCulture);
            }
        }
        
        internal static string SPMapPartRemovePropertiesCaption {
            get {
                return ResourceManager.GetString("SPMapPartRemovePropertiesCaption", resourceCulture);
            }
        }
        
        internal static string SPModeless_Caption {
            get {
                return ResourceManager.GetString("SPModeless_Caption", resourceCulture);
            }
        }
        
        internal static string SPModeless_ErrMsgPriorityOutOfRange {
            get {
                return ResourceManager.GetString("SPModeless_ErrMsgPriorityOutOfRange", resourceCulture);
            }
        }
        
        internal static string SPValue_IssueStatus_Active {
            get {
                return ResourceManager.GetString("SPValue_IssueStatus_Active", resourceCulture);
            }
        }
        
        internal static string SPValue_IssueStatus_Closed {
            get {
                return ResourceManager.GetString("SPValue_IssueStatus_Closed", resourceCulture);
            }
        }
        
        internal static string SPValue_IssueStatus_Resolved {
            get {
                return ResourceManager.GetString("SPValue_IssueStatus_Resolved", resourceCulture);
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string String2 {
            get {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }
        
        internal static string Summary_EnterName_Header {
            get {
                return ResourceManager.GetString("Summary_EnterName_Header", resourceCulture);
            }
        }
        
        internal static string Summary_Filter_Header {
            get {
                return ResourceManager.GetString("Summary_Filter_Header", resourceCulture);
            }
        }
        
        internal static string Summary_Filter_Keywords {
            get {
                return ResourceManager.GetString("Summary_Filter_Keywords", resourceCulture);
            }
        }
        
        internal static string Summary_Filter_None {
            get {
                return ResourceManager.GetString("Summary_Filter_None", resourceCulture);
            }
        }
        
        internal static string Summary_ListType_Header {
            get {
                return ResourceManager.GetString("Summary_ListType_Header", resourceCulture);
            }
        }
        
        internal static string Summary_ListTypes_Header {
            get {
                return ResourceManager.GetString("Summary_ListTypes_Header", resourceCulture);
            }
        }
        
        internal static string Summary_SelectLists_Header {
            get {
                return ResourceManager.GetString("Summary_SelectLists_Header", resourceCulture);
            }
        }
        
        internal static string Summary_Sites_Header {
            get {
                return ResourceManager.GetString("Summary_Sites_Header", resourceCulture);
            }
        }
        
        internal static string Tag_Categories {
            get {
                return ResourceManager.GetString("Tag_Categories", resourceCulture);
            }
        }
        
        internal static string Test2 {
            get {
                return ResourceManager.GetString("Test2", resourceCulture);
            }
        }
        
        internal static string TopicPropertyName_Notes {
            get {
                return ResourceManager.GetString("TopicPropertyName_Notes", resourceCulture);
            }
        }
        
        internal static string TopicPropertyName_Title {
            get {
                return ResourceManager.GetString("TopicPropertyName_Title", resourceCulture);
            }
        }
        
        internal static string TopicTitle_NoMatches {
            get {
                return ResourceManager.GetString("TopicTitle_NoMatches", resourceCulture);
            }
        }
        
        internal static string GALVOMEXCopyRight {
            get {
                return ResourceManager.GetString("GALVOMEXCopyRight", resourceCulture);
            }
        }
        
        internal static string UndoCaption_AssignBusTopic {
            get {
                return ResourceManager.GetString("UndoCaption_AssignBusTopic", resourceCulture);
            }
        }
        
        internal static string UndoCaption_DisconnectFromSP {
            get {
                return ResourceManager.GetString("UndoCaption_DisconnectFromSP", resourceCulture);
            }
        }
        
        internal static string UndoCaption_RefreshList {
            get {
                return ResourceManager.GetString("UndoCaption_RefreshList", resourceCulture);
            }
        }
        
        internal static string UndoCaption_RefreshMapPart {
            get {
                return ResourceManager.GetString("UndoCaption_RefreshMapPart", resourceCulture);
            }
        }
        
        internal static string UndoCaption_StoreSharePointSettings {
            get {
                return ResourceManager.GetString("UndoCaption_StoreSharePointSettings", resourceCulture);
            }
        }
        
        internal static string UndoCaption_TopicDelete {
            get {
                return ResourceManager.GetString("UndoCaption_TopicDelete", resourceCulture);
            }
        }
        
        internal static string UndoCaption_UpdateTopicVariation {
            get {
                return ResourceManager.GetString("UndoCaption_UpdateTopicVariation", resourceCulture);
            }
        }
        
        internal static string VariationResultToolTip_Error {
            get {
                return ResourceManager.GetString("VariationResultToolTip_Error", resourceCulture);
            }
        }
        
        internal static string VariationToolTip_Busy {
            get {
                return ResourceManager.GetString("VariationToolTip_Busy", resourceCulture);
            }
        }
        
        internal static string VariationToolTip_Cancelled {
            get {
                return ResourceManager.GetString("VariationToolTip_Cancelled", resourceCulture);
            }
        }
        
        internal static string VariationToolTip_Deleted {
            get {
                return ResourceManager.GetString("VariationToolTip_Deleted", resourceCulture);
            }
        }
        
        internal static string VariationToolTip_Error {
            get {
                return ResourceManager.GetString("VariationToolTip_Error", resourceCulture);
            }
        }
        
        internal static string VariationToolTip_Waiting {
            get {
                return ResourceManager.GetString("VariationToolTip_Waiting", resourceCulture);
            }
        }
        
        internal static string VersionFormat {
            get {
                return ResourceManager.GetString("VersionFormat", resourceCulture);
            }
        }
        
        internal static string WelcomeMapName {
            get {
                return ResourceManager.GetString("WelcomeMapName", resourceCulture);
            }
        }
        
        internal static string Wiz_ApplySearchToServers {
            get {
                return ResourceManager.GetString("Wiz_ApplySearchToServers", resourceCulture);
            }
        }
        
        internal static string Wiz_Cancel {
            get {
                return ResourceManager.GetString("Wiz_Cancel", resourceCulture);
            }
        }
        
        internal static string Wiz_CaptionFormat {
            get {
                return ResourceManager.GetString("Wiz_CaptionFormat", resourceCulture);
            }
        }
        
        internal static string Wiz_ContentSearch_KeywordInstructions {
            get {
                return ResourceManager.GetString("Wiz_ContentSearch_KeywordInstructions", resourceCulture);
            }
        }
        
        internal static string Wiz_ContentSearchServerNote {
            get {
                return ResourceManager.GetString("Wiz_ContentSearchServerNote", resourceCulture);
            }
        }
        
        internal static string Wiz_DefineFilter_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_DefineFilter_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_DefineFilter_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_DefineFilter_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_EnterMapPartname {
            get {
                return ResourceManager.GetString("Wiz_EnterMapPartname", resourceCulture);
            }
        }
        
        internal static string Wiz_EnterName_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_EnterName_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_EnterName_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_EnterName_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_EnterSiteUrl {
            get {
                return ResourceManager.GetString("Wiz_EnterSiteUrl", resourceCulture);
            }
        }
        
        internal static string Wiz_Finish {
            get {
                return ResourceManager.GetString("Wiz_Finish", resourceCulture);
            }
        }
        
        internal static string Wiz_ImagesSearch_KeywordInstructions {
            get {
                return ResourceManager.GetString("Wiz_ImagesSearch_KeywordInstructions", resourceCulture);
            }
        }
        
        internal static string Wiz_IncludeSubSites_Warning {
            get {
                return ResourceManager.GetString("Wiz_IncludeSubSites_Warning", resourceCulture);
            }
        }
        
        internal static string Wiz_Next {
            get {
                return ResourceManager.GetString("Wiz_Next", resourceCulture);
            }
        }
        
        internal static string Wiz_Previous {
            get {
                return ResourceManager.GetString("Wiz_Previous", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewAll_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_ReviewAll_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewAll_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_ReviewAll_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewListViews_HeaderList {
            get {
                return ResourceManager.GetString("Wiz_ReviewListViews_HeaderList", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewListViews_HeaderSite {
            get {
                return ResourceManager.GetString("Wiz_ReviewListViews_HeaderSite", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewListViews_HeaderView {
            get {
                return ResourceManager.GetString("Wiz_ReviewListViews_HeaderView", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewListViews_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_ReviewListViews_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewListViews_RemoveList {
            get {
                return ResourceManager.GetString("Wiz_ReviewListViews_RemoveList", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewListViews_SelectAnother {
            get {
                return ResourceManager.GetString("Wiz_ReviewListViews_SelectAnother", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewListViews_SelectedLists {
            get {
                return ResourceManager.GetString("Wiz_ReviewListViews_SelectedLists", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewListViews_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_ReviewListViews_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewSites_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_ReviewSites_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_ReviewSites_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_ReviewSites_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectLists_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectLists_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectLists_Prompt {
            get {
                return ResourceManager.GetString("Wiz_SelectLists_Prompt", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectLists_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectLists_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListType_Announcements {
            get {
                return ResourceManager.GetString("Wiz_SelectListType_Announcements", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListType_Calendar {
            get {
                return ResourceManager.GetString("Wiz_SelectListType_Calendar", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListType_Custom {
            get {
                return ResourceManager.GetString("Wiz_SelectListType_Custom", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListType_Docs {
            get {
                return ResourceManager.GetString("Wiz_SelectListType_Docs", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListType_Images {
            get {
                return ResourceManager.GetString("Wiz_SelectListType_Images", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListType_Issues {
            get {
                return ResourceManager.GetString("Wiz_SelectListType_Issues", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListType_Links {
            get {
                return ResourceManager.GetString("Wiz_SelectListType_Links", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListType_Tasks {
            get {
                return ResourceManager.GetString("Wiz_SelectListType_Tasks", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListView_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectListView_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectListView_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectListView_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_AddNew {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_AddNew", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_EnterNewAddress {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_EnterNewAddress", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_IncludeSubsites {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_IncludeSubsites", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_IncludeSubsitesWarning {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_IncludeSubsitesWarning", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_Prompt {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_Prompt", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_SCLastConnectionHeader {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_SCLastConnectionHeader", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_SCNameHeader {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_SCNameHeader", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_SearchAllServerSites {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_SearchAllServerSites", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectMultipleSites_SearchSelectedSites {
            get {
                return ResourceManager.GetString("Wiz_SelectMultipleSites_SearchSelectedSites", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectSite_Prompt {
            get {
                return ResourceManager.GetString("Wiz_SelectSite_Prompt", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectSite_UsesDashConnections {
            get {
                return ResourceManager.GetString("Wiz_SelectSite_UsesDashConnections", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectSites_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectSites_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectSites_NewSite {
            get {
                return ResourceManager.GetString("Wiz_SelectSites_NewSite", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectSites_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectSites_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectType_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectType_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectType_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectType_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectTypes_LongTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectTypes_LongTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_SelectTypes_ShortTitle {
            get {
                return ResourceManager.GetString("Wiz_SelectTypes_ShortTitle", resourceCulture);
            }
        }
        
        internal static string Wiz_StageEnterName_Tasks {
            get {
                return ResourceManager.GetString("Wiz_StageEnterName_Tasks", resourceCulture);
            }
        }
        
        internal static string Wiz_StageSelectSite_LastConnectedDateFormat {
            get {
                return ResourceManager.GetString("Wiz_StageSelectSite_LastConnectedDateFormat", resourceCulture);
            }
        }
    }
}
