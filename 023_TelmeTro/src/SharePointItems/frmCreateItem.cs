/*
 * A dialog that lets the user pick a SharePoint site, then one list on that site whose type is
 * among the allowed list types. Depending on the mode, it either hands that choice back to the
 * caller or opens the list's create-item or create-folder address in a browser. Picking a site
 * cancels any running retrieval and starts a short timer. When the timer fires, retrieveLists
 * reuses or creates a retriever cached per site URI string, and that retriever's finished event
 * fills the list view. Load reads ListTypes, FormMode and IsFolder to set captions, columns and
 * the topic-scope panel, so callers set them before showing the form. A new site connection can
 * also be added by URL and is authenticated asynchronously before it is stored. Closing disposes
 * every cached retriever and restores the previous parent window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Mm = Elnerex.MindManager.Interop;
using DraraVan.Connectors;
using DraraVan.Utilities;
using TelmeTro.SiteConnections;
using TelmeTro.Commands;
using static TelmeTro.TelmeTro;
using System.ComponentModel;
using System.Linq;
using View = DraraVan.Connectors.View;

namespace TelmeTro.SharePointItems
{
    public class frmCreateItem : Form
    {
        /// <summary>
        /// updateFormMode hides the scope panel only for NoSource, while btnOK_Click and
        /// loadResources test only for UseTopicAsSource, so Unknown shows the scope panel but opens
        /// the create address on OK.
        /// </summary>
        public enum CreateItemMode { Unknown, NoSource, UseTopicAsSource }

        // members
        private List<List.ListTypes> _listTypes = new List<List.ListTypes>();
        /// <summary>
        /// Set only through SiteConnections, whose setter also reloads the site browser.
        /// </summary>
        private SPSiteConnections _siteConnections;
        /// <summary>
        /// Defaults to the send-topic mode, so the scope radio buttons are shown unless a caller
        /// sets NoSource before Load.
        /// </summary>
        private CreateItemMode _formMode = CreateItemMode.UseTopicAsSource;
        /// <summary>
        /// Picks the dialog title and is passed to BuildCreateUri, so it decides whether OK opens a
        /// folder or an item create address.
        /// </summary>
        private bool _isFolder;
        /// <summary>
        /// Copied from the site browser on every SiteSelected event and read by the timer tick and
        /// retrieveLists.
        /// </summary>
        private DraraVan.Connectors.Site _selectedSite;
        /// <summary>
        /// Filled from the Tag of the selected row; OK does nothing while it is null.
        /// </summary>
        private DraraVan.Connectors.List _selectedList;

        // timers
        private Timer _siteConnectTimer;
        /// <summary>
        /// Debounce delay: each site selection restarts an 800 ms countdown, so clicking sites A
        /// and then B within 800 ms retrieves lists only for B.
        /// </summary>
        private int _siteConnectDelayInMilliSeconds = 800;
        /// <summary>
        /// URI string of the site whose retrieval was last started without an authentication
        /// restart; empty means none. retrieveLists skips a site equal to it, and
        /// cancelCurrentRetrieval uses it to find the running retriever.
        /// </summary>
        private string _lastSiteUri = string.Empty;
        /// <summary>
        /// Retrievers keyed by site URI string; a site whose earlier retrieval succeeded is
        /// repopulated from here without a new request.
        /// </summary>
        SortedList<string, SPListsRetriever> _listRetrievers = new SortedList<string, SPListsRetriever>();

        // window handle
        IWin32Window _currentAppWindow;

        #region "constructor/destructor/dispose"

        // constructor
        public frmCreateItem()
        {
            // Set before InitializeComponent so the designer layout, which uses
            // AutoScaleMode.Font, is scaled against this font and the child controls inherit it.
            this.Font = Utils.GetDefaultDialogFont();
            InitializeComponent();

            Utils.SetSPAIFormIcon(this, false);
        }


        #endregion
        #region "properties"

        /// <summary>
        /// The site browser exists from the constructor on, so this can be set before the form is
        /// shown.
        /// </summary>
        public SPSiteConnections SiteConnections
        {
            get { return _siteConnections; }
            set {
                _siteConnections = value;
                // OK stays disabled until a list row with a Tag is selected again.
                btnOK.Enabled = false;
                loadSites();
            }
        }

        /// <summary>
        /// Filter for populateLists: an empty collection filters out every list, leaving only the
        /// not-found row. Exactly one type removes the type column and uses the type-specific
        /// prompt.
        /// </summary>
        public List<List.ListTypes> ListTypes
        {
            get { return _listTypes; }
            set { _listTypes = value; }
        }

        public Site SelectedSite
        {
            get { return _selectedSite; }
        }

        public List SelectedList
        {
            get { return _selectedList; }
        }

        /// <summary>
        /// The designer checks the selected-topics-only button, so this is false unless the user
        /// switches.
        /// </summary>
        public bool IncludeSubTopics
        {
            get { return rbtnSelectedTopicsAndSubTopics.Checked; }
        }

        /// <summary>
        /// The setter only stores the value; the controls read it during Load, so a change made
        /// later has no visible effect.
        /// </summary>
        public CreateItemMode FormMode
        {
            get
            {
                return _formMode;
            }
            set
            {
                _formMode = value;
            }
        }

        public bool IsFolder
        {
            get { return _isFolder; }
            // Updates the title at once; loadResources reassigns the property so the folder title
            // wins over the default item title it has just written.
            set {
                _isFolder = value;
                lblStageLongTitle.Text = _isFolder ? Dialog_CreateFolder_Title : Dialog_CreateItem_Title;
            }
        }

        #endregion

        #region "private members"
        
        /// <summary>
        /// Appends one row per list that is not hidden and whose ListType appears in _listTypes,
        /// storing the List in Tag for later selection. It never clears the view; callers clear it
        /// first. When nothing was added, including when the retriever is null and the view was
        /// empty, a single placeholder row with a null Tag is shown in Tile view.
        /// </summary>
        private void populateLists(SPListsRetriever aListRetriever)
        {
            // get query results
            if (aListRetriever != null)
            {
                // Reset to Details because an earlier empty result may have switched the view to
                // Tile.
                lstListItems.View = System.Windows.Forms.View.Details;
                foreach (List list in aListRetriever.Site.Lists)
                {
                    // check if list item is in limited display type collection
                    if (!list.Hidden && _listTypes.Any(type => list.ListType == type))
                    {
                        // create new sub-item
                        ListViewItem anItem = new ListViewItem();

                        // tag our left column to the list 
                        anItem.Tag = list;

                        // check if we are in multi column mode
                        if (lstListItems.Columns.Count > 1)
                        {
                            // set text and description
                            anItem.Text = SPUtils.GetListTypeDisplay(list.ListType);
                            // Two columns give type then name. After udpateListDisplay has removed
                            // a column, only the name goes into the row text, so the ascending
                            // sort orders rows by type in one case and by name in the other.
                            anItem.SubItems.Add(list.DisplayName);
                        }
                        else // single column so add to left column
                        {
                            // set name
                            anItem.Text = list.DisplayName;
                        }
                        // add to the collection
                        lstListItems.Items.Add(anItem);
                    }
                }

            }
            // Check if we did not find any lists
            if (lstListItems.Items.Count == 0)
            {
                // create new sub-item
                ListViewItem anItem = new ListViewItem();

                // check number of list types
                if (_listTypes.Count == 1)
                {
                    // set name
                    anItem.Text = Utils.StringFormat(NoFoundLists, SPUtils.GetItemTypeDisplay(_listTypes[0]));
                }
                else // single column so add to left column
                {
                    // set name
                    anItem.Text = Utils.StringFormat(NoFoundLists, " ");
                }


                // add to the collection
                lstListItems.Items.Add(anItem);

                // set display view to tiles (centered)
                lstListItems.View = System.Windows.Forms.View.Tile;
            }
        }
        /// <summary>
        /// Unsubscribes first, because retrieveLists adds the handler again each time it reuses
        /// this retriever. Success fills the list; a cancelled run shows nothing; a failure with
        /// errors shows their summary. Any exception here is reported as a list-reading error.
        /// </summary>
        private void _listRetriever_ExecutionFinished(object Sender)
        {
            try
            {
                // remove event
                SPListsRetriever aListRetriever = Sender as SPListsRetriever;
                aListRetriever.ExecutionFinished -= _listRetriever_ExecutionFinished;

                // check if successful
                if (aListRetriever.Success)
                {
                    // populate controls with received data
                    populateLists(aListRetriever);
                }
                // else if not cancelled show error
                else if (!aListRetriever.Cancelled && aListRetriever.Errors != null){
                    UIMessaging.ShowErrorMsg(ErrorHandling.GetErrorSummary(aListRetriever.Errors));
                }
            }
            catch (Exception code)
            {
                UIMessaging.ShowErrorMsg(ErrMsg_ReadingSPLists + "  " + code.Message);
            }
        }

        /// <summary>
        /// Reads the schema of the chosen list before enabling OK. The placeholder row counts as no
        /// selection, and deselecting leaves _selectedList and the OK state unchanged.
        /// </summary>
        private void lstListItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (getSelectedListCount() > 0)
            {
                ListViewItem item = lstListItems.SelectedItems[0];
                _selectedList = (List)item.Tag;
                if (_selectedList != null)
                {
                    _selectedList.ReadSchema();
                }
                btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// Returns 0 when nothing is selected or when the single selected row has no Tag, as the
        /// not-found row does. Because MultiSelect is off, the result is 0 or 1.
        /// </summary>
        private int getSelectedListCount()
        {
            if (lstListItems.SelectedItems.Count == 0)
            {
                return 0;
            }
            if (lstListItems.SelectedItems.Count == 1)
            {
                if (lstListItems.SelectedItems[0].Tag == null)
                {
                    return 0;
                }
            }
            return lstListItems.SelectedItems.Count;
        }

        private void frmCreateItem_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs before FormClosed and releases retrievers, the site browser and the timer
            // reference.
            dispose();
        }

        private void frmCreateItem_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Puts back the parent window saved in Load.
            Utils.ParentWindow = _currentAppWindow;
        }

        private void frmCreateItem_Load(object sender, EventArgs e)
        {
            try
            {
                // The previous Utils.ParentWindow is kept so FormClosed can restore it after this
                // form has replaced it.
                _currentAppWindow = Utils.ParentWindow;
                Utils.ParentWindow = this;
                // loadResources must run before udpateListDisplay: it writes Columns[1], which
                // would be out of range once a single list type removes a column. Failures are
                // only logged, and the dialog stays open.
                loadResources();
                updateFormMode(_formMode);
                udpateListDisplay();
                updateButtonFocus();
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error loading Create Item dialog.");
            }
        }

        /// <summary>
        /// The designer gives this button DialogResult.OK, so a modal caller sees OK. In send-topic
        /// mode the caller then reads SelectedSite, SelectedList and IncludeSubTopics.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (_selectedList != null)
            {
                if (_formMode == CreateItemMode.UseTopicAsSource)
                {
                    // now close this dialog and return info requested the selected list
                    closeDialog();
                    return;
                }

                // Built from the selected list's CreateUri, with _isFolder choosing a folder or an
                // item address.
                Uri createUri = DraraVan.Utilities.SharePoint.BuildCreateUri(_selectedList.CreateUri, null, _isFolder);
                // open create item URL in embedded browser or external browser
                if (MMAppContext.Instance.EmbeddedBrowser.IsBrowserAddInEnabled)
                {
                    MMAppContext.Instance.EmbeddedBrowser.InvokeMMBrowser(createUri);
                }
                else // open in user's browser instead
                {
					Utils.OpenInExternalBrowser(createUri);
                }

                // now close this dialog
                closeDialog();
            }
        }

        /// <summary>
        /// This button has no DialogResult, and closing a modal form this way reports
        /// DialogResult.Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // close the dialog canceling any item picks
            closeDialog();
        }

        // TIMER:  RETRIEVE LISTS FOR NEW SITE SELECTED
        private void _siteConnectTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot per startSelectSiteTimer call. The null
            // check ignores ticks after dispose has dropped the reference.
            if (_siteConnectTimer != null)
            {
                // stop the timer in any case
                _siteConnectTimer.Stop();

                if (_selectedSite != null)
                {
                    // retrieve the lists for the new selected site
                    retrieveLists();
                }
            }
        }

        /// <summary>
        /// Reads the browser's SelectedSite rather than the event argument. If
        /// cancelCurrentRetrieval disposes the running retriever for this same site, the cache
        /// check below no longer finds it, so the timer starts a fresh retrieval. A cached
        /// retriever that failed is also retried through the timer.
        /// </summary>
        private void spSiteBrowser1_SiteSelected(object Sender, Site selectedSite)
        {
            // store the newly selected site
            _selectedSite = spSiteBrowser.SelectedSite;
            // check the site is not null - possible if other stuff going on
            if (_selectedSite != null)
            {
                // cancel current retrieval
                cancelCurrentRetrieval();
                // now check if our collection already has sites that were recently retrieved
                if (_listRetrievers.ContainsKey(SPUtils.GetSiteUriString(_selectedSite)))
                {
                    //  recall all the old list info for this site
                    SPListsRetriever listRetriever = _listRetrievers[SPUtils.GetSiteUriString(_selectedSite)];
                    // clear the current list of items
                    lstListItems.Items.Clear();
                    // The view now belongs to another site, so any earlier selection is cleared
                    // along with the OK state.
                    _selectedList = null;
                    btnOK.Enabled = false;
                    // only populate the list if there was success
                    if (listRetriever.Success)
                    {
                        // populate lists as needed
                        populateLists(listRetriever);
                    }
                    else  // attempt to retrieve recent lists again
                    {
                        // select the site
                        startSelectSiteTimer(); 
                    }
                }
                else  // attempt to retrieve lists again
                {
                    // select the site
                    startSelectSiteTimer();
                }
            }
        }

        private void spSiteBrowser1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The normalized URL is written back so the user sees what will be stored; an invalid URL
        /// is ignored without a message. A duplicate asks the user, naming the existing connection,
        /// and only Yes continues.
        /// </summary>
        private void btnAddNewSC_Click(object sender, EventArgs e)
        {  
            try
            {
                DialogResult response = DialogResult.Yes;
                string newUrl = txtNewSCUrl.Text.Trim();
                // normalize URL
                newUrl = DraraVan.Utilities.General.NormalizeSiteUrl(newUrl);
                txtNewSCUrl.Text = newUrl;

                // first check url is valid
                if (SPSiteConnections.IsValidUrl(newUrl, false))
                {
                    // check for duplicate url
                    SPSiteConnection aConnection = null;
                    if (AppSiteConnections.Connections.ContainsSiteConnectionUrl(newUrl))
                    {
                        aConnection = AppSiteConnections.Connections.GetSiteConnectionByUrl(newUrl);
                        response = UIMessaging.AskYesNo(Utils.StringFormat(Msg_DuplicateUrls, aConnection.DisplayName));
                    }
                    // check if we should continue with new address
                    if (response == DialogResult.Yes)
                    {
                        // create new site connection with SiteUrl
                        SPSiteConnection newConnection = new SPSiteConnection(string.Empty, newUrl);
                        // Subscribed before Authenticate so completion is handled in
                        // newSiteConnection_AuthenticationFinished, whatever its timing.
                        newConnection.AuthenticationFinished += newSiteConnection_AuthenticationFinished;
                        newConnection.Authenticate(AppSiteConnections.Connections, true);
                    }
                }
            }
            catch (Exception code)
            {
                Logging.LogException(code, "Error authenticating Site Connection in SPAI wizard.");
                UIMessaging.ShowErrorMsg(ErrMsg_CreatingSC + "  " + code.Message);
            }

        }

        /// <summary>
        /// Unsubscribes, then asks whether to keep a connection that failed authentication. A kept
        /// connection is added, stored at once, shown in the site browser, and the address box is
        /// cleared, which disables Add through TextChanged.
        /// </summary>
        private void newSiteConnection_AuthenticationFinished(object Sender)
        {
            try
            {
                bool addNewSite = true;
                // remove the delegate
                SPSiteConnection aConnection = Sender as SPSiteConnection;
                aConnection.AuthenticationFinished -= newSiteConnection_AuthenticationFinished;
                // check if the new connection is not valid
                if (!aConnection.WasLastConnectionSuccessful)
                {
                    DialogResult response = UIMessaging.AskYesNo(Msg_AddNonAuthenticatedSite);
                    // The connection was created with an empty display name, so a failed one is
                    // labelled with its URL.
                    aConnection.DisplayName = aConnection.SiteUrl;
                    addNewSite = (response == DialogResult.Yes);
                }
                if (addNewSite)
                {
                    // add this connection to our list
                    AppSiteConnections.Connections.AddSiteConnection(aConnection, false);
                    // save this connection now in case we don't finish
                    AppSiteConnections.Store();
                    // tell the SiteBrowser to add this new site
                    spSiteBrowser.AddSiteConnection(aConnection);
                    // clear the text control containing the typed in site
                    txtNewSCUrl.Text = string.Empty;
                }
            }
            catch (Exception code)
            {
                Logging.LogException(code, "Error authenticating Site Connection in SPAI wizard.");
                UIMessaging.ShowErrorMsg(ErrMsg_CreatingSC + "  " + code.Message);
            }
        }

        private void txtNewSCUrl_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only input such as "   " keeps Add disabled.
            btnAddNewSC.Enabled = (txtNewSCUrl.Text.Trim().Length > 0);
        }

        #endregion

        #region "Private methods"


        /// <summary>
        /// Acts only on the retriever for _lastSiteUri while it is still executing. It cancels it,
        /// disposes it, removes it from the cache and empties _lastSiteUri so the site can be
        /// retrieved again; finished retrievers stay cached.
        /// </summary>
        private void cancelCurrentRetrieval()
        {
            // one more safety check
            if (!(Utils.IsBlank(_lastSiteUri)))
            {
                // check if we have this existing record
                if (_listRetrievers.Count > 0 && _listRetrievers.ContainsKey(_lastSiteUri))
                {
                    //  recall the retrieve for this site
                    SPListsRetriever listRetriever = _listRetrievers[_lastSiteUri];
                    // cancel current retrieve only if executing
                    if (listRetriever.IsExecuting)
                    {
                        // cancel the retrieve
                        listRetriever.Cancel();
                        // dispose the retriever
                        disposeListRetriever(listRetriever, true);
                        _lastSiteUri = string.Empty;
                    }
                }
            }
        }
        private void initializeDialog()
        {
            // disable ok button by default
            btnOK.Enabled = false;
 
        }

        /// <summary>
        /// Shows the scope panel for every mode except NoSource and brings it to the front of the
        /// z-order.
        /// </summary>
        private void updateFormMode(CreateItemMode newMode)
        {
            if (_formMode == CreateItemMode.NoSource)
            {
                pnlHeaderSendTopic.Visible = false;
            }
            else
            {
                pnlHeaderSendTopic.Visible = true;
                // ensure we are brought to front
                pnlHeaderSendTopic.BringToFront();
            }
        }

        /// <summary>
        /// With exactly one list type the type column is redundant: column 0 is removed and the
        /// header hidden, so populateLists then sees one column and writes only names.
        /// </summary>
        private void udpateListDisplay()
        {
            // check if we are only displaying one type as we will not need the type column
            if (_listTypes.Count == 1)
            {
                // remove type column
                lstListItems.Columns.RemoveAt(0);
                // remove the header style
                lstListItems.HeaderStyle = ColumnHeaderStyle.None;
            }
        }

        /// <summary>
        /// Send-topic mode focuses the scope choice; other modes focus the address box.
        /// </summary>
        private void updateButtonFocus()
        {
            if (_formMode == CreateItemMode.UseTopicAsSource)
            {
                pnlHeaderSendTopic.Focus();
                rbtnSelectedTopicsOnly.Focus();
            }
            else
            {
                txtNewSCUrl.Focus();
            }
        }

        /// <summary>
        /// Fills every caption from resources. The OK text and form caption depend on FormMode, and
        /// the list prompt names the item type when exactly one list type is allowed.
        /// </summary>
        private void loadResources()
        {
            // dialog title
            lblStageLongTitle.Text = Dialog_CreateItem_Title;
            // set correct title
            IsFolder = _isFolder;
            // dialog prompts
            lblSitePrompt.Text = SPListViewBrowser_ChooseSite;
            // dialog buttons
            btnCancel.Text = General_ButtonCancel;
            // dialog management control titles
            lstListItems.Columns[0].Text = SPListSelector_TypeHeader;
            lstListItems.Columns[1].Text = SPListSelector_ListHeader;

            btnAddNewSC.Text = Wiz_SelectMultipleSites_AddNew;
            lblEnterAddress.Text = Wiz_SelectMultipleSites_EnterNewAddress;

            // send to labels
            lblScopeHeader.Text = Dialog_CreateItem_ScopeHeader;  
            rbtnSelectedTopicsOnly.Text = Dialog_CreateItem_ScopeSelectedOnly;
            rbtnSelectedTopicsAndSubTopics.Text = Dialog_CreateItem_ScopeSelectedAndSubItems;

            // set confirm button
            if (_formMode == CreateItemMode.UseTopicAsSource)
            {
                btnOK.Text = Dialog_CreateItem_SendButton;
                this.Text = Dialog_CreateItem_TitleSendTo;
            }
            else
            {
                btnOK.Text = General_ButtonOK;
                this.Text = Dialog_CreateItem_Title;
            }

            // set list prompt based on the type of list
            if (_listTypes != null && _listTypes.Count == 1)
            {
                string itemType = SPUtils.GetItemTypeDisplay(_listTypes[0]);
                lblListPrompt.Text = Utils.StringFormat(SPListViewBrowser_ListPromptWithType, itemType);
            }
            else
            {
                lblListPrompt.Text = SPListViewBrowser_Prompt;
            }
        }

        private void closeDialog()
        {
            // close
            this.Close();
        }

        /// <summary>
        /// Hands the current connections to the site browser, which raises SiteSelected as the user
        /// picks.
        /// </summary>
        private void loadSites()
        {
            spSiteBrowser.LoadSiteConnections(_siteConnections);
        }

        /// <summary>
        /// Skips a null site, or one whose retrieval already started. A cached retriever is
        /// re-subscribed with -= before += so it holds exactly one handler. If Execute returns
        /// false, the retriever is disposed and removed and _lastSiteUri emptied so a later
        /// selection retries. On an exception the retriever, which may still be null, is disposed.
        /// </summary>
        private void retrieveLists()
        {
            SPListsRetriever listRetriever = null;
            try
            {
                Site theSite = SelectedSite;
                string siteUriString = SPUtils.GetSiteUriString(theSite);
                // check the site is not null - possible if other stuff going on
                if ((theSite != null && siteUriString != _lastSiteUri))
                {
                    lstListItems.Items.Clear();
                    
                    btnOK.Enabled = false;

                    // if this list retriever already exists for this site use it, or else create it
                    if (_listRetrievers.ContainsKey(siteUriString))
                    {
                        listRetriever = _listRetrievers[siteUriString];
                        listRetriever.ExecutionFinished -= _listRetriever_ExecutionFinished;
                        listRetriever.ExecutionFinished += new ExecutionFinishedEventHandler(_listRetriever_ExecutionFinished);
                    }
                    else // create it
                    {
                        // create a new LIST retriever
                        listRetriever = new SPListsRetriever(theSite)
                        {
                            Key= siteUriString
                        };
                        // register delegate so we can populate lists when done
                        listRetriever.ExecutionFinished += new ExecutionFinishedEventHandler(_listRetriever_ExecutionFinished);
                        // add this retriever to our collection just in case the retriever had
                        // to be re-authenticated (which creates a new _site and therefore
                        // a new retriever), so that we can refer back to it to check if retrieval  
                        // was already completed
                        _listRetrievers.Add(siteUriString, listRetriever);
                    }

                    // now execute AUTHENTICATION if the new site was not successfully authenticated
                    if (!listRetriever.Execute(true))
                    {
                        // clear this one because we re-created it due to authentication
                        disposeListRetriever(listRetriever, true); 
                        _lastSiteUri = string.Empty;
                    }
                    else
                    {
                        // Recorded only after Execute succeeds, so a repeat selection of this site
                        // is skipped until it is cancelled.
                        _lastSiteUri = siteUriString;
                    }
                }
            }
            catch (Exception code)
            {
                UIMessaging.ShowErrorMsg(ErrMsg_ReadingSPLists + "  " + code.Message);
                // dispose of the retriever which will cause the site to re-authenticate 
                // since the _site object is disposed
                disposeListRetriever(listRetriever, true);
            }
        }

        /// <summary>
        /// Creates the timer once. Stop followed by Start restarts the countdown, so each call
        /// pushes the tick a further 800 ms out.
        /// </summary>
        private void startSelectSiteTimer()
        {
            // prepare list retriever timer if needed
            if (_siteConnectTimer == null)
            {
                _siteConnectTimer = new Timer();
                _siteConnectTimer.Tick += new EventHandler(_siteConnectTimer_Tick);
            }
            // set the time delay
            _siteConnectTimer.Stop();
            _siteConnectTimer.Interval = _siteConnectDelayInMilliSeconds; // give time to breath
            _siteConnectTimer.Start();
        }

        /// <summary>
        /// Separate from Dispose(bool) and called from FormClosing; errors are only logged so
        /// closing continues.
        /// </summary>
        private void dispose()
        {
            try
            {
                disposeListRetrievers();
                spSiteBrowser.Dispose();
                _siteConnectTimer = null;
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error disposing Create Item dialog.");
            }
        }

        /// <summary>
        /// Passes false because removing entries while enumerating Values would break the loop; the
        /// finally block empties the cache even if a Dispose throws.
        /// </summary>
        private void disposeListRetrievers()
        {
            try
            {
                foreach (SPListsRetriever aListRetriever in _listRetrievers.Values)
                {
                    disposeListRetriever(aListRetriever, false);
                }
            }
            finally
            {
                // clear the retrievers list
                _listRetrievers.Clear();
            }
        }

        /// <summary>
        /// Accepts null. Removal uses Key, which retrieveLists sets to the site URI string when it
        /// creates the retriever.
        /// </summary>
        private void disposeListRetriever(SPListsRetriever aListRetriever, bool removeFromList)
        {
            // dispose of the retriever and remove from our list
            if (aListRetriever != null)
            {
                if (removeFromList)
                {
                    if (_listRetrievers.ContainsKey(aListRetriever.Key))
                        _listRetrievers.Remove(aListRetriever.Key);
                }
                aListRetriever.Dispose();
                aListRetriever = null;
            }
        }

        #endregion


        #region Dispose methods, etc.

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components; the retrievers and site browser are released earlier
            // by dispose() during FormClosing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        //AUTO_GENERATED_CODE
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCreateItem));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblStageLongTitle = new System.Windows.Forms.Label();
            this.lblListPrompt = new System.Windows.Forms.Label();
            this.lblSitePrompt = new System.Windows.Forms.Label();
            this.lstListItems = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.spSiteBrowser = new global::TelmeTro.UI_Components.SPSiteBrowser();
            this.txtNewSCUrl = new System.Windows.Forms.TextBox();
            this.btnAddNewSC = new System.Windows.Forms.Button();
            this.lblEnterAddress = new System.Windows.Forms.Label();
            this.pnlHeaderSendTopic = new System.Windows.Forms.Panel();
            this.lblScopeHeader = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.rbtnSelectedTopicsAndSubTopics = new System.Windows.Forms.RadioButton();
            this.rbtnSelectedTopicsOnly = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.pnlHeaderSendTopic.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel1.Location = new System.Drawing.Point(22, 33);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(426, 3);
            this.panel1.TabIndex = 10;
            // 
            // lblStageLongTitle
            // 
            this.lblStageLongTitle.AutoSize = true;
            this.lblStageLongTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStageLongTitle.Location = new System.Drawing.Point(20, 9);
            this.lblStageLongTitle.Name = "lblStageLongTitle";
            this.lblStageLongTitle.Size = new System.Drawing.Size(112, 18);
            this.lblStageLongTitle.TabIndex = 9;
            this.lblStageLongTitle.Text = "<Dialog Title>[]";
            // 
            // lblListPrompt
            // 
            this.lblListPrompt.AutoSize = true;
            this.lblListPrompt.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblListPrompt.Location = new System.Drawing.Point(0, 0);
            this.lblListPrompt.Name = "lblListPrompt";
            this.lblListPrompt.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.lblListPrompt.Size = new System.Drawing.Size(132, 17);
            this.lblListPrompt.TabIndex = 0;
            this.lblListPrompt.Text = "Choose a SharePoint List[]";
            // 
            // lblSitePrompt
            // 
            this.lblSitePrompt.AutoSize = true;
            this.lblSitePrompt.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSitePrompt.Location = new System.Drawing.Point(0, 0);
            this.lblSitePrompt.Name = "lblSitePrompt";
            this.lblSitePrompt.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.lblSitePrompt.Size = new System.Drawing.Size(82, 17);
            this.lblSitePrompt.TabIndex = 0;
            this.lblSitePrompt.Text = "Choose a Site []";
            // 
            // lstListItems
            // 
            this.lstListItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lstListItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstListItems.FullRowSelect = true;
            this.lstListItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstListItems.HideSelection = false;
            this.lstListItems.Location = new System.Drawing.Point(0, 17);
            this.lstListItems.MultiSelect = false;
            this.lstListItems.Name = "lstListItems";
            this.lstListItems.Size = new System.Drawing.Size(281, 225);
            this.lstListItems.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lstListItems.TabIndex = 1;
            this.lstListItems.UseCompatibleStateImageBehavior = false;
            this.lstListItems.View = System.Windows.Forms.View.Details;
            this.lstListItems.SelectedIndexChanged += new System.EventHandler(this.lstListItems_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "List Type []";
            this.columnHeader1.Width = 97;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name []";
            this.columnHeader2.Width = 600;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(310, 377);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "OK[]";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(392, 377);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel[]";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(12, 126);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.spSiteBrowser);
            this.splitContainer1.Panel1.Controls.Add(this.lblSitePrompt);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lstListItems);
            this.splitContainer1.Panel2.Controls.Add(this.lblListPrompt);
            this.splitContainer1.Size = new System.Drawing.Size(454, 242);
            this.splitContainer1.SplitterDistance = 169;
            this.splitContainer1.TabIndex = 10;
            // 
            // spSiteBrowser
            // 
            this.spSiteBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spSiteBrowser.IncludeSubsites = false;
            this.spSiteBrowser.Location = new System.Drawing.Point(0, 17);
            this.spSiteBrowser.MultiSelect = false;
            this.spSiteBrowser.Name = "spSiteBrowser";
            this.spSiteBrowser.Size = new System.Drawing.Size(169, 225);
            this.spSiteBrowser.TabIndex = 1;
            this.spSiteBrowser.SiteSelected += new global::TelmeTro.UI_Components.SPSiteBrowser.SiteSelectedHandler(this.spSiteBrowser1_SiteSelected);
            this.spSiteBrowser.Load += new System.EventHandler(this.spSiteBrowser1_Load);
            // 
            // txtNewSCUrl
            // 
            this.txtNewSCUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNewSCUrl.Location = new System.Drawing.Point(13, 98);
            this.txtNewSCUrl.Name = "txtNewSCUrl";
            this.txtNewSCUrl.Size = new System.Drawing.Size(354, 20);
            this.txtNewSCUrl.TabIndex = 1;
            this.txtNewSCUrl.TextChanged += new System.EventHandler(this.txtNewSCUrl_TextChanged);
            // 
            // btnAddNewSC
            // 
            this.btnAddNewSC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddNewSC.Enabled = false;
            this.btnAddNewSC.Location = new System.Drawing.Point(373, 97);
            this.btnAddNewSC.Name = "btnAddNewSC";
            this.btnAddNewSC.Size = new System.Drawing.Size(79, 22);
            this.btnAddNewSC.TabIndex = 2;
            this.btnAddNewSC.Text = "Add[]";
            this.btnAddNewSC.UseVisualStyleBackColor = true;
            this.btnAddNewSC.Click += new System.EventHandler(this.btnAddNewSC_Click);
            // 
            // lblEnterAddress
            // 
            this.lblEnterAddress.AutoSize = true;
            this.lblEnterAddress.Location = new System.Drawing.Point(11, 82);
            this.lblEnterAddress.Name = "lblEnterAddress";
            this.lblEnterAddress.Size = new System.Drawing.Size(190, 13);
            this.lblEnterAddress.TabIndex = 0;
            this.lblEnterAddress.Text = "Enter a new SharePoint Site Address:[]";
            // 
            // pnlHeaderSendTopic
            // 
            this.pnlHeaderSendTopic.Controls.Add(this.lblScopeHeader);
            this.pnlHeaderSendTopic.Controls.Add(this.panel4);
            this.pnlHeaderSendTopic.Controls.Add(this.rbtnSelectedTopicsAndSubTopics);
            this.pnlHeaderSendTopic.Controls.Add(this.rbtnSelectedTopicsOnly);
            this.pnlHeaderSendTopic.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeaderSendTopic.Location = new System.Drawing.Point(0, 0);
            this.pnlHeaderSendTopic.Name = "pnlHeaderSendTopic";
            this.pnlHeaderSendTopic.Size = new System.Drawing.Size(479, 74);
            this.pnlHeaderSendTopic.TabIndex = 16;
            // 
            // lblScopeHeader
            // 
            this.lblScopeHeader.AutoSize = true;
            this.lblScopeHeader.Location = new System.Drawing.Point(11, 13);
            this.lblScopeHeader.Name = "lblScopeHeader";
            this.lblScopeHeader.Size = new System.Drawing.Size(117, 13);
            this.lblScopeHeader.TabIndex = 16;
            this.lblScopeHeader.Text = "Specify topics to send[]";
            // 
            // panel4
            // 
            this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel4.Location = new System.Drawing.Point(127, 21);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(315, 1);
            this.panel4.TabIndex = 23;
            // 
            // rbtnSelectedTopicsAndSubTopics
            // 
            this.rbtnSelectedTopicsAndSubTopics.AutoSize = true;
            this.rbtnSelectedTopicsAndSubTopics.Location = new System.Drawing.Point(23, 52);
            this.rbtnSelectedTopicsAndSubTopics.Name = "rbtnSelectedTopicsAndSubTopics";
            this.rbtnSelectedTopicsAndSubTopics.Size = new System.Drawing.Size(196, 17);
            this.rbtnSelectedTopicsAndSubTopics.TabIndex = 1;
            this.rbtnSelectedTopicsAndSubTopics.TabStop = true;
            this.rbtnSelectedTopicsAndSubTopics.Text = "Selected topics and their subtopics[]";
            this.rbtnSelectedTopicsAndSubTopics.UseVisualStyleBackColor = true;
            // 
            // rbtnSelectedTopicsOnly
            // 
            this.rbtnSelectedTopicsOnly.AutoSize = true;
            this.rbtnSelectedTopicsOnly.Checked = true;
            this.rbtnSelectedTopicsOnly.Location = new System.Drawing.Point(23, 32);
            this.rbtnSelectedTopicsOnly.Name = "rbtnSelectedTopicsOnly";
            this.rbtnSelectedTopicsOnly.Size = new System.Drawing.Size(104, 17);
            this.rbtnSelectedTopicsOnly.TabIndex = 0;
            this.rbtnSelectedTopicsOnly.TabStop = true;
            this.rbtnSelectedTopicsOnly.Text = "Selected topics[]";
            this.rbtnSelectedTopicsOnly.UseVisualStyleBackColor = true;
            // 
            // frmCreateItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 408);
            this.Controls.Add(this.pnlHeaderSendTopic);
            this.Controls.Add(this.txtNewSCUrl);
            this.Controls.Add(this.btnAddNewSC);
            this.Controls.Add(this.lblEnterAddress);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblStageLongTitle);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCreateItem";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmCreateItem[]";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCreateItem_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmCreateItem_FormClosed);
            this.Load += new System.EventHandler(this.frmCreateItem_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.pnlHeaderSendTopic.ResumeLayout(false);
            this.pnlHeaderSendTopic.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblStageLongTitle;
        private System.Windows.Forms.Label lblListPrompt;
        private System.Windows.Forms.Label lblSitePrompt;
        /// <summary>
        /// Single-select and sorted ascending by row text, with selection kept visible while focus
        /// is elsewhere.
        /// </summary>
        private System.Windows.Forms.ListView lstListItems;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        /// <summary>
        /// Carries DialogResult.OK from the designer, which closes a modal form on click.
        /// </summary>
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        /// <summary>
        /// Site tree whose SiteSelected event drives list retrieval; it is disposed explicitly in
        /// dispose().
        /// </summary>
        private global::TelmeTro.UI_Components.SPSiteBrowser spSiteBrowser;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox txtNewSCUrl;
        private System.Windows.Forms.Button btnAddNewSC;
        private System.Windows.Forms.Label lblEnterAddress;
        private System.Windows.Forms.Panel pnlHeaderSendTopic;
        private System.Windows.Forms.Label lblScopeHeader;
        /// <summary>
        /// Read by IncludeSubTopics; paired with the selected-topics-only button inside the scope
        /// panel.
        /// </summary>
        private System.Windows.Forms.RadioButton rbtnSelectedTopicsAndSubTopics;
        private System.Windows.Forms.RadioButton rbtnSelectedTopicsOnly;
        private System.Windows.Forms.Panel panel4;
    }
    #endregion //Dispose methods, etc.
}
