/*
 * Runs a window that stacks pages (capture, login, progress, result) in the right panel of a split
 * container and switches between them as a cloud session starts, ends or sends a capture. The
 * constructor picks the UI culture from a /Language argument, registry settings or the installed
 * culture before any control or resource string is created. Load checks two registry switches,
 * handles /?, creates the CaptureManager and opens a session from a /UserToken argument or a token
 * stored in the registry, falling back to the login page. The CaptureManager's SessionChanged
 * event decides the visible page and the bottom bar, and it broadcasts a registered window message
 * when m_notificationNeeded is set; WndProc receives that message and re-reads the stored token.
 * One CancellationTokenSource is shared by the capture page and every send, and the closing
 * handler cancels it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.CaptureTool.Pages;
using Elnerex.Cloud;
using Elnerex.CaptureTool.Utils;
using Elnerex.IO.Utilities;
using Elnerex.UI;

using Microsoft.Win32;
using System.Globalization;
using System.Diagnostics;
using System.Net;

namespace Elnerex.CaptureTool
{
    public class CaptureToolForm : Form
    {
        /// <summary>
        /// Raised with the page just brought to front as sender, or with null when RemovePage
        /// leaves no page in the panel; the EventArgs is always null.
        /// </summary>
        public event EventHandler TopPageChanged;

        /// <summary>
        /// The culture has to be set before InitializeComponent and InitializeFromResources, so
        /// that resource strings load in the chosen language.
        /// </summary>
        public CaptureToolForm()
        {
            m_cancelationSource = new CancellationTokenSource();

            m_cloudUri = new Uri(cCloudUrl);

            string languageParam = Environment.GetCommandLineArgs().FirstOrDefault(arg => arg.StartsWith(cParamLanguage, StringComparison.OrdinalIgnoreCase));
            // Example: "/Language:de" splits on ':' into ["/Language", "de"], and the last element
            // "de" is used; a bare "/Language" yields "/Language", which matches no table key, so
            // SetLanguage falls back to the registry and the installed culture.
            string language = languageParam?.Split(cParamsDelimiter)?.LastOrDefault();
            SetLanguage(language);

            InitializeComponent();
            InitializeFromResources();

            // Stored so that ShowMainForm can restore the Normal or Maximized state the window had
            // before it was minimized to the tray.
            m_lastWindowState = this.WindowState;
        }

        #region Events handlers

        /// <summary>
        /// There are two cases: sends the user started ask for confirmation, and internal
        /// operations are cancelled without asking. After a Yes the close is still cancelled here,
        /// because OnSend calls Close itself once its await ends and it sees m_closeRequested.
        /// </summary>
        private async void OnCaptureToolFormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_captureManager?.HasActiveOperations ?? false)
            {
                m_closeRequested = true;
                ShowMainForm();

                if (MessageBox.Show(this, Elnerex.CaptureTool.Properties.Resources.CancelSending,
                    Elnerex.CaptureTool.Properties.Resources.WindowTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    m_cancelationSource.Cancel();
                    // Keeps the window alive until the cancelled SendAsync returns to OnSend,
                    // which then closes the form.
                    e.Cancel = true;
                }
                else
                {
                    // With No, the flag is cleared so OnSend shows the result page as usual
                    // instead of closing.
                    m_closeRequested = false;
                    e.Cancel = true;
                }
            }
            else if (m_captureManager?.HasActiveInternalOperations ?? false)
            {
                m_closeRequested = true;
                m_cancelationSource.Cancel();

                // Polls up to five times with 100 ms delays, about 500 ms at most, for internal
                // operations to wind down after cancellation.
                for (int i=0; i<5 && (m_captureManager?.HasActiveInternalOperations ?? false); ++i)
                {
                    await Task.Delay(100);
                }
            }
        }

        /// <summary>
        /// Also reached from the result page's TryAgain with null sender and args, and it resends
        /// the same capture page content.
        /// </summary>
        private async void OnSend(object sender, EventArgs e)
        {
            ShowProgressPage();

            bool res = false;
            string error = null;
            // A cancellation leaves res false and error null. An HTTP error gets a message only
            // for the admin-control status or 413; any other exception also gives a failure page
            // with no message.
            try
            {
                res = await m_captureManager.SendAsync(m_capturePage, m_cancelationSource.Token);
            }
            catch (OperationCanceledException)
            { }
            catch (HttpRequestExtendedException httpEx)
            {
                if (httpEx.CloudResponseStatusCode == CloudResponseStatusCode.DisabledByAdminControl)
                {
                    error = Elnerex.CaptureTool.Properties.Resources.DisabledByAdminControl;
                }
                else if (httpEx.StatusCode == HttpStatusCode.RequestEntityTooLarge)
                {
                    error = Elnerex.CaptureTool.Properties.Resources.OverCaptureSizeLimit;
                }
            }
            catch (Exception)
            { }

            // Set by the closing handler while the send was running; the second Close passes
            // through OnCaptureToolFormClosing again.
            if (!m_closeRequested)
            {
                this.ShowResultPage(res, error);
                // The progress page is moved behind the others rather than removed, so
                // ShowProgressPage finds and reuses it on the next send.
                this.SendProgressPageToBottom();
            }
            else
            {
                this.Close();
            }
        }

        private void OnNotifyIconClick(object sender, MouseEventArgs e)
        {
            // Only the left button restores the window; the right button opens
            // m_notifyIconContextMenu, which is attached in InitializeComponent.
            if (e.Button == MouseButtons.Left)
            {
                ShowMainForm();
            }
        }

        private void OnOpenMenuItemClick(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        private void OnCloseMenuItemClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnMenuButtonClick(object sender, EventArgs e)
        {
            // A mouse click opens the menu at the cursor position, which is already relative to
            // the button.
            if (e is MouseEventArgs && sender is Control)
            {
                MouseEventArgs mouseArgs = e as MouseEventArgs;
                Control senderControl = sender as Control;

                m_contextMenu.Show(senderControl, mouseArgs.Location);
            }
            else if (sender is Control)
            {
                // A click that carries no mouse position (the keyboard, or Mono's Button) opens the menu below the button.
                Control senderControl = sender as Control;

                m_contextMenu.Show(senderControl, new Point(0, senderControl.Height));
            }
        }

        private async void OnSignOutMenuItemClick(object sender, EventArgs e)
        {
            // The stored token is removed before logging out, so a later start or a broadcast from
            // another process does not sign back in with it.
            if (m_captureManager.IsConnected)
            {
                RemoveRefreshToken();
                // The guard's actions set m_notificationNeeded to true and then back to false
                // around the logout, so the SessionChanged it raises broadcasts the connection
                // change to other windows.
                using (new RAIIGuard(() => { m_notificationNeeded = true; }, () => { m_notificationNeeded = false; }))
                { 
                    await m_captureManager.Logout();
                }
            }
        }

        private void OnViewCaptureQueueMenuItemClick(object sender, EventArgs e)
        {
            ShowQueue();
        }

        /// <summary>
        /// Startup order matters: InitializeCaptureService may replace m_cloudUri, and the token is
        /// stored under that URI, so the token is read only after the service is set up.
        /// </summary>
        private async void OnCaptureToolFormLoad(object sender, EventArgs e)
        {
            if (!IsAllowedToRun())
            {
                // When the registry switches forbid running, the shortcut hotkeys are disabled
                // before the form closes.
                MmUtils mmUtils = new MmUtils();
                mmUtils.DisableShortcutHotkeys();

                this.Close();
                return;
            }

            string[] args = Environment.GetCommandLineArgs();

            // This is an exact, case-sensitive match on the whole argument "/?", unlike the prefix
            // matches used for the other switches.
            if (args.Contains(cParamHelp))
            {
                ShowHelpMessage();
                this.Close();
                return;
            }

            if (!InitializeCaptureService())
            {
                this.Close();
                return;
            }

            bool notificationNeeded = false;

            string refreshToken = string.Empty;
            string idToken = string.Empty;

            string tokenParam = args.FirstOrDefault(arg => arg.StartsWith(cParamToken, StringComparison.OrdinalIgnoreCase));

            if (!string.IsNullOrEmpty(tokenParam))
            {
                // Example: "/UserToken:abc" gives "abc". A token passed this way is persisted, and
                // notificationNeeded is set so other windows learn of the new connection.
                refreshToken = tokenParam.Split(cParamsDelimiter).LastOrDefault();
                if (!string.IsNullOrEmpty(refreshToken))
                {
                    StoreRefreshToken(refreshToken);
                    notificationNeeded = true;
                }
            }
            else
            {
                // Without the argument, the token is read from the secure registry setting keyed
                // by the cloud URL, and no broadcast is requested.
                refreshToken = ReadRefreshToken();
            }

            if (args.Contains("/SystemTray", StringComparer.OrdinalIgnoreCase))
            {
                // Minimizing raises Resize, and OnCaptureToolFormResize then hides the window and
                // shows the tray icon.
                this.WindowState = FormWindowState.Minimized;
            }

            bool hasSession = false;
            if (!string.IsNullOrEmpty(refreshToken))
            {
                using (new RAIIGuard(() => { m_notificationNeeded = notificationNeeded; }, () => { m_notificationNeeded = false; }))
                {
                    // idToken is still empty here. The session is attempted only with a non-empty
                    // refresh token, and a false result or no token leads to the login page.
                    hasSession = await m_captureManager.ChangeSession(refreshToken, idToken);
                }
            }

            if (!hasSession)
            {
                ShowLoginPage();
            }
        }

        /// <summary>
        /// Runs for every session change, including sign-out, when CurrentUser is null. Any
        /// exception while updating the UI falls back to the login page.
        /// </summary>
        private void OnSessionChanged(object sender, EventArgs e)
        {
            try
            {
                if (m_notificationNeeded)
                {
                    // The message goes to all top-level windows, including other instances of this
                    // form, which handle it in WndProc.
                    WinApi.PostMessage(WinApi.HWND_BROADCAST, cConnectionChangedMessageId, IntPtr.Zero, IntPtr.Zero);
                }

                CloudUser currentUser = m_captureManager.CurrentUser;

                this.SetBottomMenu(currentUser);

                if (currentUser != null)
                {
                    this.SetTopPage(m_capturePage);

                    // A null Snap value means no restriction, and only an explicit false closes
                    // the tool after the warning.
                    if (currentUser.ParentalControls?.Snap != null && !currentUser.ParentalControls.Snap.Value)
                    {
                        MessageBox.Show(this, Elnerex.CaptureTool.Properties.Resources.DisabledByAdminControl,
                            Elnerex.CaptureTool.Properties.Resources.WindowTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.Close();
                    }
                }
                else
                {
                    this.ShowLoginPage();
                }
            }
            catch
            {
                this.ShowLoginPage();
            }
        }

        /// <summary>
        /// Triggered by the broadcast message. A session switch happens only when the stored token
        /// differs from the current one, and m_notificationNeeded is not set here, so the resulting
        /// SessionChanged does not broadcast again.
        /// </summary>
        private async Task OnMmConnectionStateChanged()
        {
            // read current refresh token
            string refreshToken = this.ReadRefreshToken();
            // check if we're not yet logged in using this refresh token
            if (!m_captureManager.IsRefreshTokenEquals(refreshToken))
            {
                // use new refresh token to change session
                await m_captureManager.ChangeSession(refreshToken, null);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The base handler runs first so that normal window processing is not affected by the
            // two custom messages.
            base.WndProc(ref m);

            if (m.Msg == cConnectionChangedMessageId)
            {
                this.OnMmConnectionStateChanged();
            }
            else if (m.Msg == SingleInstanceHelper.cProcessMessageId)
            {
                m.Result = (IntPtr)1; // process message and notify that new instance should exit
            }
        }

        private void OnCaptureToolFormResize(object sender, EventArgs e)
        {
            // Minimizing hides the window from the taskbar and leaves only the tray icon. Any
            // other state is remembered for ShowMainForm.
            if (this.WindowState == FormWindowState.Minimized)
            {
                m_notifyIcon.Visible = true;
                this.Hide();
            }
            else
            {
                m_lastWindowState = this.WindowState;
            }
        }

        private void OnHelpButtonClick(object sender, System.EventArgs e)
        {
            using (AboutForm aboutForm = new AboutForm())
            {
                aboutForm.ShowDialog(this);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Overwrites the designer's literal English texts with localized resources, so it has to
        /// run after InitializeComponent.
        /// </summary>
        private void InitializeFromResources()
        {
            this.Text = Elnerex.CaptureTool.Properties.Resources.WindowTitle;
            m_notifyIcon.Text = Elnerex.CaptureTool.Properties.Resources.WindowTitle;
            m_notifyIcon.BalloonTipTitle = m_notifyIcon.Text;

            m_openMenuItem.Text = Elnerex.CaptureTool.Properties.Resources.Open;

            m_closeMenuItem.Text = Elnerex.CaptureTool.Properties.Resources.CloseButtonTitle;

            m_loggedUserLabel.Text = Elnerex.CaptureTool.Properties.Resources.SignInInvite;

            m_helpButton.Text = Elnerex.CaptureTool.Properties.Resources.Help;

            m_signOutMenuItem.Text = Elnerex.CaptureTool.Properties.Resources.SignOut;
            m_captureQueueMenuItem.Text = Elnerex.CaptureTool.Properties.Resources.ViewQueueMenuItem;
        }

        /// <summary>
        /// The result page is created once and the handler is attached only then; later calls just
        /// reset its state, and the handler built on those calls is not used.
        /// </summary>
        private void ShowResultPage(bool successPage, string errorComment = null)
        {
            EventHandler handler = new EventHandler((sender, args) =>
            {
                ResultStateArgs eventArgs = args as ResultStateArgs;

                if (eventArgs != null)
                {
                    switch (eventArgs.ResultState)
                    {
                        case ResultState.CaptureMore:
                            // CaptureMore clears the capture page, while StartOver returns to it
                            // with the previous content kept.
                            m_capturePage.ClearContent();
                            this.SetTopPage(m_capturePage);
                            break;

                        case ResultState.StartOver:
                            this.SetTopPage(m_capturePage);
                            break;

                        case ResultState.TryAgain:
                            OnSend(null, null);
                            break;

                        case ResultState.ViewQueue:
                            this.ShowQueue();
                            break;
                    }
                }
            });

            if (m_captureResultPage == null)
            {
                // The page is created on the thread that owns the form, so it can be added to
                // Panel2 there.
                this.InvokeIfRequired(() => 
                { 
                    m_captureResultPage = new CaptureResultPage(successPage, errorComment);
                });
                
                m_captureResultPage.ResultEvent += handler;
            }
            else
            {
                m_captureResultPage.SetPageState(successPage, errorComment);
            }

            this.SetTopPage(m_captureResultPage);
            m_captureResultPage.Show();
        }

        private void ShowQueue()
        {
            MmUtils mmUtils = new MmUtils();
            string mmFolder = string.Empty;
            // When found, the located executable is started with a command-line switch; otherwise
            // the message includes whatever path text the search returned, possibly empty.
            if (mmUtils.TryFindMindManager(out mmFolder))
            {
                Process.Start(mmFolder, "/ShowTaskPane:14");
            }
            else
            {
                MessageBox.Show(string.Format(Elnerex.CaptureTool.Properties.Resources.MmNotFound, mmFolder),
                                Elnerex.CaptureTool.Properties.Resources.WindowTitle,
                                MessageBoxButtons.OK);
            }
        }

        private void ShowLoginPage()
        {
            LoginPage loginPage = null;

            // An existing login page in the panel is reused, so repeated calls do not stack
            // several login pages.
            foreach (Control control in m_splitContainer.Panel2.Controls)
            {
                if (control is LoginPage) { loginPage = control as LoginPage; break; }
            }

            if (loginPage == null)
            {
                EventHandler loginHandler = null;
                // The handler removes itself and disposes the page through the using block once
                // login finishes. An empty RefreshToken skips the session change, and the page is
                // simply removed.
                loginHandler = async (sender, args) =>
                {
                    using (LoginPage page = sender as LoginPage)
                    {
                        if (page != null)
                        {
                            page.LogInComplete -= loginHandler;

                            if (page.RefreshToken.Length > 0)
                            {
                                // The token is persisted before ChangeSession, so the next start
                                // and the broadcast receiver can read it from the registry.
                                StoreRefreshToken(page.RefreshToken);
                                using (new RAIIGuard(() => { m_notificationNeeded = true; }, () => { m_notificationNeeded = false; }))
                                {

                                    await m_captureManager.ChangeSession(page.RefreshToken, page.IdToken);

                                }
                            }
                            RemovePage(page);
                        }
                    }
                };

                string langName = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                string langParam = "authenticate?context=capture-queue";
                // A missing key gives a default pair with a null Key, which is why the test is
                // IsNullOrEmpty. Example: UI culture de-DE gives "de", which matches "De", so
                // "&lang=de" is appended; "it" matches nothing, and no lang parameter is added.
                if (!string.IsNullOrEmpty(m_twoLetterLanguageNameToName.FirstOrDefault(kvp => kvp.Key.Equals(langName, StringComparison.OrdinalIgnoreCase)).Key))
                {
                    langParam = $"{langParam}&lang={langName}";
                }

                // The relative "authenticate?..." is resolved against m_cloudUri, so with a base
                // ending in '/' it is appended after the base path.
                Uri authorizeUri = new Uri(m_cloudUri, langParam);

                InvokeIfRequired(() => { loginPage = new LoginPage(authorizeUri); });
                loginPage.LogInComplete += loginHandler;
            }

            this.SetTopPage(loginPage);
            this.ShowPage(loginPage);
        }

        private void ShowProgressPage()
        {
            ProgressPage progressPage = null;

            foreach (Control control in m_splitContainer.Panel2.Controls)
            {
                if (control is ProgressPage) { progressPage = control as ProgressPage; break; }
            }

            if (progressPage == null)
            {
                // Created once and kept in Panel2; SendProgressPageToBottom only pushes it back,
                // so later searches find it.
                this.InvokeIfRequired(() => { progressPage = new ProgressPage(); });
            }

            this.SetTopPage(progressPage);
            this.ShowPage(progressPage);
        }

        private void ShowHelpMessage()
        {
            StringBuilder sb = new StringBuilder("MindManager Snap command line switch options:\n");

            sb.Append("-----------------------------------------------------------------\n\n");

            sb.Append("/SystemTray");
            sb.Append("\nRuns MindManager Snap and hides to the System Tray.\n\n");

            sb.AppendFormat("{0}{1}<language code>", cParamLanguage, cParamsDelimiter);
            sb.Append("\nRuns MindManager Snap with selected localization.\n");
            // The keys come from the SortedList in sorted order: De, En, Es, Fr, Ja, Nl, Ru, Zh.
            sb.AppendFormat("Possible values: {0}\n\n", string.Join(", ", m_twoLetterLanguageNameToName.Keys));

            sb.Append(cParamToken);
            sb.Append("\nRuns MindManager Snap and tries to connect to Snap Service with selected Refresh Token.");

            MessageBox.Show(this, sb.ToString(),
                Elnerex.CaptureTool.Properties.Resources.WindowTitle, MessageBoxButtons.OK, MessageBoxIcon.Question);
        }

        private void SendProgressPageToBottom()
        {
            foreach (Control control in this.m_splitContainer.Panel2.Controls)
            {
                if (control is ProgressPage)
                {
                    ProgressPage progressPage = control as ProgressPage;
                    // SendToBack moves the page to the end of Panel2.Controls, so GetTopPage picks
                    // the page that was shown before it.
                    this.InvokeIfRequired(() => { progressPage.SendToBack(); });
                }
            }
        }

        /// <summary>
        /// Adds the page to Panel2 only once, and BringToFront moves it to index 0 of Controls,
        /// which is the order GetTopPage relies on. The event fires on the caller's thread.
        /// </summary>
        private void SetTopPage(Page page)
        {
            Action action = new Action(() =>
            {
                if (!this.m_splitContainer.Panel2.Controls.Contains(page))
                {
                    this.m_splitContainer.Panel2.SuspendLayout();
                    this.m_splitContainer.Panel2.Controls.Add(page);
                    page.Dock = DockStyle.Fill;
                    page.Location = new System.Drawing.Point(0, 0);
                    page.TabIndex = 0;
                    this.m_splitContainer.Panel2.ResumeLayout(false);
                }

                page.BringToFront();
            });

            this.InvokeIfRequired(action);

            TopPageChanged?.Invoke(page, null);
        }

        private void RemovePage(Page page)
        {
            // Removal runs on the UI thread, and the event then reports whichever page is now
            // first in the z-order.
            this.InvokeIfRequired(() => { this.m_splitContainer.Panel2.Controls.Remove(page); });

            // set new top page (if there is none - event will be triggered with null reference
            TopPageChanged?.Invoke(this.GetTopPage(), null);
        }

        private void ShowPage(Page page)
        {
            this.InvokeIfRequired(() => { page.Show(); });
        }

        /// <summary>
        /// Controls are ordered front-most first, so the first Page found is the visible one.
        /// </summary>
        private Page GetTopPage()
        {
            Page result = null;

            foreach (Control control in this.m_splitContainer.Panel2.Controls)
            {
                if (control is Page) { result = control as Page; break; }
            }

            return result;
        }

        // flag to check if it's time to start Capture Tool
        private bool IsAllowedToRun()
        {
            // A missing registry value counts as 1 (allowed). Example: InternetConnectionEnabled 0
            // gives false whatever CaptureEnabled is; both missing give true; a non-numeric
            // CaptureEnabled fails TryParse and gives false.
            bool result = true;

            MmUtils mmUtils = new MmUtils();

            uint regValue;
            if (uint.TryParse((mmUtils.ReadRegistrySettingsValue("InternetConnectionEnabled") ?? 1).ToString(), out regValue) && regValue == 1)
            {
                result = uint.TryParse((mmUtils.ReadRegistrySettingsValue("CaptureEnabled") ?? 1).ToString(), out regValue) && regValue == 1;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sets both the UI culture and the formatting culture, and always ends with some culture
        /// set, using en-US as the last fallback.
        /// </summary>
        private void SetLanguage(string language)
        {
            bool specificLanguageDetected = false;

            if (!string.IsNullOrEmpty(language))
            {
                foreach (var twoLetterLanguageNameAndName in m_twoLetterLanguageNameToName)
                {
                    // Example: "ja", "JA" or "Ja" all match the key "Ja" and select ja-JP.
                    if (language.Equals(twoLetterLanguageNameAndName.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        CultureInfo.CurrentUICulture = new CultureInfo(twoLetterLanguageNameAndName.Value);
#pragma warning disable CS0618 // Type or member is obsolete
                        CultureInfo.CurrentCulture = new CultureInfo(twoLetterLanguageNameAndName.Value);
#pragma warning restore CS0618 // Type or member is obsolete
                        specificLanguageDetected = true;
                        break;
                    }
                }
            }

            if (!specificLanguageDetected)
            {
                MmUtils mmUtils = new MmUtils();

                // we're going to detect language by going that way
                // - read resource language from the registry
                // - assume 'InstalledUICulture' is the one we're looking for
                // - finally we're going to set English (United States)
                var regObj = mmUtils.ReadRegistrySettingsValue("ResourceLanguage") ??
                             (m_twoLetterLanguageNameToName.FirstOrDefault(kvp => kvp.Key.Equals(CultureInfo.InstalledUICulture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase)).Value ?? string.Empty);

                // Registry names match keys case-insensitively, while full culture names match
                // values case-sensitively. Example: no registry value and an installed culture of
                // "fr" gives "fr-FR", which matches a value; an installed "it" gives an empty
                // string, no match, and therefore en-US.
                var systemResourceLanguage = m_mmLanguageNameToName.FirstOrDefault(kvp => {
                    return kvp.Key.Equals(regObj.ToString(), StringComparison.OrdinalIgnoreCase) ||
                        kvp.Value.Equals(regObj.ToString());
                }).Value;

                if (string.IsNullOrEmpty(systemResourceLanguage))
                {
                    systemResourceLanguage = "en-US";
                }

                CultureInfo.CurrentUICulture = new CultureInfo(systemResourceLanguage);
#pragma warning disable CS0618 // Type or member is obsolete
                CultureInfo.CurrentCulture = new CultureInfo(systemResourceLanguage);
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }

        /// <summary>
        /// Does nothing unless the window is minimized. It shows the window, restores the
        /// remembered state and hides the tray icon again.
        /// </summary>
        private void ShowMainForm()
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                base.Show();
                this.Activate();
                this.WindowState = m_lastWindowState;
                m_notifyIcon.Visible = false;
            }
        }

        private bool InitializeCaptureService()
        {
            bool result = false;

            try
            {
                // A cloud URL in the registry overrides the default cCloudUrl, and the token
                // storage key follows from the result.
                string baseUrl = MmRegistryUtilities.ReadCloudUrl();
                if (!string.IsNullOrEmpty(baseUrl))
                {
                    m_cloudUri = new Uri(baseUrl);
                }

                // create capture service
                m_captureManager = new CaptureManager(m_cloudUri);

                // set up handlers and communication related objects
                m_capturePage.CancelationToken = m_cancelationSource.Token;
                // The capture page gets the same token that the closing handler cancels, so
                // cancelling stops both page operations and sends.
                m_capturePage.CaptureManager = m_captureManager;

                // initialize events
                m_capturePage.Send += OnSend;

                m_captureManager.SessionChanged += OnSessionChanged;

                result = true;
            }
            catch (Exception)
            {
                // The error is shown, and the false result makes Load close the form.
                MessageBox.Show(this, Elnerex.CaptureTool.Properties.Resources.MmCanNotBeInitialized,
                        Elnerex.CaptureTool.Properties.Resources.WindowTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return result;
        }

        private void DisposeCaptureService()
        {
            m_captureManager?.Dispose();
            m_captureManager = null;
        }

        /// <summary>
        /// The menu button with sign-out and queue items is visible only while a user is signed in.
        /// </summary>
        private void SetBottomMenu(CloudUser user)
        {

            Action action = new Action(() =>
            {
                if (user != null)
                {
                    m_loggedUserLabel.Text = user.Name;
                    m_menuButton.Visible = true;
                }
                else
                {
                    m_loggedUserLabel.Text = Elnerex.CaptureTool.Properties.Resources.SignInInvite;
                    m_menuButton.Visible = false;
                }
            });

            this.InvokeIfRequired(action);
        }

        private void InvokeIfRequired(Action action)
        {
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so a background caller waits until the UI thread has run
                // the action.
                this.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// The name joins a fixed identifier with the major version, so only processes built with
        /// the same major version share this message.
        /// </summary>
        private static readonly string MM_CLOUD_CONNECTION_CHANGED = string.Format("37A7B09F-3143-40B3-A5CF-99DD55410A0E.{0}", SingleInstanceHelper.cMajorVersion);

        /// <summary>
        /// RegisterWindowMessage returns the same id for the same string in every process of the
        /// session, which lets broadcasts reach other instances.
        /// </summary>
        private static readonly int cConnectionChangedMessageId = WinApi.RegisterWindowMessage(MM_CLOUD_CONNECTION_CHANGED);

        // '2-letter' to 'lang-code' mapping table to be on sync with Elnerex.CaptureTool.Properties.Resources
        private static readonly SortedList<string, string> m_twoLetterLanguageNameToName = new SortedList<string, string>()
        {
            { "De", "de-DE" }, { "En", "en-US" }, { "Es", "es-ES" }, { "Fr", "fr-FR" },
            { "Ja", "ja-JP" }, { "Nl", "nl-NL" }, { "Ru", "ru-RU" }, { "Zh", "zh-CN" }
        };

        /// <summary>
        /// Keys are the language names read from the ResourceLanguage registry value; SetLanguage
        /// compares against both keys and values.
        /// </summary>
        private static readonly Dictionary<string, string> m_mmLanguageNameToName = new Dictionary<string, string>()
        {
            { "ChineseSimplified", "zh-CN" }, { "English", "en-US" }, { "French", "fr-FR" },
            { "German", "de-DE" }, { "Japanese", "ja-JP" }, { "Russian", "ru-RU" },
            { "Spanish", "es-ES" }, { "Dutch", "nl-NL" }
        };

        private string ReadRefreshToken()
        {
            // Tokens are stored per cloud endpoint, because the value name is the cloud URL
            // string; cEntropy is passed to both the read and the write.
            return MmRegistryUtilities.ReadSecureMmRegistrySetting(m_cloudUri.OriginalString, cEntropy);
        }

        private void StoreRefreshToken(string refreshToken)
        {
            MmRegistryUtilities.WriteSecureMmRegistrySetting(m_cloudUri.OriginalString, cEntropy, refreshToken);
        }

        private void RemoveRefreshToken()
        {
            // Writes an empty string under the same value name rather than deleting the value.
            Registry.SetValue(MmRegistryUtilities.MmRegistrySettingsLocation, m_cloudUri.OriginalString, string.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The CaptureManager is disposed together with the form's designer components.
                DisposeCaptureService();

                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Fields

        private const string cCloudUrl = "https://cloud.example/";
        private const string cParamLanguage = "/Language";
        private const string cParamUserName = "/UserName";
        private const string cParamToken = "/UserToken";
        private const string cParamHelp = "/?";
        private const string cEntropy = "ENTROPY_PLACEHOLDER";
        /// <summary>
        /// Separates a switch from its value, as in "/Language:de" and "/UserToken:abc".
        /// </summary>
        private const char cParamsDelimiter = ':';

        private CaptureManager m_captureManager = null;
        private CaptureResultPage m_captureResultPage;

        /// <summary>
        /// Created once in the constructor and shared by the capture page and every send.
        /// </summary>
        private CancellationTokenSource m_cancelationSource;

        private Uri m_cloudUri;

        /// <summary>
        /// Written by the closing handler and read by OnSend when its await ends, to choose between
        /// showing the result and closing.
        /// </summary>
        private bool m_closeRequested = false;
        /// <summary>
        /// False except while a guard is active around a session change; OnSessionChanged
        /// broadcasts only while it is true.
        /// </summary>
        private bool m_notificationNeeded = false;

        #region Win Forms Generated Fields

        private System.ComponentModel.IContainer components;

        private NotifyIcon m_notifyIcon;
        private FormWindowState m_lastWindowState;
        private SplitContainer m_splitContainer;
        private PictureBox m_mainPicture;

        /// <summary>
        /// Added to Panel2 by the designer and made the top page by OnSessionChanged once a user is
        /// signed in.
        /// </summary>
        private CapturePage m_capturePage;

        private ContextMenuStrip m_contextMenu;
        private ToolStripMenuItem m_signOutMenuItem;
        private ToolStripMenuItem m_captureQueueMenuItem;

        private TableLayoutPanel m_baseTableLayoutPanel;
        private TableLayoutPanel m_bottomPanel;

        private Label m_loggedUserLabel;
        private Button m_menuButton;
        private Button m_helpButton;
        private Splitter m_topSplitter;
        private Splitter m_bottomSplitter;
        private UI.Controls.PictureBox m_snapLogoPictureBox;

        private ContextMenuStrip m_notifyIconContextMenu;
        private ToolStripMenuItem m_openMenuItem;
        private ToolStripMenuItem m_closeMenuItem;
        /// <summary>
        /// Lays out four rows: a 1 px top line, the split container (fixed 225 px picture panel
        /// plus the page panel), a 1 px bottom line and a 32 px bar with user label, menu button
        /// and help button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaptureToolForm));
            this.m_notifyIcon = new NotifyIcon(this.components);
            this.m_notifyIconContextMenu = new ContextMenuStrip(this.components);
            this.m_openMenuItem = new ToolStripMenuItem();
            this.m_closeMenuItem = new ToolStripMenuItem();
            this.m_splitContainer = new SplitContainer();
            this.m_snapLogoPictureBox = new UI.Controls.PictureBox();
            this.m_mainPicture = new PictureBox();
            this.m_capturePage = new CapturePage();
            this.m_contextMenu = new ContextMenuStrip(this.components);
            this.m_signOutMenuItem = new ToolStripMenuItem();
            this.m_captureQueueMenuItem = new ToolStripMenuItem();
            this.m_baseTableLayoutPanel = new TableLayoutPanel();
            this.m_bottomPanel = new TableLayoutPanel();
            this.m_loggedUserLabel = new Label();
            this.m_menuButton = new Button();
            this.m_helpButton = new Button();
            this.m_topSplitter = new Splitter();
            this.m_bottomSplitter = new Splitter();
            this.m_notifyIconContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).BeginInit();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_snapLogoPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_mainPicture)).BeginInit();
            this.m_contextMenu.SuspendLayout();
            this.m_baseTableLayoutPanel.SuspendLayout();
            this.m_bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_notifyIcon
            // 
            this.m_notifyIcon.ContextMenuStrip = this.m_notifyIconContextMenu;
            this.m_notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("m_notifyIcon.Icon")));
            this.m_notifyIcon.MouseClick += new MouseEventHandler(this.OnNotifyIconClick);
            // 
            // m_notifyIconContextMenu
            // 
            this.m_notifyIconContextMenu.Items.AddRange(new ToolStripItem[] {
            this.m_openMenuItem,
            this.m_closeMenuItem});
            this.m_notifyIconContextMenu.Name = "m_notifyIconContextMenu";
            this.m_notifyIconContextMenu.Size = new System.Drawing.Size(104, 48);
            // 
            // m_openMenuItem
            // 
            this.m_openMenuItem.Name = "m_openMenuItem";
            this.m_openMenuItem.Size = new System.Drawing.Size(103, 22);
            this.m_openMenuItem.Text = "Open";
            this.m_openMenuItem.Click += new EventHandler(this.OnOpenMenuItemClick);
            // 
            // m_closeMenuItem
            // 
            this.m_closeMenuItem.Name = "m_closeMenuItem";
            this.m_closeMenuItem.Size = new System.Drawing.Size(103, 22);
            this.m_closeMenuItem.Text = "Close";
            this.m_closeMenuItem.Click += new EventHandler(this.OnCloseMenuItemClick);
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_splitContainer.Dock = DockStyle.Fill;
            this.m_splitContainer.FixedPanel = FixedPanel.Panel1;
            this.m_splitContainer.IsSplitterFixed = true;
            this.m_splitContainer.Location = new System.Drawing.Point(0, 1);
            this.m_splitContainer.Margin = new Padding(0);
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.BackColor = System.Drawing.Color.White;
            this.m_splitContainer.Panel1.Controls.Add(this.m_snapLogoPictureBox);
            this.m_splitContainer.Panel1.Controls.Add(this.m_mainPicture);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(247)))), ((int)(((byte)(251)))));
            this.m_splitContainer.Panel2.Controls.Add(this.m_capturePage);
            this.m_splitContainer.Size = new System.Drawing.Size(709, 652);
            this.m_splitContainer.SplitterDistance = 225;
            this.m_splitContainer.SplitterWidth = 1;
            this.m_splitContainer.TabIndex = 0;
            this.m_splitContainer.TabStop = false;
            // 
            // m_snapLogoPictureBox
            // 
            this.m_snapLogoPictureBox.BackColor = Color.Transparent;
            this.m_snapLogoPictureBox.Image = Properties.Resources.mmsnap_logo;
            this.m_snapLogoPictureBox.Location = new System.Drawing.Point(15, 15);
            this.m_snapLogoPictureBox.Margin = new Padding(0, 0, 15, 0);
            this.m_snapLogoPictureBox.Name = "m_snapLogoPictureBox";
            this.m_snapLogoPictureBox.Size = new System.Drawing.Size(200, 35);
            this.m_snapLogoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.m_snapLogoPictureBox.TabIndex = 1;
            this.m_snapLogoPictureBox.TabStop = false;
            // 
            // m_mainPicture
            // 
            this.m_mainPicture.Dock = DockStyle.Fill;
            this.m_mainPicture.Image = Properties.Resources.ProductLeftBar;
            this.m_mainPicture.Location = new System.Drawing.Point(0, 0);
            this.m_mainPicture.Margin = new Padding(0);
            this.m_mainPicture.MinimumSize = new System.Drawing.Size(225, 406);
            this.m_mainPicture.Name = "m_mainPicture";
            this.m_mainPicture.Size = new System.Drawing.Size(225, 652);
            this.m_mainPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.m_mainPicture.TabIndex = 0;
            this.m_mainPicture.TabStop = false;
            // 
            // m_capturePage
            // 
            this.m_capturePage.BackColor = System.Drawing.Color.Transparent;
            this.m_capturePage.CaptureManager = null;
            this.m_capturePage.Dock = DockStyle.Fill;
            this.m_capturePage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_capturePage.Location = new System.Drawing.Point(0, 0);
            this.m_capturePage.Margin = new Padding(4);
            this.m_capturePage.Name = "m_capturePage";
            this.m_capturePage.Size = new System.Drawing.Size(483, 652);
            this.m_capturePage.TabIndex = 0;
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.m_contextMenu.Items.AddRange(new ToolStripItem[] {
            this.m_signOutMenuItem,
            this.m_captureQueueMenuItem});
            this.m_contextMenu.Name = "m_contextMenu";
            this.m_contextMenu.Size = new System.Drawing.Size(198, 48);
            // 
            // m_signOutMenuItem
            // 
            this.m_signOutMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_signOutMenuItem.Name = "m_signOutMenuItem";
            this.m_signOutMenuItem.Size = new System.Drawing.Size(197, 22);
            this.m_signOutMenuItem.Text = "Sign In";
            this.m_signOutMenuItem.Click += new EventHandler(this.OnSignOutMenuItemClick);
            // 
            // m_captureQueueMenuItem
            // 
            this.m_captureQueueMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_captureQueueMenuItem.Name = "m_captureQueueMenuItem";
            this.m_captureQueueMenuItem.Size = new System.Drawing.Size(197, 22);
            this.m_captureQueueMenuItem.Text = "View Capture Queue";
            this.m_captureQueueMenuItem.Click += new EventHandler(this.OnViewCaptureQueueMenuItemClick);
            // 
            // m_baseTableLayoutPanel
            // 
            this.m_baseTableLayoutPanel.ColumnCount = 1;
            this.m_baseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.m_baseTableLayoutPanel.Controls.Add(this.m_bottomPanel, 0, 3);
            this.m_baseTableLayoutPanel.Controls.Add(this.m_splitContainer, 0, 1);
            this.m_baseTableLayoutPanel.Controls.Add(this.m_topSplitter, 0, 0);
            this.m_baseTableLayoutPanel.Controls.Add(this.m_bottomSplitter, 0, 2);
            this.m_baseTableLayoutPanel.Dock = DockStyle.Fill;
            this.m_baseTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_baseTableLayoutPanel.Margin = new Padding(2);
            this.m_baseTableLayoutPanel.Name = "m_baseTableLayoutPanel";
            this.m_baseTableLayoutPanel.RowCount = 4;
            this.m_baseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
            this.m_baseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.m_baseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
            this.m_baseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            this.m_baseTableLayoutPanel.Size = new System.Drawing.Size(709, 686);
            this.m_baseTableLayoutPanel.TabIndex = 1;
            // 
            // m_bottomPanel
            // 
            this.m_bottomPanel.BackColor = System.Drawing.Color.White;
            this.m_bottomPanel.ColumnCount = 5;
            this.m_bottomPanel.ColumnStyles.Add(new ColumnStyle());
            this.m_bottomPanel.ColumnStyles.Add(new ColumnStyle());
            this.m_bottomPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.m_bottomPanel.ColumnStyles.Add(new ColumnStyle());
            this.m_bottomPanel.ColumnStyles.Add(new ColumnStyle());
            this.m_bottomPanel.Controls.Add(this.m_loggedUserLabel, 0, 0);
            this.m_bottomPanel.Controls.Add(this.m_menuButton, 1, 0);
            this.m_bottomPanel.Controls.Add(this.m_helpButton, 4, 0);
            this.m_bottomPanel.Dock = DockStyle.Fill;
            this.m_bottomPanel.Location = new System.Drawing.Point(0, 654);
            this.m_bottomPanel.Margin = new Padding(0);
            this.m_bottomPanel.Name = "m_bottomPanel";
            this.m_bottomPanel.Padding = new Padding(10, 0, 10, 0);
            this.m_bottomPanel.RowCount = 1;
            this.m_bottomPanel.RowStyles.Add(new RowStyle());
            this.m_bottomPanel.Size = new System.Drawing.Size(709, 32);
            this.m_bottomPanel.TabIndex = 8;
            // 
            // m_loggedUserLabel
            // 
            this.m_loggedUserLabel.Anchor = AnchorStyles.None;
            this.m_loggedUserLabel.AutoSize = true;
            this.m_loggedUserLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_loggedUserLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_loggedUserLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(82)))), ((int)(((byte)(164)))));
            this.m_loggedUserLabel.Location = new System.Drawing.Point(13, 1);
            this.m_loggedUserLabel.MinimumSize = new System.Drawing.Size(0, 30);
            this.m_loggedUserLabel.Name = "m_loggedUserLabel";
            this.m_loggedUserLabel.Padding = new Padding(0, 0, 0, 1);
            this.m_loggedUserLabel.Size = new System.Drawing.Size(94, 30);
            this.m_loggedUserLabel.TabIndex = 0;
            this.m_loggedUserLabel.Text = "Please Sign In";
            this.m_loggedUserLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_menuButton
            // 
            this.m_menuButton.Anchor = AnchorStyles.Left;
            this.m_menuButton.BackColor = System.Drawing.Color.Transparent;
            this.m_menuButton.BackgroundImage = Properties.Resources.ThreeDot;
            this.m_menuButton.BackgroundImageLayout = ImageLayout.Center;
            this.m_menuButton.FlatAppearance.BorderSize = 0;
            this.m_menuButton.FlatStyle = FlatStyle.Flat;
            this.m_menuButton.Location = new System.Drawing.Point(110, 1);
            this.m_menuButton.Margin = new Padding(0);
            this.m_menuButton.Name = "m_menuButton";
            this.m_menuButton.Size = new System.Drawing.Size(30, 30);
            this.m_menuButton.TabIndex = 50;
            this.m_menuButton.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.m_menuButton.UseVisualStyleBackColor = false;
            this.m_menuButton.Visible = false;
            this.m_menuButton.Click += new EventHandler(this.OnMenuButtonClick);
            // 
            // m_helpButton
            // 
            this.m_helpButton.Anchor = AnchorStyles.Right;
            this.m_helpButton.AutoSize = true;
            this.m_helpButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_helpButton.BackColor = System.Drawing.Color.Transparent;
            this.m_helpButton.BackgroundImageLayout = ImageLayout.None;
            this.m_helpButton.FlatAppearance.BorderSize = 0;
            this.m_helpButton.FlatStyle = FlatStyle.Flat;
            this.m_helpButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_helpButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(82)))), ((int)(((byte)(164)))));
            this.m_helpButton.Location = new System.Drawing.Point(652, 1);
            this.m_helpButton.Margin = new Padding(0);
            this.m_helpButton.MinimumSize = new System.Drawing.Size(0, 30);
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Padding = new Padding(0, 0, 0, 1);
            this.m_helpButton.Size = new System.Drawing.Size(47, 30);
            this.m_helpButton.TabIndex = 55;
            this.m_helpButton.Text = "Help";
            this.m_helpButton.UseVisualStyleBackColor = false;
            this.m_helpButton.Click += new EventHandler(this.OnHelpButtonClick);
            // 
            // m_topSplitter
            // 
            this.m_topSplitter.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_topSplitter.Dock = DockStyle.Top;
            this.m_topSplitter.Location = new System.Drawing.Point(0, 0);
            this.m_topSplitter.Margin = new Padding(0);
            this.m_topSplitter.Name = "m_topSplitter";
            this.m_topSplitter.Size = new System.Drawing.Size(709, 1);
            this.m_topSplitter.TabIndex = 9;
            this.m_topSplitter.TabStop = false;
            // 
            // m_bottomSplitter
            // 
            this.m_bottomSplitter.BackColor = System.Drawing.SystemColors.ControlDark;
            this.m_bottomSplitter.Dock = DockStyle.Bottom;
            this.m_bottomSplitter.Location = new System.Drawing.Point(0, 653);
            this.m_bottomSplitter.Margin = new Padding(0);
            this.m_bottomSplitter.Name = "m_bottomSplitter";
            this.m_bottomSplitter.Size = new System.Drawing.Size(709, 1);
            this.m_bottomSplitter.TabIndex = 10;
            this.m_bottomSplitter.TabStop = false;
            // 
            // CaptureToolForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(709, 686);
            this.Controls.Add(this.m_baseTableLayoutPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(725, 725);
            this.Name = "CaptureToolForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MindManager Snap";
            this.FormClosing += new FormClosingEventHandler(this.OnCaptureToolFormClosing);
            this.Load += new EventHandler(this.OnCaptureToolFormLoad);
            this.Resize += new EventHandler(this.OnCaptureToolFormResize);
            this.m_notifyIconContextMenu.ResumeLayout(false);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).EndInit();
            this.m_splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_snapLogoPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_mainPicture)).EndInit();
            this.m_contextMenu.ResumeLayout(false);
            this.m_baseTableLayoutPanel.ResumeLayout(false);
            this.m_bottomPanel.ResumeLayout(false);
            this.m_bottomPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
        #endregion

    }
}
