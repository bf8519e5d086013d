namespace Elnerex.MindManager.Interop
{
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Indicates which dynamic menu (context menu, ribbon tab, etc) is being displayed.
    /// </summary>
    [TypeIdentifier("1E1D4AF9-6640-49C1-A33B-8CE8B47C9785", "Elnerex.MindManager.Interop.MmDynamicMenu")]
    public enum MmDynamicMenu
    {
        /// <summary>
        /// No dynamic menu being displayed.
        /// </summary>
        mmDynamicMenuNone = 0x00000000,

        /// <summary>
        /// <strong>File</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuFile = 0x00000001,

        /// <summary>
        /// <strong>Send To</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuSendTo = 0x00000002,

        /// <summary>
        /// <strong>Edit</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuEdit = 0x00000003,

        /// <summary>
        /// <strong>Clear</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuClear = 0x00000004,

        /// <summary>
        /// <strong>Select</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuSelect = 0x00000005,

        /// <summary>
        /// <strong>View</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuView = 0x00000006,

        /// <summary>
        /// <strong>Insert</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuInsert = 0x00000007,

        /// <summary>
        /// <strong>Format</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuFormat = 0x00000008,

        /// <summary>
        /// <strong>Style</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuStyle = 0x00000009,

        /// <summary>
        /// <strong>Map Marker</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuMapMarker = 0x0000000A,

        /// <summary>
        /// <strong>Tools</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuTools = 0x0000000B,

        /// <summary>
        /// <strong>Macros</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuMacros = 0x0000000C,

        /// <summary>
        /// <strong>Actions</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuActions = 0x0000000D,

        /// <summary>
        /// <strong>Filter</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuFilter = 0x0000000E,

        /// <summary>
        /// <strong>Window</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuWindow = 0x0000000F,

        /// <summary>
        /// <strong>Help</strong> menu (prior to V12)
        /// </summary>
        mmDynamicMenuHelp = 0x00000010,

        /// <summary>
        /// Topic context menu.
        /// </summary>
        mmDynamicMenuContextTopic = 0x00000011,

        /// <summary>
        /// Boundary context menu.
        /// </summary>
        mmDynamicMenuContextBoundary = 0x00000012,

        /// <summary>
        /// Relationship context menu.
        /// </summary>
        mmDynamicMenuContextRelationship = 0x00000013,

        /// <summary>
        /// Notes context menu.
        /// </summary>
        mmDynamicMenuContextNotes = 0x00000014,

        /// <summary>
        /// Map part context menu. 
        /// </summary>
        mmDynamicMenuContextMapPart = 0x00000015,

        /// <summary>
        /// Map background context menu. 
        /// </summary>
        mmDynamicMenuContextMapBackground = 0x00000016,

        /// <summary>
        /// Slide tab context menu.
        /// </summary>
        mmDynamicMenuContextMdiTab = 0x00000017,

        /// <summary>
        /// Topic tag context menu.
        /// </summary>
        mmDynamicMenuTopic = 0x00000018,

        /// <summary>
        /// Start tab New Maps menu.
        /// </summary>
        mmDynamicMenuFileNew = 0x00000019,

        /// <summary>
        /// Start tab Open Maps menu.
        /// </summary>
        mmDynamicMenuFileOpen = 0x0000001A,

        /// <summary>
        /// <strong>Import</strong> menu.
        /// </summary>
        mmDynamicMenuImport = 0x0000001B,

        /// <summary>
        /// <strong>Export</strong> menu.
        /// </summary>
        mmDynamicMenuExport = 0x0000001C,
        
        /// <summary>
        /// Map part library context menu. 
        /// </summary>
        mmDynamicMenuContextLibraryMapPart = 0x0000001D,
       
        /// <summary>
        /// Save As menu.
        /// </summary>
        mmDynamicMenuFileSaveAs = 0x0000001E,

        /// <summary>
        /// Prepare menu.
        /// </summary>
        mmDynamicMenuFilePrepare = 0x0000001F,

        /// <summary>
        /// Prepare menu.
        /// </summary>
        /// <remarks>This is deprecated.
        /// For future compatibility, consider using <see cref="mmDynamicMenuFilePrepare"/>, which has the same value.</remarks>
        mmDynamicMenuFileInfo = 0x0000001F,

        /// <summary>
        /// Send menu.
        /// </summary>
        mmDynamicMenuFileSend = 0x00000020,

        /// <summary>
        /// Home tab Paste menu.
        /// </summary>
        mmDynamicMenuRibbonPaste = 0x00000021,

        /// <summary>
        /// Home tab Copy menu.
        /// </summary>
        mmDynamicMenuRibbonCopy = 0x00000022,

        /// <summary>
        /// Home tab Topic menu.
        /// </summary>
        mmDynamicMenuRibbonTopic = 0x00000023,

        /// <summary>
        /// Home tab Hyperlink menu.
        /// </summary>
        mmDynamicMenuRibbonHyperlink = 0x00000024,

        /// <summary>
        /// Home tab Detail menu.
        /// </summary>
        mmDynamicMenuRibbonDetail = 0x00000025,

        /// <summary>
        /// Home tab Find menu.
        /// </summary>
        mmDynamicMenuRibbonFind = 0x00000026,

        /// <summary>
        /// Home tab Map View menu.
        /// </summary>
        mmDynamicMenuRibbonMapView = 0x00000027,

        /// <summary>
        /// Home tab Show/Hide menu.
        /// </summary>
        mmDynamicMenuRibbonShowHide = 0x00000028,

        /// <summary>
        /// Home tab Image menu.
        /// </summary>
        mmDynamicMenuRibbonImage = 0x00000029,

        /// <summary>
        /// Home tab Attachment menu.
        /// </summary>
        mmDynamicMenuRibbonAttachment = 0x0000002A,

        /// <summary>
        /// Home tab Alert menu.
        /// </summary>
        mmDynamicMenuRibbonAlert = 0x0000002B,

        /// <summary>
        /// Task context menu.
        /// </summary>
        mmDynamicMenuContextTaskInfo = 0x0000002C,

        /// <summary>
        /// Text Markers context menu.
        /// </summary>
        mmDynamicMenuContextTextMarkers = 0x0000002D,

        /// <summary>
        /// Comments context menu.
        /// </summary>
        mmDynamicMenuContextComments = 0x0000002E,

        /// <summary>
        /// Bookmark context menu.
        /// </summary>
        mmDynamicMenuContextBookmark = 0x0000002F,

        /// <summary>
        /// Label context menu.
        /// </summary>
        mmDynamicMenuContextLabel = 0x00000030,

        /// <summary>
        /// Alert context menu.
        /// </summary>
        mmDynamicMenuContextAlert = 0x00000031,

        /// <summary>
        /// Attachment context menu.
        /// </summary>
        mmDynamicMenuContextAttachment = 0x00000032,

        /// <summary>
        /// Hyperlink context menu.
        /// </summary>
        mmDynamicMenuContextHyperlink = 0x00000033,

        /// <summary>
        /// Print menu.
        /// </summary>
        mmDynamicMenuFilePrint = 0x00000034,

        /// <summary>
        /// Catalyst menu.
        /// </summary>
        mmDynamicMenuFileCatalyst = 0x00000035,

        /// <summary>
        /// Help menu.
        /// </summary>
        mmDynamicMenuFileHelp = 0x00000036,

        /// <summary>
        /// Share menu.
        /// </summary>
        mmDynamicMenuFileShare = 0x00000037,

        /// <summary>
        /// Tasks - PDF menu.
        /// </summary>
        mmDynamicMenuFilePDF = 0x00000038,

        /// <summary>
        /// Tasks - File Format menu.
        /// </summary>
        mmDynamicMenuFileExportBottom = 0x00000039,

        /// <summary>
        /// Home tab Slides menu.
        /// </summary>
        mmDynamicMenuRibbonSlides = 0x0000003A,

        /// <summary>
        /// MDI tab Slides menu.
        /// </summary>
        mmDynamicMenuContextSlides = 0x0000003B,

        /// <summary>
        /// Tasks - Save menu.
        /// </summary>
        mmDynamicMenuFileSave = 0x0000003C,

        /// <summary>
        /// Tasks - Insert File menu.
        /// </summary>
        mmDynamicMenuImportBottom = 0x0000003D,

        /// <summary>
        /// Hyperlink context menu.
        /// </summary>
        mmDynamicMenuContextHyperlinkOpen = 0x0000003E,

        /// <summary>
        /// Tasks - More menu.
        /// </summary>
        mmDynamicMenuSendToBottom = 0x0000003F,

        /// <summary>
        /// Home tab Send menu.
        /// </summary>
        mmDynamicMenuRibbonSend = 0x00000040,

        /// <summary>
        /// Home tab Export menu.
        /// </summary>
        mmDynamicMenuRibbonExport = 0x00000041,

        /// <summary>
        /// Background objects context menu.
        /// </summary>
        mmDynamicMenuContextBackgroundObject = 0x00000042,

        /// <summary>
        /// The first enum value.
        /// </summary>
        MM_DYNAMIC_MENU_LOWER_ENUM = mmDynamicMenuNone,

        /// <summary>
        /// The last enum value.
        /// </summary>
        MM_DYNAMIC_MENU_UPPER_ENUM = mmDynamicMenuContextBackgroundObject
    }
}
