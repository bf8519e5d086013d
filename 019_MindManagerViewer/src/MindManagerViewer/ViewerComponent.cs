/*
 * Hosts a web viewer pane inside the host mind-mapping application and sends clicks on topic
 * hyperlinks and attachments to it instead of the host's own opener. The constructor gathers the
 * application helper, link manager and ribbon manager. Initialize must run next: it extracts icons
 * into a temp folder, embeds the ViewerForm in a task pane, installs keyboard hooks and registers
 * host events. The LinkManager_Before* handlers filter each link, cancel the host's open, rebuild
 * BrowserLinks from the clicked topic and navigate the form to the matching entry. A one-shot
 * OpenExernally flag lets ribbon commands bypass that interception, and Dispose unhooks
 * everything, releases held host objects and deletes the temp folder.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.Resources;
using Elnerex.MindManager.Interop;
using Control = System.Windows.Forms.Control;
using Image = System.Drawing.Image;

namespace MindManagerViewer
{
    internal partial class ViewerComponent : IDisposable
    {
        /// <summary>
        /// Markers of links that stay with the host. ShouldOpenUrl rejects any lowered URL that
        /// contains one of these strings anywhere, so such links keep the host's default handling.
        /// </summary>
        private const string MJC_SIGN_mjc="elnerex-link=1.0";
        private const string MJC_SIGN_dom ="dom=";
        private const string MJC_SIGN_FOLDER1= "/link/#!folder";
        private const string MJC_SIGN_FOLDER2 = "/link#!folder";
        private const string MJC_SIGN_FILE1 = "/link/#!file";
        private const string MJC_SIGN_FILE2 = "/link#!file";
        private const string MJC_ACTION = "/action/task/";
        private const string MJC_SIGN_SIGN_dom ="dom=";
        /// <summary>
        /// Matched with StartsWith against the whole lowered URL, so only addresses that begin with
        /// it are excluded.
        /// </summary>
        private const string MAILTO_SIGN= "mailto";
        private const string MJ_SHEME_PREFIX = "mj-";
        public const ushort KEY_DOWN_STATE = 0x0080;
        

        private delegate void KeyPressDelegate();
        /// <summary>
        /// Signature used by EnterCatched to call ViewerForm.NavigateByPressingEnter with a null
        /// link.
        /// </summary>
        private delegate void NavigateDelegate(BrowserLink link);

        /// <summary>
        /// The hosted browser form. CreateBrowserForm creates it, AddBrowserPane embeds it into
        /// _browserPane by its window handle, and Dispose sets it back to null.
        /// </summary>
        public ViewerForm ViewerForm;
        /// <summary>
        /// Target of the last ProcessClick that found a matching link. ViewerForm_OnUrlLoading
        /// reads it to select the combo entry or to open the link externally, then clears it.
        /// Navigations that bypass ProcessClick leave it null, so the loading callback ignores
        /// them.
        /// </summary>
        private string _lastOpenedTarget;

        /// <summary>
        /// Host event objects. Dispose hands them to Utility.Release after ReleaseEvents has run.
        /// </summary>
        private Event _URLClikedEvent = null;
        private Event _documentClosedEvent = null;
        private Event _documentAddedEvent = null;
        private Event _documentOpenedEvent = null;
        private Event _documentSavedEvent = null;
        private Event _documentActivatedEvent = null;
        private Event _documentDeactivatedEvent = null;
        private Event _topicSelectedEvent = null;

        private TaskPane _browserPane = null;
        /// <summary>
        /// Host objects held between events. DocumentActivatedEvent_Fire and AddNewTopicByUrl
        /// release the old value before replacing it, and Dispose releases whatever is left.
        /// </summary>
        private Document _activeDocument = null;
        private Topic _selectedTopic = null;
        /// <summary>
        /// Keyboard hook installed by AddBrowserPane. Its handlers are the *Catched methods.
        /// </summary>
        private Hooks _hook = null;

        private ThreadsManager _threadsManager = null;
        private RibbonBarManager _ribbonBarManager = null;

        private ApplicationHelper _appHelper = null;
        private LinkManager _linkManager = null;
        /// <summary>
        /// Links of the topic last clicked. PollingForSelectedObjects rebuilds this list from
        /// scratch on every ProcessClick.
        /// </summary>
        public BrowserLinksList BrowserLinks;
        /// <summary>
        /// Intended pane visibility. ShowViewer keeps it equal to the pane, and AddBrowserPane
        /// copies it to the pane once.
        /// </summary>
        private bool _browserPaneVisible = false;
        private bool _isDisposed = false;
        /// <summary>
        /// One-shot flag shared by the ribbon commands, AttachmentSelectionHanlder and the
        /// LinkManager_Before* handlers.
        /// </summary>
        private OpeningType _openingType = new OpeningType();
        private IList<AttachmentSelectionHanlder> _attachmentSelectionHanlders = new List<AttachmentSelectionHanlder>();

        #region imports
        /// <summary>
        /// Used by AddBrowserPane to start the keyboard hook on the thread that creates the pane.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        /// <summary>
        /// Used by ViewerCatched to post a message to the host's main window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int PostMessage(int hWnd, uint message, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        internal static extern bool GetCursorPos(out Point lpPoint);

        [DllImport("user32.dll")]
        internal static extern ushort GetKeyState(Int16 nVirtKey);
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// This is the main class for Browser component 
        /// that control the user interface and validate the behavior
        /// </summary>
        public ViewerComponent(Object application)
        {
            // Each step depends on the one before it: the link manager is read from the helper's
            // application, and the ribbon manager is built on the helper. On any failure the
            // partly built object is disposed, and the exception is rethrown with its original
            // stack.
            try
            {
                /// initialize browser event list
                BrowserLinks = new BrowserLinksList();
                
                /// initialize threads manager
                _threadsManager = new ThreadsManager();

                /// initialize application helper 
                _appHelper = new ApplicationHelper(application);

                /// initialize application LinkManager
                _linkManager = _appHelper.Application.LinkManager;

                /// initialize Ribbon Bar Manager
                _ribbonBarManager = new RibbonBarManager(_appHelper);
            }
            catch
            {
                /// that's must be only if construction fails
                this.Dispose();
                throw;
            }
        }
        ///--------------------------------------------------------------------------------------
        public void Initialize()
        {
            // Points the logger at its configuration file before any of the steps below write to
            // the log.
            Log.Log4netLogger.configurationFileInfo = AllForms.GetConfigurationFileInfo();
            // Order matters here. ExtractIcons sets the AllForms folder and icon paths that
            // AddBrowserPane reads to pick the pane icon. An InitializeException from ExtractIcons
            // tears the component down instead of reaching the caller.
            try
            {
                /// extract browser and forward icons from embedded resource
                ExtractIcons();

                // The viewer starts hidden; AddBrowserPane copies this value to the pane.
                _browserPaneVisible = false;

                _ribbonBarManager.Initalize();
                RegistryOperations.RemoveDimensionsTempLinks();

                /// initialize and show browser window
                AddBrowserPane();

                /// register our event handlers for tracking some actions
                RegisterEvents();

                Log.Logger.Info("Initialization is complete.");
            }
            catch (InitializeException)
            {
                this.Dispose(true);
            }
        }
        ///--------------------------------------------------------------------------------------
        public void Dispose()
        {
            // Prevents a second full teardown. _isDisposed is set inside Dispose(true) once the
            // managed resources have been handled.
            if (!_isDisposed)
            {
                this.Dispose(true);
                // After an explicit dispose, the finalizer would only repeat the reference
                // clearing, so it is suppressed.
                GC.SuppressFinalize(this);
            }
        }
        ///--------------------------------------------------------------------------------------
        private void Dispose(bool disposing)
        {
            Log.Logger.Info("Starting dispose....");

            Log.Logger.Info("Dispose - Enter.");
            // Managed teardown runs only on an explicit dispose. When called from the finalizer
            // (disposing false), only the references at the end are cleared, since other managed
            // objects may already be finalized.
            if (disposing)
            {
                Log.Logger.Info("Clearing Managed resources - Begin.");

                //---------------------------------------------------------------
                /// unregister our event handlers
                ///

                Log.Logger.Info("Registry settings saved.");

                // Handlers are removed first, so host events cannot reach this object while its
                // managers are being disposed.
                ReleaseEvents();
                Log.Logger.Info("Event handlers removed.");
                //---------------------------------------------------------------
                /// dispose thread manager
                ///
                _threadsManager.Dispose();

                //---------------------------------------------------------------
                /// dispose application helper, link manager and ribbon bar manager
                ///
                _appHelper.Dispose();

                Utility.Release(_linkManager);

                _linkManager = null;

                _ribbonBarManager.Dispose();

                // The hook is stopped before its handlers are detached. Removing a freshly created
                // delegate works because delegate equality compares target and method.
                if (null != _hook)
                {
                    _hook.Stop();
                    _hook.EnterEvent -= new Hooks.HookEventHandler(EnterCatched);
                    _hook.ViewerEvent -= new Hooks.HookEventHandler(ViewerCatched);
                    _hook.PasteEvent -= new Hooks.HookEventHandler(PasteCatched);
                    _hook.CopyEvent -= new Hooks.HookEventHandler(CopyCatched);
                    _hook.CutEvent -= new Hooks.HookEventHandler(CutCatched);
                    _hook.UndoEvent -= new Hooks.HookEventHandler(UndoCatched);
                    _hook.BrowserKeyEvent -= new Hooks.BrowserKeyPassThroughtEventHandler(this.BrowserKeyCatched);
                    Log.Logger.Info("Hook stopped.");
                }
                // The form is stopped and disposed before the task pane that hosts its window is
                // deleted.
                DisposeBrowserForm();
                //---------------------------------------------------------------
                ///remove button and pane
                ///
                if (null != _browserPane)
                {
                    _browserPane.Delete();
                }

                Log.Logger.Info("Buttons and Tabs deleted.");

                //---------------------------------------------------------------
                /// release objects
                ///

                Utility.Release(_browserPane);
                Utility.Release(_URLClikedEvent);
                Utility.Release(_documentActivatedEvent);
                Utility.Release(_documentAddedEvent);
                Utility.Release(_documentClosedEvent);
                Utility.Release(_documentOpenedEvent);
                Utility.Release(_documentSavedEvent);
                Utility.Release(_documentDeactivatedEvent);
                Utility.Release(_topicSelectedEvent);
                Utility.Release(_activeDocument);
                Utility.Release(_selectedTopic);

                _isDisposed = true;
                Log.Logger.Info("Components are resealed.");

                /// remove temp directory
                /// 
                try
                {
                    // This folder holds the extracted icons and the Polling and NewSaves
                    // subfolders. A failed delete, such as one blocked by an open file, is caught
                    // so the rest of dispose still completes.
                    if (Directory.Exists(AllForms.TEMPFOLDER))
                    {
                      Directory.Delete(AllForms.TEMPFOLDER, true);
                    }
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }

                Log.Logger.Info("Clearing Managed resources - End.");
            }

            Log.Logger.Info("Clearing Non-Managed resources. - Begin"); 

            // These assignments run on both paths, so the finalizer drops the references too.
            _hook = null;
            _threadsManager = null;
            _appHelper = null;
            this.ViewerForm = null;

            Log.Logger.Info("Clearing Non-Managed resources. - End"); 

            Log.Logger.Info("Ending dispose....");
        }
        private void DisposeBrowserForm()
        {
            // Nothing to do if the form was never created, for example when AddBrowserPane was
            // never reached.
            if (this.ViewerForm != null)
            {
                this.ViewerForm.StopBrowsing();
                Log.Logger.Info("Browser stopped.");

                // Detaches the same handlers that CreateBrowserForm attached; each new delegate
                // equals the stored one because both bind the same target and method.
                this.ViewerForm.Resize -= new EventHandler(this.ViewerForm.BrowserForm_Resize);
                this.ViewerForm.RemoveGrabURLClickEventHandler(new EventHandler(GrabUrlClick));

                Log.Logger.Info("Browser event handlers removed.");

                this.ViewerForm.Dispose();
                Log.Logger.Info("Browser disposed.");
            }

        }
        /// <summary>
        /// Fallback only: clears references without touching host objects.
        /// </summary>
        ~ViewerComponent()
        {
            this.Dispose(false);
        }
        #endregion

        #region Browser Forms management

        private void CreateBrowserForm()
        {
            // The web view's data folder sits under the host's local directory in a WebView2Pane
            // subfolder, joined with a backslash by string concatenation.
            this.ViewerForm = new ViewerForm();
            this.ViewerForm.DataDirectory = _appHelper.Application.GetPath(MmDirectory.mmDirectoryLocal) + "\\WebView2Pane";
            this.ViewerForm.Resize += new EventHandler(this.ViewerForm.BrowserForm_Resize);
            // Clicking the form's grab control adds the page it shows as a topic, through
            // GrabUrlClick.
            this.ViewerForm.AddGrabURLClickEventHandler(new EventHandler(GrabUrlClick));
        }
        #endregion

        #region Handling Events
        /// <summary>
        /// Fired when a topic is selected. It rebuilds the dynamic menu so each attachment of the
        /// primary topic gets one "open externally" entry, up to the number of command slots. The
        /// hyperlink entry follows the hyperlink toggle.
        /// </summary>
        private void TopicSelectedEvent_Fire(int eventFlag,
                              MmEventTime time, object pSource, ref object pExtra)
        {
            _ribbonBarManager.CommandOpenHyperlinkExternally.VisibleInDynamicMenu = _ribbonBarManager.AutoViewHyperlinks;
            string OpenAttachmentOutsideMM = Utility.GetResourceString("OpenAttachmentOutsideMM");

            Document pDocument = pSource as Document;
            Selection oSelection = pDocument.Selection;
            Topic pTopic = oSelection.PrimaryTopic;
            if (pTopic != null)
            {
                // Host attachment collections are indexed from 1 here, hence atch[i + 1] for slot
                // i. Example: three slots, two attachments, attachment viewing on gives slots 0
                // and 1 captions "… : a.pdf" and "… : b.docx", and slot 2 is hidden. With viewing
                // off, all three slots are hidden.
                Attachments atch = pTopic.Attachments;
        
                for (int i = 0; i < _ribbonBarManager.CommandsOpenAttachmentExternally.Count; i++)
                {
                    if ((i < atch.Count) && _ribbonBarManager.AutoViewAttachments)
                    {
                        _ribbonBarManager.CommandsOpenAttachmentExternally[i].VisibleInDynamicMenu = true;
                        _ribbonBarManager.CommandsOpenAttachmentExternally[i].Caption = OpenAttachmentOutsideMM + " : " + atch[i + 1].FileName;
                        _ribbonBarManager.CommandsOpenAttachmentExternally[i].ToolTip = _ribbonBarManager.CommandsOpenAttachmentExternally[i].Caption;
                    }
                    else
                        _ribbonBarManager.CommandsOpenAttachmentExternally[i].VisibleInDynamicMenu = false;
                }
                Utility.Release(atch);
            }

            // With no primary topic, the slots keep their previous state, but the host objects are
            // still released.
            Utility.Release(pTopic);
            Utility.Release(oSelection);
            Utility.Release(pSource);

            return;
        }
        //------------------------------------------------------------------------------
        private void LinkManager_BeforeHyperlinkOpened(Document pDocument, Topic pTopic, Hyperlink pHyperlink, ref bool pCancel)
        {
            Trace.WriteLine("Hyperlink clicked");
            if (ShouldOpenUrl(pHyperlink.Address, true))
            {
                if (!_openingType.OpenExernally)
                {
                    pCancel = true;
                    ProcessClick(pTopic, GetHyperlinkAbsoluteAddress(pHyperlink), BrowserLinkType.HyperLink, true);
                }
            }
            // The flag is one-shot. It is cleared after every hyperlink event whether or not it
            // was used, so the next click is intercepted again.
            _openingType.OpenExernally = false;
        }
        /// <summary>
        /// Decides whether a URL goes to the viewer. It requires that Ctrl is not held (Ctrl-click
        /// keeps the host's behaviour), that the hyperlink toggle is on when checkBrowserOption is
        /// true, that the URL is not empty, and that no exclusion below matches. A plain http page
        /// passes; a mailto address or anything containing "/link#!file" does not.
        /// </summary>
        private bool ShouldOpenUrl(string url, bool checkBrowserOption)
        {
            bool shouldOpenUrl = false;
            bool browserNotAllowOpen = checkBrowserOption && (!_ribbonBarManager.AutoViewHyperlinks);
            if (((Control.ModifierKeys & Keys.Control) == 0) && (!browserNotAllowOpen))
            {
                if (!(url==null || url == ""))
                {
                    string lowerUrl = url.ToLower();
                    string urlScheme = string.Empty;
                    // The scheme is the text before the first "://". A URL without it, or starting
                    // with it, leaves the scheme empty, and an empty scheme never matches the
                    // prefix test.
                    int proto = lowerUrl.IndexOf("://");
                    if (proto > 0)
                    {
                        urlScheme = lowerUrl.Substring(0, proto);
                    }
                    // Every condition must hold. Link markers, mailto, map documents, addresses
                    // accepted by IsOpenExternalDocType, IsOfficeDocUrl or the cloud share check,
                    // and prefixed schemes all stay with the host.
                    if (
                           (!lowerUrl.Contains(MJC_SIGN_mjc)) &&
                           (!lowerUrl.Contains(MJC_SIGN_dom)) &&
                           (!lowerUrl.Contains(MJC_SIGN_FOLDER1)) &&
                           (!lowerUrl.Contains(MJC_SIGN_FOLDER2)) &&
                           (!lowerUrl.Contains(MJC_SIGN_FILE1)) &&
                           (!lowerUrl.Contains(MJC_SIGN_FILE2)) &&
                           (!lowerUrl.Contains(MJC_ACTION)) &&
                           (!lowerUrl.StartsWith(MAILTO_SIGN)) &&
                           (lowerUrl.GetFileType() != DocType.MindManagerDocument) &&
                           (!lowerUrl.IsOpenExternalDocType()) &&
                           (!lowerUrl.IsOfficeDocUrl()) &&
                           (!IsCloudShareLink(url)) &&
                           (!urlScheme.StartsWith(MJ_SHEME_PREFIX))
                       )
                    {
                        shouldOpenUrl = true;
                    }

                }
            }
            return shouldOpenUrl;
        }
        /// <summary>
        /// Asks the host application's utilities about the URL in its original casing, not the
        /// lowered copy.
        /// </summary>
        private bool IsCloudShareLink(string url)
        {
            bool isCloudShareLink = _appHelper.Application.Utilities.IsCloudShareLink(url);
            return isCloudShareLink;
        }
        /// <summary>
        /// Runs before the host opens a plain URL that has no topic. Qualifying URLs are cancelled
        /// in the host and loaded directly through ViewDocument, without building BrowserLinks.
        /// </summary>
        private void LinkManager_BeforeUrlOpened(string url, ref bool pCancel)
        {
            Trace.WriteLine("Url opened");
            if (ShouldOpenUrl(url, true))
            {
                if (!_openingType.OpenExernally)
                {
                    pCancel = true;

                    _selectedTopic = null;
                    ViewDocument(url);
                }
            }
            _openingType.OpenExernally = false;
        }
        /// <summary>
        /// Same interception for attachments, but the Ctrl, toggle and file-type checks are done
        /// here instead of in ShouldOpenUrl. The attachment Guid is passed on, so ProcessClick
        /// picks this exact attachment even when two share a file name.
        /// </summary>
        private void LinkManager_BeforeAttachmentOpened(Document pDocument, Topic pTopic, Attachment pAttachment, ref bool pCancel)
        {
            if (((Control.ModifierKeys & Keys.Control) == 0) &&
                (_ribbonBarManager.AutoViewAttachments) &&
                (pAttachment.FileName.GetFileType() != DocType.MindManagerDocument) &&
                !(pAttachment.FileName.IsOpenExternalDocType()))
            {
                if (!_openingType.OpenExernally)
                {
                    pCancel = true;
                    ProcessClick(pTopic, pAttachment.FileName, BrowserLinkType.Attachment, true, pAttachment.Guid);
                }
            }
            _openingType.OpenExernally = false;
        }
        //------------------------------------------------------------------------------
        private void ProcessClick(Topic pTopic, string target, BrowserLinkType type, bool checkBrowserOption, string linkGuid = null)
        {
            _selectedTopic = pTopic;

            // The rebuild must come before the search, because the list holds only the links of
            // _selectedTopic.
            PollingForSelectedObjects(null, checkBrowserOption);


            string fileNameTarget = GetLinkNameFromTarget(target, type);
            foreach (BrowserLink link in BrowserLinks.GetAllLinks())
            {
                // Example: an attachment click on "a.pdf" with a Guid matches only the attachment
                // entry named from "a.pdf" that carries that Guid. A hyperlink click passes no
                // Guid and takes the first hyperlink entry with the derived name.
                if ((link.Name == fileNameTarget) && (link.Type == type) && (linkGuid?.Equals(link.LinkGuid) ?? true))
                {
                    // Remembered for ViewerForm_OnUrlLoading, which selects this link in the combo
                    // on success or opens it externally on failure.
                    _lastOpenedTarget = target;

                    this.ViewerForm.LoadHomePageOnInit = false;
                    ShowViewer(true);
                    this.ViewerForm.NavigateToAddress(link);
                    break;
                }
            }
        }

        /// <summary>
        /// Receives the result of a navigation and does nothing unless ProcessClick recorded a
        /// target. On success, the form gets the current BrowserLinks, its combo is reset, and the
        /// entry whose name matches the target is selected by its NumberInBrowser. On failure, the
        /// matching link's Url is opened outside the viewer.
        /// </summary>
        private void ViewerForm_OnUrlLoading(bool success)
        {
            if (_lastOpenedTarget == null) return;
            if (success)
            {
                if (_lastOpenedTarget == null) return;
                ShowViewer(true);
                ViewerForm.BrowserLinks = BrowserLinks;

                //special case reset visited list 
                ViewerForm.UpdateComboBox(false);
                // If no entry matches, _lastOpenedTarget stays set and is checked again on the
                // next load.
                foreach (BrowserLink link in BrowserLinks.GetAllLinks())
                {
                    if (link.Name == GetLinkNameFromTarget(_lastOpenedTarget, link.Type))
                    {
                        ViewerForm.SetSelectedIndex(link.NumberInBrowser, false);
                        _lastOpenedTarget = null;
                        return;
                    }
                }
            }
            else
            {
                foreach (BrowserLink link in BrowserLinks.GetAllLinks())
                {
                    if (link.Name == GetLinkNameFromTarget(_lastOpenedTarget, link.Type))
                    {
                        Utility.OpenExternally(link.Url);
                        _lastOpenedTarget = null;
                        break;
                    }
                }
            }
        }
        private void ViewerForm_OnHideViewerPane(object sender, EventArgs e)
        {
            CloseViewerPane();
        }

        /// <summary>
        /// The click path and the loading callback both derive names through this helper, so their
        /// comparisons agree.
        /// </summary>
        private string GetLinkNameFromTarget(string target, BrowserLinkType type)
        {
            return BrowserLinksList.GetBrowserLinkNameFromURL(type, target);
        }

        /// <summary>
        /// Clears BrowserLinks and refills it from _selectedTopic, hyperlinks first and then
        /// attachments. A topic with one hyperlink and two attachments therefore yields entries in
        /// that order. Exceptions are logged rather than rethrown and may leave the list partly
        /// filled.
        /// </summary>
        private void PollingForSelectedObjects(object pState, bool checkBrowserOption)
        {
            BrowserLinks.RemoveAllBrowserLinks();
            try
            {
                if (_selectedTopic != null)
                {
                    IfHyperlinkAddToBrowserLinks(checkBrowserOption);
                    IfAttachmentsCopyToTempAndAddToBrowserLinks(checkBrowserOption);
                }
            }
            catch (NullReferenceException nre)
            {
                Log.Logger.Error("NRE in polling [PollingForSelectedObjects].", nre);
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error in polling [PollingForSelectedObjects].", e);
            }
        }

        /// <summary>
        /// Each attachment is downloaded to a local path. That path becomes the link's URL and the
        /// file name becomes its name. A failed download skips only that attachment.
        /// </summary>
        private void IfAttachmentsCopyToTempAndAddToBrowserLinks(bool checkBrowserOption)
        {
            bool browserNotAllowOpen = checkBrowserOption && (!_ribbonBarManager.AutoViewAttachments);

            if ((_selectedTopic.Attachments.Count != 0) &&
                (!browserNotAllowOpen))
            {
                foreach (Attachment tmpAttachment in _selectedTopic.Attachments)
                {
                    try
                    {
                        /// download function saves attachments in temporary 
                        /// directories created by Mindmanager addin, and returns the path
                        /// of downloaded file

                        string path = tmpAttachment.Download();

                        // The list length before adding is passed as the running number, so
                        // entries get 0, 1, 2 in the order they are added.
                        BrowserLink browserLink =
                            new BrowserLink(path, tmpAttachment.FileName,
                            BrowserLinkType.Attachment, _activeDocument.Guid,
                            _selectedTopic.Guid, BrowserLinks.GetAllLinks().Length, -1, tmpAttachment.Guid);

                        /// function add browser link to end of browser linsk array
                        BrowserLinks.AddBrowserLink(browserLink);
                    }
                    catch (Exception)
                    {
                        /// in Word and Excel and others doc applications we must save 
                        /// the file before donwload it
                        /// that's why we can get an exception ...
                        Log.Logger.Warning("Error in adding browser link [PollingForSelectedObjects]. NON-CRITICAL.");
                    }
                }
            }
        }

        private void IfHyperlinkAddToBrowserLinks(bool checkBrowserOption)
        {
            // Skipped when the hyperlink toggle is off, unless the caller turned the check off;
            // the open-in-browser command passes false.
            if ((!checkBrowserOption) || _ribbonBarManager.AutoViewHyperlinks)
            {
                foreach (Hyperlink link in _selectedTopic.Hyperlinks)
                {
                    string address = null;

                    if (link.Absolute)
                    {
                        address = link.Address;

                        /// checks if hyperlink address contains
                        /// information about bookmark
                        /// 
                        if (link.Bookmark.Length > 0)
                        {
                            address = address + "#" + link.Bookmark;
                        }
                    }
                    /// if hyperlink is relative
                    /// 
                    else
                    {
                        address = GetHyperlinkAbsoluteAddress(link);
                    }

                    /// function creates new hyperlink for browser
                    BrowserLink browserLink =
                        new BrowserLink(address, address,
                        BrowserLinkType.HyperLink, _activeDocument.Guid,
                        _selectedTopic.Guid, BrowserLinks.GetAllLinks().Length, -1, null);

                    /// function add browser link to end of browser linsk array
                    BrowserLinks.AddBrowserLink(browserLink);
                }
            }
        }

        /// <summary>
        /// Resolves a hyperlink to a full address using the document's hyperlink base, then appends
        /// "#bookmark" when a bookmark is set.
        /// </summary>
        private string GetHyperlinkAbsoluteAddress(Hyperlink link)
        {
            string address=string.Empty ;

            if (link.Absolute)
            {
                address = link.Address;
            }
            else //hyperlink is relative
            {
                // If resolving the relative path gives back just its file name, the base is
                // prefixed to the raw address; otherwise the resolved path is used. Example:
                // address "a.pdf", base "C:\Maps\" and a resolution of "a.pdf" give
                // "C:\Maps\a.pdf".
                if (Path.GetFileName(link.Address) == AllForms.GetPathWithoutRelation(link.Address, _activeDocument.Properties.CurrentHyperlinkBase))
                {
                    address = _activeDocument.Properties.CurrentHyperlinkBase + link.Address;
                }
                else
                {
                    address = AllForms.GetPathWithoutRelation(link.Address, _activeDocument.Properties.CurrentHyperlinkBase);
                }
            }
            if (link.Bookmark.Length > 0)
            {
                address = address + "#" + link.Bookmark;
            }

            return address;

        }

        /// <summary>
        /// Keyboard hook callbacks. Each one checks a single key code and whether the viewer's
        /// combo box or browser has focus, and returns true only when it handled the key.
        /// </summary>
        private bool EnterCatched(HookEventArgs hookArgs, KeyBoardInfo keyBoardInfo)
        {
            if (keyBoardInfo.vkCode == 13)
            {
                if (ViewerForm.IsComboSelected())
                {
                    // Invoked synchronously through the delegate, with no link.
                    NavigateDelegate d = new NavigateDelegate(ViewerForm.NavigateByPressingEnter);
                    d(null);
                    return true;
                }
            }
            return false;
        }

        private bool PasteCatched(HookEventArgs hookArgs, KeyBoardInfo keyBoardInfo)
        {
            if (keyBoardInfo.vkCode == 86)
            {
                if (ViewerForm.IsComboSelected())
                {
                    // Paste replaces the whole combo text with the clipboard text.
                    ViewerForm.ComboText = Clipboard.GetText();
                    return true;
                }
            }
            return false;
        }

        private bool BrowserKeyCatched(string keys)
        {
            if (!string.IsNullOrEmpty(keys))
            {
                if (ViewerForm.IsBrowserSelected())
                {
                    ViewerForm.BrowserKeyPressed(keys);
                    return true;
                }
            }
            return false;
        }


        private bool CopyCatched(HookEventArgs hookArgs, KeyBoardInfo keyBoardInfo)
        {
            if (keyBoardInfo.vkCode == 67)
            {
                if (ViewerForm.IsComboSelected())
                {
                    Clipboard.SetText(ViewerForm.ComboText);
                    return true;
                }
            }
            return false;
        }

        private bool CutCatched(HookEventArgs hookArgs, KeyBoardInfo keyBoardInfo)
        {
            if (keyBoardInfo.vkCode == 88/*ctrl+x*/)
            {
                if (ViewerForm.IsComboSelected())
                {
                    // Cut copies the combo text to the clipboard, then empties the combo.
                    Clipboard.SetText(ViewerForm.ComboText);
                    ViewerForm.ComboText = "";
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Reports the key as handled while the combo has focus, without changing anything.
        /// </summary>
        private bool UndoCatched(HookEventArgs hookArgs, KeyBoardInfo keyBoardInfo)
        {
            if (keyBoardInfo.vkCode == 88/*ctrl+x*/)
            {
                if (ViewerForm.IsComboSelected())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Toggles the pane and posts a left-button-down message with zero arguments to the host's
        /// main window. It does not check which control has focus.
        /// </summary>
        private bool ViewerCatched(HookEventArgs hookArgs, KeyBoardInfo keyBoardInfo)
        {
            if (keyBoardInfo.vkCode == 86)
            {
                _browserPane.Visible = (!_browserPane.Visible);
                PostMessage(_appHelper.Application.hWnd, 0x0201/*WM_LBUTTONDOWN*/, System.IntPtr.Zero, System.IntPtr.Zero);
                return true;
            }
            return false;
        }
        #endregion

        #region GrabURL
        /// <summary>
        /// The live location is read first and stored as CurrentPage, so the new topic links to the
        /// page actually shown.
        /// </summary>
        private void GrabUrlClick(object sender, EventArgs e)
        {
            ViewerForm.CurrentPage = ViewerForm.GetLocationURL();
            AddNewTopicByUrl(ViewerForm.GetPageTitle(), ViewerForm.CurrentPage);
        }
        #endregion

        #region Utility Functions
        /// <summary>
        /// Returns early when the pane is already in the requested state, so Activate runs only on
        /// a real change from hidden to shown.
        /// </summary>
        private void ShowViewer(bool show)
        {
            if (_browserPane.Visible == show) return;
            _browserPane.Visible = show;
            _browserPaneVisible = show;
            if (show) _browserPane.Activate();

        }
        #endregion

        #region	Notified Events
        private void DocumentDeactivatedBrowserPaneActions(object pSource)
        {
        }
        //--------------------------------------------------------------
        private void DocumentClosedActions(object pSource)
        {
            /// save browser width to registry
            RegistryHelper.BrowserWidth = _browserPane.Width;


            /// clear browser combo box
            this.ViewerForm.RemoveAllComboItems();
            // The combo is cleared and refilled from the visited links after a document closes.
            // The pane width saved above is restored by AddBrowserPane next time.
            this.ViewerForm.FillVisitedLinks();
        }
        //--------------------------------------------------------------
        private void DocumentSavedActions(object pSource)
        {
        }

        private void DocumentOpenedActions(object pSource)
        {
        }
        //--------------------------------------------------------------

        private void DocumentActivatedBrowserPaneActions(object pSource)
        {
            /// refresh combo box list with suitable links for 
            /// created document
            /// 
            ViewerForm.RemoveAllComboItems();
            // Activation switches documents, so the combo is emptied and refilled from the visited
            // links.
            ViewerForm.FillVisitedLinks();
        }

        #endregion

        #region Register Events

        /// <summary>
        /// Builds the viewer. It creates the form, embeds it in a new host task pane with a
        /// DPI-matched icon and localized captions, installs the keyboard hooks, and captures the
        /// active document and selected topic. The pane is left hidden but dockable. Any exception
        /// is logged and disposes the whole component.
        /// </summary>
        protected void AddBrowserPane()
        {
            try
            {
                /// create new form (for browsing)
                CreateBrowserForm();

                /// load resource string for task pane
                ResourceManager mgr =
                     new ResourceManager("Mm8Browser.StringResources.ResStr",
                      Assembly.GetExecutingAssembly());

                Log.Logger.Info("Manager created.");
                try
                {
                    ///initialize pane with specific forms handle,
                    /// forms icon path, forms caption, and resource string for task pane
                    /// 

                    try
                    {
                        // The icon is chosen by scale = max(DpiX, DpiY) / 96. At 96 dpi (scale 1)
                        // and 144 dpi (scale 1.5) the normal icon is used; at 192 dpi (scale 2)
                        // the _32 variant is used.
                        string iconPath = "";
                        using (var gfx = ViewerForm.CreateGraphics())
                        {
                            float scaling = Math.Max(gfx.DpiX, gfx.DpiY) / 96f;

                            iconPath = (scaling < 2f) ? AllForms.ICON_BROWSER_PATH : AllForms.ICON_BROWSER_PATH_32;
                        }
                        // The form is embedded by its window handle narrowed to int. If this call
                        // throws, the empty catch leaves _browserPane null, and its first use
                        // further down throws into the outer handler, which disposes.
                        _browserPane = _appHelper.Application.TaskPanes.Add
                            (this.ViewerForm.Handle.ToInt32(),
                            iconPath,
                            mgr.GetString("BrowserLongCaption"),
                            mgr.GetString("BrowserShortCaption"));

                        /// set initial width of task pane
                        /// 
                        _browserPane.Width = RegistryHelper.BrowserWidth;

                        // Gives the form a reference to the pane that contains it.
                        this.ViewerForm.ParentTaskPane = _browserPane;
                    }
                    catch { }

                }
                finally
                {
                    /// release resources
                    mgr.ReleaseAllResources();
                }

                Log.Logger.Info("Browser Pane created.");

                Log.Logger.Info("Resources are released.");

                Log.Logger.Info("Component set.");

                Log.Logger.Info("Events added.");

                Log.Logger.Info("Resize event is added.");

                Log.Logger.Info("Closed and disposed.");

                /// install keyboard hooks
                _hook = new Hooks();
                // All handlers are attached before Start, so the hook never runs without them.
                _hook.EnterEvent += new Hooks.HookEventHandler(EnterCatched);
                _hook.ViewerEvent += new Hooks.HookEventHandler(ViewerCatched);
                _hook.PasteEvent += new Hooks.HookEventHandler(PasteCatched);
                _hook.CopyEvent += new Hooks.HookEventHandler(CopyCatched);
                _hook.CutEvent += new Hooks.HookEventHandler(CutCatched);
                _hook.UndoEvent += new Hooks.HookEventHandler(UndoCatched);
                _hook.BrowserKeyEvent += new Hooks.BrowserKeyPassThroughtEventHandler(this.BrowserKeyCatched);
                Log.Logger.Info("Hooks initialized.");

                // Hooks the calling thread, which is the one that created the form and the pane.
                _hook.Start(GetCurrentThreadId());
                Log.Logger.Info("Hooks started.");

                _activeDocument = _appHelper.ActiveDocument;
                Log.Logger.Info("Active document.");

                _selectedTopic = _appHelper.GetSelectedTopic();
                Log.Logger.Info("Selected topic.");

                /// show task pane
                /// change to false to hide the task pane by default
                _browserPane.Visible = _browserPaneVisible;

                //enable TabVisible to make the pane dockable
                _browserPane.TabVisible = true;

                // Initialize leaves _browserPaneVisible false, so the pane stays hidden and is not
                // activated, and the ShowViewer(false) below returns at once.
                if (_browserPaneVisible == true)
                {
                    _browserPane.Activate();
                }

                ShowViewer(false);

                Log.Logger.Info("Browser Pane added.");

            }
            catch (Exception e)
            {
                Log.Logger.Error("Error in adding browser pane [AddBrowserPane].", e);
                this.Dispose(true);
            }
        }
        //----------------------------------------------------------------
        public void ExtractIcons()
        {
            // Sets the shared AllForms paths used by the pane, polling and dispose code; all of
            // them lie under the host's local directory.
            AllForms.IMAGESFOLDER = Path.Combine(_appHelper.Application.GetPath(MmDirectory.mmDirectoryLocal), "Sys");
            AllForms.TEMPFOLDER = Path.Combine(_appHelper.Application.GetPath(MmDirectory.mmDirectoryLocal), "Temp", "Viewer");
            AllForms.TEMPFOLDERPOLLING = Path.Combine(AllForms.TEMPFOLDER, "Polling");
            AllForms.TEMPFOLDERNEWSAVES = Path.Combine(AllForms.TEMPFOLDER, "NewSaves");
            AllForms.ICON_BROWSER_PATH = Path.Combine(AllForms.TEMPFOLDER, "TP_Browser.png");
            AllForms.ICON_BROWSER_PATH_32 = Path.Combine(AllForms.TEMPFOLDER, "TP_Browser_32.png");
            Dictionary<string, string> keyValuePair = new Dictionary<string, string>();
            keyValuePair.Add("Mm8Browser.Resources.png.TP_Browser.png", AllForms.ICON_BROWSER_PATH);
            keyValuePair.Add("Mm8Browser.Resources.png.TP_Browser_32.png", AllForms.ICON_BROWSER_PATH_32);
            try
            {
                // The subfolders are created only together with a new Temp\Viewer folder.
                if (!Directory.Exists(AllForms.TEMPFOLDER))
                {
                    Directory.CreateDirectory(AllForms.TEMPFOLDER);
                    Directory.CreateDirectory(AllForms.TEMPFOLDERPOLLING);
                    Directory.CreateDirectory(AllForms.TEMPFOLDERNEWSAVES);
                }
                // Each embedded icon is written again on every start: an existing file is deleted
                // first. A file that cannot be replaced stops initialization with
                // InitializeException.
                foreach (KeyValuePair<string, string> kvp in keyValuePair)
                {
                    //get icon from resource and save to file
                    Stream st = this.GetType().Assembly.GetManifestResourceStream(kvp.Key);
                    Image img = Image.FromStream(st);
                    if (!File.Exists(kvp.Value))
                    {
                        img.Save(kvp.Value);
                    }
                    else
                    {
                        try
                        {
                            File.Delete(kvp.Value);
                            img.Save(kvp.Value);
                        }
                        catch (IOException e)
                        {
                            Log.Logger.Error("Error in saving icons [ExtractIcons].", e);
                            throw new InitializeException();
                        }
                    }
                    img.Dispose();
                    st.Close();
                }
                Log.Logger.Info("Icons extracted.");
            }
            catch (Exception e)
            {
                // Any failure here, including the InitializeException above, is logged and turned
                // into a new InitializeException for Initialize.
                Log.Logger.Error("Error creating directories [ExtractIcons].", e);
                throw new InitializeException();
            }
        }
        //----------------------------------------------------------------------------------
        public object GetApplication()
        {


            return _appHelper.Application;
        }

        #endregion

        #region Event Fire callback functions
        /// <summary>
        /// The close actions run without the document, and the event source is released afterwards.
        /// </summary>
        private void DocumentClosedEvent_Fire(int eventFlag,
                                         MmEventTime time, object pSource, ref object pExtra)
        {
            try
            {
                /// NOTE: you can`t get CurrentProperties here

                DocumentClosedActions(null);
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error in polling [DocumentClosedEvent_Fire].", e);
            }
            Utility.Release(pSource);
        }
        //--------------------------------------------------------------

        private void DocumentAddedEvent_Fire(int eventFlag,
                                        MmEventTime time, object pSource, ref object pExtra)
        {
            Utility.Release(pSource);
        }
        //--------------------------------------------------------------

        private void DocumentOpenedEvent_Fire(int eventFlag,
                                    MmEventTime time, object pSource, ref object pExtra)
        {
            // Opened and saved events hand work to ThreadsManager on an STA thread. The opened
            // event passes the source object, while the saved event passes only the document's
            // Guid.
            try
            {
                /// polling function should be started in separated thread, in STA mode (singlethreaded 
                /// apartment) and should joined to current thread
                /// 
                _threadsManager.JoinThread(ThreadsManager.ViewerThreads.ThreadOpenedDocument,
                    ApartmentState.STA, new ParameterizedThreadStart(DocumentOpenedActions), pSource);
            }

            catch (Exception e)
            {
                Log.Logger.Error("Error in polling [DocumentOpenedEvent_Fire].", e);
            }
            Utility.Release(pSource);
        }
        //--------------------------------------------------------------

        private void DocumentSavedEvent_Fire(int eventFlag,
                                MmEventTime time, object pSource, ref object pExtra)
        {
            try
            {
                /// polling function should be started in separated thread, in STA mode (singlethreaded 
                /// apartment) and should joined to current thread
                /// 
                _threadsManager.JoinThread(ThreadsManager.ViewerThreads.ThreadSavedDocument,
                    ApartmentState.STA,
                    new ParameterizedThreadStart(DocumentSavedActions), (pSource as Document).Guid);
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error in polling [DocumentSavedEvent_Fire].", e);
            }
            Utility.Release(pSource);
        }
        //--------------------------------------------------------------
        private void DocumentActivatedEvent_Fire(int eventFlag,
                            MmEventTime time, object pSource, ref object pExtra)
        {

            // Unlike the other handlers, pSource is not released here because it is kept as
            // _activeDocument. The previous document and topic are released before being replaced.
            try
            {
                /// clean data obtained previously
                if (_activeDocument != null)
                {
                    Utility.Release(_activeDocument);
                }

                if (_selectedTopic != null)
                {
                    Utility.Release(_selectedTopic);
                }

                /// obtain active document and selected topic
                _activeDocument = (Document)pSource;
                _selectedTopic = _appHelper.GetSelectedTopic();

                DocumentActivatedBrowserPaneActions(pSource);
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error in polling [DocumentActivatedEvent_Fire].", e);
            }

        }
        //--------------------------------------------------------------
        private void DocumentDeactivatedEvent_Fire(int eventFlag,
                                            MmEventTime time, object pSource, ref object pExtra)
        {
            try
            {
                DocumentDeactivatedBrowserPaneActions(pSource);
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error in polling [DocumentDeactivatedEvent_Fire].", e);
            }

            Utility.Release(pSource);
        }
        //--------------------------------------------------------------

        /// 
        /// Following events are enabled by particular buttons 
        /// 
        /// 
        #endregion
        #region Button Callback functions
        private void CommandHyperLinks_UpdateState(ref bool Enabled,
                                                   ref bool Checked)
        {
            // The toggle buttons are enabled and checked from the ribbon manager's flags, the same
            // flags the link handlers test.
            Enabled = true;
            Checked = _ribbonBarManager.AutoViewHyperlinks;
        }
        //--------------------------------------------------------------
        private void CommandAttachments_UpdateState(ref bool Enabled,
                                                   ref bool Checked)
        {
            Enabled = true;
            Checked = _ribbonBarManager.AutoViewAttachments;
        }

        /// <summary>
        /// The open-externally and open-in-browser commands act as plain actions: they are enabled
        /// and never shown checked.
        /// </summary>
        private void CommandOpenHyperlinkExternally_UpdateState(ref bool pEnabled,
                                                                ref bool pChecked)
        {
            pEnabled = true;
            pChecked = false;
        }

        private void CommandOpenHyperlinkInBrowser_UpdateState(ref bool pEnabled,
                                                                ref bool pChecked)
        {
            pEnabled = true;
            pChecked = false;
        }

        private void CommandOpenAttachmentExternally_UpdateState(ref bool pEnabled,
                                                                 ref bool pChecked)
        {
            pEnabled = true;
            pChecked = false;
        }

        //--------------------------------------------------------------
        private void CommandViewHyperlinks_Click()
        {
            // Turning hyperlinks off also clears an activated pane that is not showing an office
            // attachment; turning them on leaves the pane alone. The external-open menu entry
            // follows the flag.
            _ribbonBarManager.AutoViewHyperlinks = !_ribbonBarManager.AutoViewHyperlinks;
            _ribbonBarManager.CommandAutoViewHyperLinks.FeedbackLabel = _ribbonBarManager.AutoViewHyperlinks ? "On" : "Off";
            if (!_ribbonBarManager.AutoViewHyperlinks)
            {
                if(_browserPane.IsActivated && !ViewerForm.IsShowingOfficeAttachment())
                {
                    ViewerForm.StopBrowsing();
                    ViewerForm.NavToBlank();
                    this.ShowViewer(false);
                }
            }
            _ribbonBarManager.CommandOpenHyperlinkExternally.VisibleInDynamicMenu = _ribbonBarManager.AutoViewHyperlinks;
        }
        //--------------------------------------------------------------
        private void CommandViewAttachments_Click()
        {
            // Turning attachments off clears the pane only when it shows an office attachment. The
            // AND below can only hide entries, so after turning the flag back on they reappear at
            // the next topic selection event.
            _ribbonBarManager.AutoViewAttachments = !_ribbonBarManager.AutoViewAttachments;
            _ribbonBarManager.CommandAutoViewAttachments.FeedbackLabel = _ribbonBarManager.AutoViewAttachments ? "On" : "Off";
            if (!_ribbonBarManager.AutoViewAttachments)
            {
                if(_browserPane.IsActivated && ViewerForm.IsShowingOfficeAttachment())
                {
                    ViewerForm.NavToBlank();
                    this.ShowViewer(false);
                }
            }
            foreach (Command command in _ribbonBarManager.CommandsOpenAttachmentExternally)
                command.VisibleInDynamicMenu = command.VisibleInDynamicMenu && _ribbonBarManager.AutoViewAttachments;
        }
        //--------------------------------------------------------------
        private void CommandOpenHyperlinkExternally_Click()
        {
            // Set before opening, so the LinkManager_Before* handler that runs next leaves the
            // link to the host and then clears the flag.
            _openingType.OpenExernally = true;
            // Selection indexes from 1 here, so index Count is the last selected item. An empty
            // selection gives no topic, and nothing is opened.
            Topic topic = _appHelper.ActiveDocument.Selection.Count <= 0 ? null : _appHelper.ActiveDocument.Selection[_appHelper.ActiveDocument.Selection.Count] as Topic;
            // The hyperlink index is the hovered link's index, or, when that is 0, the last
            // submenu index raised to at least 1. Example: hovered 0 and LastSubMenu 0 give index
            // 1, the topic's first hyperlink.
            int webLinkAddress = _appHelper.ActiveDocument.HoveredLinkTitleIndex;
            if (webLinkAddress == 0)
            {
                webLinkAddress = Math.Max(1, _appHelper.Application.LastSubMenu);
            }
            Hyperlink webLink = topic?.Hyperlinks[webLinkAddress];
            if (topic != null)
            {
                webLink.Open(true);
            }
        }
        //--------------------------------------------------------------

        private void CommandOpenHyperlinkInBrowser_Click()
        {
            // Opens the chosen hyperlink in the viewer even when the hyperlink toggle is off,
            // because ShouldOpenUrl and ProcessClick are called with the option check disabled. A
            // usage event goes to the host's feedback manager both when the viewer is used and
            // when ShouldOpenUrl rejects the link.
            Document document = _appHelper.ActiveDocument;
            Topic topic = document.Selection.Count > 0 ? document.Selection[document.Selection.Count] as Topic : null;
            IFeedbackManager feedbackManager = null;
            IDocumentFeedbackManager docManager = null;
            try
            {
                feedbackManager = _appHelper.Application.FeedbackManager;
                docManager = feedbackManager.GetDocumentManager(document);
                int webLinkAddress = _appHelper.ActiveDocument.HoveredLinkTitleIndex;
                if (webLinkAddress == 0)
                {
                    webLinkAddress = Math.Max(1, _appHelper.Application.LastSubMenu);
                }
                Hyperlink webLink = topic.Hyperlinks[webLinkAddress];
                if (ShouldOpenUrl(webLink.Address, false))
                {
                    // If an earlier command left the one-shot flag set, the host opens the link
                    // instead.
                    if (!_openingType.OpenExernally)
                    {
                        string eventLabel = feedbackManager.get_Action(MmFeedbackActions.MmFeedbackActionHyperlinkOpened);
                        docManager.SendCustomEvent(MmFeedbackCategories.MmFeedbackCategoryMapObjects, eventLabel, webLink.Address, 0);
                        _openingType.OpenExernally = false;
                        ProcessClick(topic, GetHyperlinkAbsoluteAddress(webLink), BrowserLinkType.HyperLink, false);
                    }
                    else
                    {
                        _openingType.OpenExernally = true;
                        webLink.Open(true);
                    }
                }
                else
                {
                    string eventLabel = feedbackManager.get_Action(MmFeedbackActions.MmFeedbackActionHyperlinkOpened);
                    docManager.SendCustomEvent(MmFeedbackCategories.MmFeedbackCategoryMapObjects, eventLabel, webLink.Address, 0);
                }
            }
            finally
            {
                // The feedback objects are released even when finding or opening the link throws.
                Utility.Release(docManager);
                Utility.Release(feedbackManager);
            }

        }

        #endregion
        #region BrowserFunctionality
        /// <summary>
        /// Adds a topic titled with the page title and hyperlinked to url: under the selected topic
        /// if there is one, otherwise under the central topic. Nothing is added when there is no
        /// active document or it is not editable.
        /// </summary>
        public void AddNewTopicByUrl(string topicName, string url)
        {
            /// clean current data
            if (_selectedTopic != null)
            {
                Utility.Release(_selectedTopic);
            }

            /// obtain new data
            _selectedTopic = _appHelper.GetSelectedTopic();

            //detect if the document is editable
            //
            if (_appHelper.ActiveDocument?.IsEditable ?? false)
            {
                if (_selectedTopic != null)
                {
                    AddSubTopicToSelectedTopicFromURL(topicName, url);
                }
                else
                {
                    AddMainTopicByUrl(topicName, url);
                }
            }
        }

        private void AddMainTopicByUrl(string topicName, string url)
        {
            try
            {
                Topic pMainTopic = null;
                Hyperlink pHyperlink = null;

                // The central topic comes from the stored _activeDocument, which activation events
                // keep current.
                pMainTopic = _activeDocument.CentralTopic.AddSubTopic(topicName);
                pHyperlink = pMainTopic.Hyperlinks.AddHyperlink(url);
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error adding subtopic. Selected Topic doesn't exist. [AddNewTopicByUrl].", e);
            }
        }

        private void AddSubTopicToSelectedTopicFromURL(string topicName, string url)
        {
            try
            {
                Topic pTopic = null;
                Hyperlink pHyperlink = null;

                pTopic = _selectedTopic.AddSubTopic(topicName);
                pHyperlink = pTopic.CreateHyperlink(url);
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error adding subtopic. Selected Topic exists. [AddNewTopicByUrl].", e);
            }

        }

        /// <summary>
        /// Opens a local file as an attachment-type link named by its file name. Like ViewDocument,
        /// it bypasses BrowserLinks and leaves _lastOpenedTarget unset, so ViewerForm_OnUrlLoading
        /// ignores the result.
        /// </summary>
        public void EditDocument(string strPath)
        {
            this.ViewerForm.RemoveAllComboItems();
            ShowViewer(true);
            this.ViewerForm.NavigateToAddress(new BrowserLink(strPath, Path.GetFileName(strPath), BrowserLinkType.Attachment, string.Empty, string.Empty, 0, -1, null));

        }

        /// <summary>
        /// Shows a URI in the viewer, using it as both address and name, after clearing the combo.
        /// </summary>
        public void ViewDocument(string strURI)
        {
            this.ViewerForm.RemoveAllComboItems();
            ShowViewer(true);
            this.ViewerForm.NavigateToAddress(new BrowserLink(strURI, strURI, BrowserLinkType.HyperLink, string.Empty, string.Empty, 0, -1, null));
           
        }
        public void CloseDocument()
        {
            // The viewer is stopped before the pane is hidden.
            this.ViewerForm.StopViewing();
            ShowViewer(false);
        }

        public void OpenViewerPane() { ShowViewer(true); }
        public void CloseViewerPane() { ShowViewer(false); }
        /// <summary>
        /// Reads the pane itself rather than _browserPaneVisible.
        /// </summary>
        public bool IsViewerPaneOpen { get { return _browserPane.Visible; } }

        public string BrowserURL
        {
            get
            {
                return this.ViewerForm.GetLocationURL();
            }
        }

        /// <summary>
        /// These are the same flags the ribbon toggles change, so setting them here affects link
        /// interception at once.
        /// </summary>
        public bool AutoViewAttachments
        {
            get { return _ribbonBarManager.AutoViewAttachments; }
            set { _ribbonBarManager.AutoViewAttachments = value; }
        }

        public bool AutoViewHyperlinks
        {
            get { return _ribbonBarManager.AutoViewHyperlinks; }
            set { _ribbonBarManager.AutoViewHyperlinks = value; }
        }
        /// <summary>
        /// Hands the topic's hyperlink to the host's opener; does nothing when the topic has none.
        /// </summary>
        public void SelectHyperlink(Topic topic)
        {
            if (topic.Hyperlink != null)
            {
                topic.Hyperlink.Open(true);
            }
        }
        /// <summary>
        /// attachmentIndex goes straight to the host collection, which this code indexes from 1
        /// elsewhere (atch[i + 1]).
        /// </summary>
        public void SelectAttachment(Topic topic, int attachmentIndex)
        {
            if (topic.Attachments != null)
                topic.Attachments[attachmentIndex].OpenAttachment(true);
        }

        #endregion

        #region AttachmentSelectionHanlder class
        private partial class AttachmentSelectionHanlder : IDisposable
        {
            
            /// <summary>
            /// Zero-based slot of the menu entry this handler serves; cmd_Click adds 1 for the host
            /// collection.
            /// </summary>
            private int _attachmentIndex = 0;
            private ApplicationHelper _appHelper = null;
            private Command _cmd = null;
            private ViewerComponent _viewerComponent = null;

            public AttachmentSelectionHanlder(ApplicationHelper appHelper, ViewerComponent vc)
            {
                _appHelper = appHelper;
                _viewerComponent = vc;
            }
            /// <summary>
            /// Temporarily sets the shared flag so the attachment opens in the host, then restores
            /// the previous value. The last item of the selection is taken as the topic.
            /// </summary>
            private void cmd_Click()
            {
                bool browserOpen = _viewerComponent._openingType.OpenExernally;
                _viewerComponent._openingType.OpenExernally = true;
                Topic tpc = _appHelper.ActiveDocument.Selection[_appHelper.ActiveDocument.Selection.Count] as Topic;
                Attachment atch = tpc.Attachments[_attachmentIndex + 1];
                atch.OpenAttachment(true);
                _viewerComponent._openingType.OpenExernally = browserOpen;

            }
        }
        #endregion

        /// <summary>
        /// Wraps a single flag so that the ribbon code, the nested handler class and the link
        /// handlers share one mutable instance through _openingType.
        /// </summary>
        private class OpeningType
        {
            public bool OpenExernally
            {
                get { return _openExernally; }
                set { _openExernally = value; }
            }

            private bool _openExernally = false;
        }

    }
}
