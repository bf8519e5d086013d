using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using System.Runtime.InteropServices.ComTypes;
using InteropApplication = Elnerex.MindManager.Interop.Application;

[assembly: CLSCompliant(false)]
namespace MindManagerViewer
{
    #region DELEGATES
    /// <summary>
    /// Handlers receive no arguments. Read IViewer.BrowserURL to find which URL finished loading.
    /// </summary>
    public delegate void BrowserUrlLoadedEventHandler();

    #endregion
	#region INTERFACE_IBrowser
	/// <summary>
	/// This Interface is used to interact with the Web Browser
	/// </summary>
	[ComVisible(true)]
	[CLSCompliant(false)]
    public interface IViewer
	{
		// This event fires when the browser pane has been loaded.
        event BrowserUrlLoadedEventHandler BrowserUrlLoaded;

		// This method opens the browser pane in Mindmanager if it's closed
		void OpenViewerPane();
		
		// This method closes the browser pane in Mindmanager if it's open
		void CloseViewerPane();

		// This property returns a boolean indicating whether the Browser Pane is currently open or not.
		bool IsViewerPaneOpen { get; }

		// This string specifies the URL loaded in the web browser in the Browser Pane
		string BrowserURL { get; }
		
		// Open a file in an editable view. The file can be from the local file system or a URL.
		// If strPath contains a valid Connect document. Then if it's
		// rooted to a valid Connect workspace the Document will be retrieved and shown in editable view
		// if it's rooted to a Invalid workspace the Document will be retrieved to read-only mode
		// also there'll be a WARNING message on the top of the view to synchronize the workspace. 
		void EditDocument(string strPath);

		// This method closes any open document in the Browser Pane
		void CloseDocument();

		// View a document, either in the default PDF or HTML viewer, or by opening a connect viewer workspace if needed
		// Causes Bole editing to be unavailable - use EditDocument to support that.
		void ViewDocument(string strPath);

        // Check out a document from a connect server and show it in an editable view.
        // Similar to EditDocument but takes an MJC file as a parameter.
        // There must be an existing workspace associated with the MJC file.
        // If there is a document in the workspace then it will be updated with the new documents from the MJC. 
        // However, if the document in the workspace is checked out then it will not be updated with the new one.
        // If there is no document in the workspace then it will be retrieved.
        // Also it's possible to get WARNING message on the top of the view and the following dialog to synchronize the workspace.
        // If a document has been retrieved as a result of editConnectDocument;
        // then attempting to open an HTML document that involves navigation
        // (e.g. a page with links or a frame set) may fail because while no
        // connect metadata will appear in the mjc about the HTML document itself the HTML document
        // needs to reference other documents that are not described in the MJC.
        void EditConnectDocument(string mjcPath);

		// Check out a document from a connect server and show it in an editable view.
		void ViewConnectDocument(string mjcPath);
		
		// open default Helio page
		void OpenHomeURL();

		// stop loading the current web page
		void StopBrowsing();

		// refreh the current web page
		void RefreshPage();

		// check if the IE warning message has been disabled
		bool IsIEWarningEnabled();
		
		// enable the warning message
		void EnableIEWarning();
		
		// disable the warning message
		void DisableIEWarning();

		// Flag to indicate whether attachments should automatically show
		// in the viewer. This flag is used in the context menu handlers for links.
		bool AutoViewAttachments { get; set; }

		// Flag to indicate whether hyperlinks should automatically show
		// in the viewer. This flag is used in the context menu handlers for links.
		bool AutoViewHyperlinks { get; set; }

		// Attempt to open the first hyperlink in this topic in the Browser. Throws an exception if that fails.
		void SelectHyperlink(Topic topic);

		// Attempt to open the FIRST attachment with the given index in this topic in the Browser. Throws an exception if that fails.
		void SelectAttachment(Topic topic, int attachmentIndex);
	}

	#endregion
    #region IUTILITY
	/// <summary>
	/// A helper interface because ITopic will not provide the IUtility interface
	/// </summary>
	internal interface IUtility
	{
        /// <summary>
        /// The add-in uses this internal contract to wire itself into the host application. It is
        /// invisible to COM and to other assemblies, so it can change without breaking external
        /// callers.
        /// </summary>
        void AddBrowserPane(InteropApplication app);
		/// <summary>
		/// This holds the same host object that the Add methods receive as a parameter.
		/// </summary>
		Elnerex.MindManager.Interop.Application App { get; set; }
		void AddDocumentActivatedEventHandler(InteropApplication app);
        void AddDocumentAddedEventHandler(InteropApplication app);
        void AddDocumentClosedEventHandler(InteropApplication app);
        void AddDocumentObjectActivatedEventHandler(InteropApplication app);
        void AddDocumentOpenedEventHandler(InteropApplication app);
        void AddDocumentSavedEventHandler(InteropApplication app);
        void AddToolbarIcons(InteropApplication app);
		void AddTopicClickedEventHandler(InteropApplication app);
		/// <summary>
		/// This should undo the handlers registered by the Add methods, so keep the two sides in
		/// step when adding an event.
		/// </summary>
		void Disconnect();
		void ExtractIcons(InteropApplication app);
		/// <summary>
		/// This returns an array, not a lazy sequence. The whole link set is collected at the call.
		/// </summary>
		BrowserLink[] GetAllLinks();
		/// <summary>
		/// This is typed as object, unlike App. Callers must cast the result.
		/// </summary>
		object GetApplication();
	}
	#endregion IUTILITY
	#region ENUM_DOCTYPE
	/// <summary>
	/// Members take implicit values from 0 in declaration order, so WebDocument is 0 and
	/// MSPowerpointDocument is 8. Inserting a member shifts the values of every member after it, so
	/// add new ones at the end.
	/// </summary>
	public enum DocType
	{
		/// <summary>
		/// Undefined and NoExtension are different states. Keep them distinct when classifying a
		/// path.
		/// </summary>
		WebDocument, MindManagerDocument, Undefined, NoExtension,
		MSWordDocument, MSExcelDocument, MSAccessDocument, MSVisioDocument, MSPowerpointDocument,
		None, BitMapImageFile, GIFImageFile, JPGImageFile, PDFDocument, RTFDocument, TextDocument, OFFICEOpenXMLDocument
	}

	#endregion ENUM_DOCTYPE
	#region ENUM_BROWSERLINKTYPE
	// Enumerated value used when reading the RegistryKey which stores user preferences
	// on which browser pane should be used to show links that have been clicked
	public enum BrowserLinkType { HyperLink, Attachment };
	#endregion

	#region WDWORDFORMAT
	/// <summary>
	/// Every member has an explicit value and the list is not in numeric order. Any value passed on
	/// must keep its number, so edit numbers, not positions. Members share values: 1 for the two
	/// template names and 7 for the encoded and Unicode text names.
	/// </summary>
	public enum WdWordFormat
	{
		wdFormatDocument = 0,
		wdFormatDOSText = 4,
		wdFormatDOSTextLineBreaks = 5,
		wdFormatEncodedText = 7,
		wdFormatFilteredHTML = 10,
		wdFormatHTML = 8,
		wdFormatRTF = 6,
		wdFormatTemplate = 1,
		wdFormatText = 2,
		wdFormatTextLineBreaks = 3,
		/// <summary>
		/// This shares the value 7 with wdFormatEncodedText, so converting 7 back to a name cannot
		/// tell the two apart. Don't use this enum as a switch key or a reverse lookup for these
		/// members.
		/// </summary>
		wdFormatUnicodeText = 7,
		wdFormatWebArchive = 9,
		wdFormatXML = 11,
		wdFormatDocumentDefault = 16,
		wdFormatPDF = 17,
		/// <summary>
		/// This is an alias of wdFormatTemplate (both are 1). Two names for one value is legal in
		/// C# and is kept here on purpose.
		/// </summary>
		wdFormatTemplate97 = 1,
		wdFormatXMLDocument = 12,
		wdFormatXMLDocumentMacroEnabled = 13,
		wdFormatXMLTemplate = 14,
		wdFormatXMLTemplateMacroEnabled = 15,
		wdFormatXPS = 18,
	}
	#endregion

}
