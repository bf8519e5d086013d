using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Elnerex.MindManager.Interop;
using Image = System.Drawing.Image;

namespace MindManagerViewer
{
    public delegate void UrlLoadingEventHandler(bool success);

    /// <summary>
    /// The viewer pane's window: a toolbar (back, forward, stop, refresh, home, grab URL, open outside, close),
    /// the address list of the selected topic's links and visited pages, and the embedded web browser. Office
    /// attachments are shown by the system's preview handler when the Office preview is on. Where the browser
    /// control has no engine to draw with (Mono's WebBrowser without its Gecko engine), the pane still loads
    /// the link and shows what it can: the page's title and text, or the file's name and size.
    /// </summary>
    public partial class ViewerForm : Form
    {
        /// <summary>A page finished loading (IViewer.BrowserUrlLoaded).</summary>
        public event BrowserUrlLoadedEventHandler OnUrlChanging;
        /// <summary>A link the pane was asked to show loaded (true) or could not be loaded (false).</summary>
        public event UrlLoadingEventHandler OnUrlLoading;
        /// <summary>The user closed the pane.</summary>
        public event EventHandler OnHideViewerPane;

        private const int MAX_VISITED_LINKS = 20;
        private static readonly bool BrowserHasNoEngine = Type.GetType("Mono.Runtime") != null;

        private ToolStrip toolBar;
        private ToolStripButton btnBack, btnForward, btnStop, btnRefresh, btnHome, btnGrabUrl, btnOpenExternally, btnClose;
        private ToolStrip addressBar;
        private ToolStripLabel lblUrl;
        private ToolStripComboBox cmbAddress;
        private ToolStripButton btnGo;
        private WebBrowser browser;
        private TextBox txtPageView;
        private Panel previewPanel;
        private StatusStrip statusBar;
        private ToolStripStatusLabel lblStatus;

        private string _locationUrl = string.Empty;
        private string _pageTitle = string.Empty;
        private bool _showingOfficeAttachment = false;
        private bool _warningChecked = false;
        private IPreviewHandler _previewHandler = null;

        public ViewerForm()
        {
            InitializeComponent();
            LoadHomePageOnInit = true;
        }

        /// <summary>Where the browser keeps its user data.</summary>
        public string DataDirectory { get; set; }
        /// <summary>The host's pane that holds this window.</summary>
        [CLSCompliant(false)]
        public TaskPane ParentTaskPane { get; set; }
        /// <summary>Whether the home page opens when the pane is first shown with nothing to show.</summary>
        public bool LoadHomePageOnInit { get; set; }
        /// <summary>The selected topic's links, listed in the address box.</summary>
        public BrowserLinksList BrowserLinks { get; set; }
        /// <summary>The page Grab URL takes.</summary>
        public string CurrentPage { get; set; }

        public string ComboText
        {
            get { return cmbAddress.Text; }
            set { cmbAddress.Text = value; }
        }

        private void InitializeComponent()
        {
            toolBar = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Name = "toolBar", LayoutStyle = ToolStripLayoutStyle.Flow };
            btnBack = Button("BrowserBackButton", AllForms.VIEW_PREVIOUS_RES, (s, e) => browser.GoBack());
            btnForward = Button("BrowserForwardButton", AllForms.VIEW_NEXT_RES, (s, e) => browser.GoForward());
            btnStop = Button("BrowserStopButton", AllForms.VIEW_STOP_RES, (s, e) => StopBrowsing());
            btnRefresh = Button("BrowserRefreshButton", AllForms.VIEW_REFRESH_RES, (s, e) => RefreshBrowser());
            btnHome = Button("BrowserHomeButton", AllForms.VIEW_HOME_RES, (s, e) => OpenHomeURL());
            btnGrabUrl = Button("BrowserGrabURLButton", AllForms.VIEW_ADD_LINK_RES, null);
            btnOpenExternally = Button("BrowserOpenExternallyButton", AllForms.VIEW_OPEN_EXTERNAL_RES, (s, e) => Utility.OpenExternally(GetLocationURL()));
            btnClose = Button("BrowserCloseButton", null, (s, e) => OnHideViewerPane?.Invoke(this, EventArgs.Empty));
            toolBar.Items.AddRange(new ToolStripItem[] { btnBack, btnForward, btnStop, btnRefresh, btnHome, new ToolStripSeparator(), btnGrabUrl, btnOpenExternally, btnClose });

            addressBar = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Name = "addressBar" };
            lblUrl = new ToolStripLabel(Utility.GetResourceString("BrowserPanelCaption"));
            cmbAddress = new ToolStripComboBox { Name = "cmbAddress", AutoSize = false, Width = 260 };
            cmbAddress.SelectedIndexChanged += cmbAddress_SelectedIndexChanged;
            cmbAddress.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) NavigateByPressingEnter(null); };
            btnGo = Button("BrowserGoButton", AllForms.VIEW_GO_RES, (s, e) => NavigateByPressingEnter(null));
            addressBar.Items.AddRange(new ToolStripItem[] { lblUrl, cmbAddress, btnGo });

            browser = new WebBrowser { Dock = DockStyle.Fill, Name = "browser", ScriptErrorsSuppressed = true };
            browser.Navigated += (s, e) => { _locationUrl = e.Url.ToString(); ComboText = _locationUrl; };
            browser.DocumentCompleted += browser_DocumentCompleted;
            browser.StatusTextChanged += (s, e) => lblStatus.Text = browser.StatusText;

            txtPageView = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Name = "txtPageView", Visible = BrowserHasNoEngine, BackColor = SystemColors.Window };
            previewPanel = new Panel { Dock = DockStyle.Fill, Name = "previewPanel", Visible = false };
            previewPanel.Resize += BrowserForm_Resize;

            statusBar = new StatusStrip { Name = "statusBar" };
            lblStatus = new ToolStripStatusLabel(Utility.GetResourceString("BrowserStatusBarReady")) { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
            statusBar.Items.Add(lblStatus);

            Text = Utility.GetResourceString("BrowserLongCaption");
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(400, 600);
            Controls.Add(previewPanel);
            Controls.Add(txtPageView);
            Controls.Add(browser);
            Controls.Add(statusBar);
            Controls.Add(addressBar);
            Controls.Add(toolBar);
            if (BrowserHasNoEngine) browser.Visible = false;
            VisibleChanged += ViewerForm_VisibleChanged;
        }

        private ToolStripButton Button(string textName, string imageResource, EventHandler click)
        {
            var button = new ToolStripButton(Utility.GetResourceString(textName)) { Name = "btn" + textName, DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
            if (imageResource != null)
            {
                using (Stream stream = GetType().Assembly.GetManifestResourceStream(imageResource))
                {
                    if (stream != null) button.Image = new Bitmap(Image.FromStream(stream));
                }
            }
            if (click != null) button.Click += click;
            return button;
        }

        #region Showing links

        public void NavigateToAddress(BrowserLink link)
        {
            if (link == null) return;
            if (link.Type == BrowserLinkType.Attachment && link.Url.IsOfficeDocType() && RegistryHelper.OfficePreview)
            {
                ShowOfficeAttachment(link.Url);
                return;
            }
            Navigate(link.Url);
        }

        /// <summary>The address typed in the address box.</summary>
        public void NavigateByPressingEnter(BrowserLink link)
        {
            string address = ComboText.Trim();
            if (address.Length > 0) Navigate(address);
        }

        private void Navigate(string url)
        {
            UnloadPreview();
            _locationUrl = url;
            _pageTitle = string.Empty;
            ComboText = url;
            lblStatus.Text = url;
            ShowIEWarningOnce();
            try
            {
                browser.Navigate(url);
            }
            catch (Exception ex)
            {
                Log.Logger.Warning("The browser could not navigate to " + url + ": " + ex.Message);
            }
            if (BrowserHasNoEngine) ShowWhatItCan(url);
        }

        public void NavToBlank()
        {
            Navigate(Utility.GetResourceString("AboutBlank"));
        }

        public void OpenHomeURL()
        {
            Navigate(RegistryHelper.HomePage);
        }

        public void StopBrowsing()
        {
            browser.Stop();
            lblStatus.Text = Utility.GetResourceString("BrowserStatusBarReady");
        }

        public void RefreshBrowser()
        {
            if (_locationUrl.Length == 0) return;
            browser.Refresh();
            if (BrowserHasNoEngine) ShowWhatItCan(_locationUrl);
        }

        /// <summary>Closes the document the pane shows.</summary>
        public void StopViewing()
        {
            StopBrowsing();
            NavToBlank();
        }

        /// <summary>Shows a Connect document (.mjc) for editing: the document it names opens in the pane.</summary>
        public void EditConnectDocument(string mjcPath)
        {
            NavigateToAddress(new BrowserLink(mjcPath, Path.GetFileName(mjcPath), BrowserLinkType.Attachment, string.Empty, string.Empty, 0, -1, null));
        }

        public void ViewConnectDocument(string mjcPath)
        {
            NavigateToAddress(new BrowserLink(mjcPath, Path.GetFileName(mjcPath), BrowserLinkType.HyperLink, string.Empty, string.Empty, 0, -1, null));
        }

        public string GetLocationURL()
        {
            return _locationUrl;
        }

        public string GetPageTitle()
        {
            string title = BrowserHasNoEngine ? _pageTitle : browser.DocumentTitle;
            return string.IsNullOrEmpty(title) ? _locationUrl : title;
        }

        public bool IsShowingOfficeAttachment()
        {
            return _showingOfficeAttachment;
        }

        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            LoadFinished(true);
        }

        private void LoadFinished(bool success)
        {
            lblStatus.Text = success ? GetPageTitle() : _locationUrl;
            Log.Logger.Info((success ? "Loaded " : "Could not load ") + _locationUrl);
            if (success) AddVisitedLink(_locationUrl);
            OnUrlLoading?.Invoke(success);
            if (success) OnUrlChanging?.Invoke();
        }

        /// <summary>
        /// Without a browser engine: the page's title and text (web pages, text files), or the file's name and
        /// size; a page or file that can't be had is a failed load.
        /// </summary>
        private void ShowWhatItCan(string url)
        {
            bool success = true;
            string text;
            try
            {
                if (url == Utility.GetResourceString("AboutBlank"))
                {
                    text = string.Empty;
                }
                else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Timeout = 10000;
                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        text = reader.ReadToEnd();
                        if (!(response.ContentType ?? "").StartsWith("text", StringComparison.OrdinalIgnoreCase)) text = url + " (" + response.ContentType + ")";
                    }
                }
                else
                {
                    string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    var info = new FileInfo(path);
                    string extension = info.Extension.ToLowerInvariant();
                    text = extension == ".txt" || extension == ".htm" || extension == ".html" || extension == ".xml" || extension == ".csv"
                        ? File.ReadAllText(path)
                        : info.Name + " (" + info.Length + " bytes)";
                }
                Match title = Regex.Match(text, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                _pageTitle = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : string.Empty;
                if (text.IndexOf("<html", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    text = Regex.Replace(text, "<(script|style)[^>]*>.*?</\\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    text = Regex.Replace(text, "<(br|/p|/h\\d|/div|/li|/tr|/title)[^>]*>", Environment.NewLine, RegexOptions.IgnoreCase);
                    text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", ""));
                    text = Regex.Replace(text, "[ \\t]*(\\r?\\n[ \\t]*)+", Environment.NewLine).Trim();
                }
            }
            catch (Exception ex)
            {
                success = false;
                text = url + Environment.NewLine + ex.Message;
            }
            txtPageView.Text = text;
            txtPageView.Visible = true;
            txtPageView.BringToFront();
            if (url != Utility.GetResourceString("AboutBlank")) LoadFinished(success);
        }

        private void ShowIEWarningOnce()
        {
            if (_warningChecked) return;
            _warningChecked = true;
            if (RegistryHelper.IsIEWarningEnabled() && !IsRequiredBrowserInstalled())
            {
                new IEWarning().Show();
            }
        }

        /// <summary>Internet Explorer 9 or later, in a 32-bit process.</summary>
        private static bool IsRequiredBrowserInstalled()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer"))
            {
                string version = key == null ? null : (key.GetValue("svcVersion") ?? key.GetValue("Version")) as string;
                int major;
                return version != null && int.TryParse(version.Split('.')[0], out major) && major >= 9 && IntPtr.Size == 4;
            }
        }

        private void ViewerForm_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && LoadHomePageOnInit && _locationUrl.Length == 0)
            {
                LoadHomePageOnInit = false;
                OpenHomeURL();
            }
        }

        #endregion

        #region Office preview

        /// <summary>The system's preview handler for the file type shows the document in the pane.</summary>
        private void ShowOfficeAttachment(string path)
        {
            UnloadPreview();
            _locationUrl = path;
            ComboText = path;
            _showingOfficeAttachment = true;
            string error = null;
            try
            {
                string clsid = null;
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(path) + @"\ShellEx\{8895b1c6-b41f-4c1c-a562-0d564250836f}"))
                {
                    if (key != null) clsid = key.GetValue(string.Empty) as string;
                }
                if (!File.Exists(path)) error = Utility.GetResourceString("PreviewHandlerErrorFileNotFound");
                else if (clsid == null) error = Utility.GetResourceString("PreviewHandlerErrorNoPreview");
                else
                {
                    object handler = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(clsid)));
                    ((IInitializeWithFile)handler).Initialize(path, 0);
                    _previewHandler = (IPreviewHandler)handler;
                    Rectangle rect = previewPanel.ClientRectangle;
                    _previewHandler.SetWindow(previewPanel.Handle, ref rect);
                    _previewHandler.DoPreview();
                    previewPanel.Visible = true;
                    previewPanel.BringToFront();
                }
            }
            catch (COMException ex)
            {
                error = string.Format(Utility.GetResourceString("PreviewHandlerErrorExceptionFormat"), ex.Message);
            }
            if (error != null)
            {
                txtPageView.Text = path + Environment.NewLine + error;
                txtPageView.Visible = true;
                txtPageView.BringToFront();
            }
            lblStatus.Text = path;
            LoadFinished(error == null);
        }

        private void UnloadPreview()
        {
            _showingOfficeAttachment = false;
            if (_previewHandler != null)
            {
                _previewHandler.Unload();
                Utility.Release(_previewHandler);
                _previewHandler = null;
            }
            previewPanel.Visible = false;
        }

        public void BrowserForm_Resize(object sender, EventArgs e)
        {
            if (_previewHandler != null)
            {
                Rectangle rect = previewPanel.ClientRectangle;
                _previewHandler.SetRect(ref rect);
            }
        }

        [ComImport, Guid("b7d14566-0509-4cce-a71f-0a554233bd9b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IInitializeWithFile
        {
            void Initialize([MarshalAs(UnmanagedType.LPWStr)] string pszFilePath, uint grfMode);
        }

        #endregion

        #region Address list

        public void RemoveAllComboItems()
        {
            cmbAddress.Items.Clear();
        }

        /// <summary>The topic's links, with the visited pages after them unless the visited list is reset.</summary>
        public void UpdateComboBox(bool withVisitedLinks)
        {
            cmbAddress.SelectedIndexChanged -= cmbAddress_SelectedIndexChanged;
            cmbAddress.Items.Clear();
            if (BrowserLinks != null)
            {
                foreach (BrowserLink link in BrowserLinks.GetAllLinks()) cmbAddress.Items.Add(link);
            }
            cmbAddress.SelectedIndexChanged += cmbAddress_SelectedIndexChanged;
            if (withVisitedLinks) FillVisitedLinks();
        }

        /// <summary>Selects the entry; with navigate the pane shows it.</summary>
        public void SetSelectedIndex(int index, bool navigate)
        {
            if (index < 0 || index >= cmbAddress.Items.Count) return;
            if (!navigate) cmbAddress.SelectedIndexChanged -= cmbAddress_SelectedIndexChanged;
            cmbAddress.SelectedIndex = index;
            if (!navigate) cmbAddress.SelectedIndexChanged += cmbAddress_SelectedIndexChanged;
        }

        /// <summary>Adds the pages visited before (the recent file list) to the address list.</summary>
        public void FillVisitedLinks()
        {
            foreach (string visited in ReadVisitedLinks())
            {
                if (!cmbAddress.Items.Contains(visited)) cmbAddress.Items.Add(visited);
            }
        }

        private void cmbAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the entry the pane already shows (the list selects it after a load) loads nothing again.
            var link = cmbAddress.SelectedItem as BrowserLink;
            if ((link != null ? link.Url : cmbAddress.SelectedItem as string) == _locationUrl) return;
            if (link != null) NavigateToAddress(link);
            else if (cmbAddress.SelectedItem is string) Navigate((string)cmbAddress.SelectedItem);
        }

        private static List<string> ReadVisitedLinks()
        {
            var visited = new List<string>();
            using (RegistryKey list = Registry.CurrentUser.CreateSubKey(AllForms.REG_RECENT_FILE_PATH))
            {
                foreach (string name in list.GetSubKeyNames())
                {
                    using (RegistryKey entry = list.OpenSubKey(name))
                    {
                        string path = entry?.GetValue("Path") as string;
                        if (path != null) visited.Add(path);
                    }
                }
            }
            return visited;
        }

        /// <summary>Keeps the page in the recent file list (RecentFileList\n\Path), the last MAX_VISITED_LINKS.</summary>
        private static void AddVisitedLink(string url)
        {
            if (string.IsNullOrEmpty(url) || url == Utility.GetResourceString("AboutBlank")) return;
            List<string> visited = ReadVisitedLinks();
            visited.Remove(url);
            visited.Insert(0, url);
            if (visited.Count > MAX_VISITED_LINKS) visited.RemoveRange(MAX_VISITED_LINKS, visited.Count - MAX_VISITED_LINKS);
            using (RegistryKey list = Registry.CurrentUser.CreateSubKey(AllForms.REG_RECENT_FILE_PATH))
            {
                foreach (string name in list.GetSubKeyNames())
                {
                    int index;
                    if (!int.TryParse(name, out index) || index >= visited.Count) list.DeleteSubKeyTree(name, false);
                }
                for (int i = 0; i < visited.Count; i++)
                {
                    using (RegistryKey entry = list.CreateSubKey(i.ToString()))
                    {
                        entry.SetValue("Path", visited[i]);
                    }
                }
            }
        }

        #endregion

        #region Keys and Grab URL

        public bool IsComboSelected()
        {
            return cmbAddress.Focused;
        }

        public bool IsBrowserSelected()
        {
            return browser.ContainsFocus || txtPageView.ContainsFocus;
        }

        /// <summary>Keys the host would take (Hooks): F5 refreshes, Ctrl+A selects the whole page.</summary>
        public void BrowserKeyPressed(string keys)
        {
            if (keys == "{F5}") RefreshBrowser();
            else if (keys == "^a")
            {
                if (BrowserHasNoEngine) txtPageView.SelectAll();
                else browser.Document?.ExecCommand("SelectAll", false, null);
            }
        }

        public void AddGrabURLClickEventHandler(EventHandler handler)
        {
            btnGrabUrl.Click += handler;
        }

        public void RemoveGrabURLClickEventHandler(EventHandler handler)
        {
            btnGrabUrl.Click -= handler;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing) UnloadPreview();
            base.Dispose(disposing);
        }
    }
}
