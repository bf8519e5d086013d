/*
 * Hosts a list-and-buttons control for viewing, adding, editing and deleting site connections held
 * in an SPSiteConnections collection. The caller assigns that collection through SiteConnections
 * and then calls InitializeUI to show it. Each list row is keyed by the connection's Key, stored
 * both as the item name and in Tag. Add, edit and delete change the collection, or the connection
 * object itself, and then patch only the matching row. The static prompt methods open
 * frmSimpleEditSiteConnection as a modal dialog and work without an instance. Import and Share
 * move connections through an XML file chosen in a file dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TelmeTro.SiteConnections
{
    /// <summary>
    /// This class manages site connections within the UI 
    /// </summary>
    public partial class SimpleSiteConnectionManager : UserControl
    {
        /// <summary>
        /// The collection this control shows and edits. It is not created here, so it stays null
        /// until the SiteConnections setter runs.
        /// </summary>
        private SPSiteConnections _siteConnections;

        public SimpleSiteConnectionManager()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the localized TelmeTro strings replace the texts
            // the designer assigned to the buttons and column headers.
            loadResources();
        }

        /// <summary>
        /// Load resources
        /// </summary>
        private void loadResources()
        {
            btnEditSiteConnection.Text = TelmeTro.SiteConnections_Edit;
            // Columns are addressed by position: 0 holds the display name and 1 the site URL. This
            // matches how addSiteConnectionToList fills the item text and its single subitem.
            listView1.Columns[0].Text = TelmeTro.SiteConnections_HeaderName;
            listView1.Columns[1].Text = TelmeTro.SiteConnections_HeaderUrl;
            this.btnAddSiteConnection.Text = TelmeTro.SiteConnections_Add;
            this.btnRemoveSiteConnection.Text = TelmeTro.SiteConnections_Delete;
        }
        #region Methods

        /// <summary>
        /// Assigning a new collection does not refresh the list; call InitializeUI afterwards to
        /// show it.
        /// </summary>
        public SPSiteConnections SiteConnections
        {
            set
            {
                _siteConnections = value;
            }
            get
            {
                return _siteConnections;
            }
        }

        //Initialize the UI
        public void InitializeUI()
        {
            // The finally block records the exit even when populating throws.
            Logging.EnteringMethod();
            try
            {
                // Any exception while filling the list goes to ErrorHandling with a message naming
                // the site connections section. The list is left with whatever rows were added
                // before the failure.
                populateConnectionList();
            }
            catch (Exception e)
            {
                ErrorHandling.HandleException(e, Utils.StringFormat(TelmeTro.ErrMsg_Initialization, TelmeTro.General_SiteConnections),
                    true);
            }
            finally
            {
                Logging.ExitingMethod();
            }
        }

        /// <summary>
        /// <p>Displays the Site Connection Editor in Add-a-new-site-connection mode. If the user successfully adds
        /// a new Site Connection then this method returns the new Site Connection.
        /// </summary>
        /// <param name="siteConnections">The Site Connections</param>
        /// <param name="defaultName">the default Name</param>
        /// <param name="defaultURL">The default URL</param>
        /// <returns></returns>
        public static SPSiteConnection PromptForNewSiteConnection(SPSiteConnections siteConnections,
            string defaultName, string defaultURL, IWin32Window parentWindow = null)
        {
            Logging.EnteringMethod();
            SPSiteConnection returnValue = null;
            try
            {
                Logging.Log("Instantiating frmEditSiteConnection");
                // The two-argument constructor prefills the name and URL boxes. No SiteConnection
                // is assigned, so the dialog treats the entry as new and creates the connection
                // object itself when OK succeeds.
                using (frmSimpleEditSiteConnection siteConnectionEditor =
                    new frmSimpleEditSiteConnection(defaultName, defaultURL))
                {
                    siteConnectionEditor.SiteConnections = siteConnections;
                    // Without an explicit owner the dialog falls back to Utils.ParentWindow. Only
                    // an OK result hands back the editor's connection. Cancel or an exception
                    // leaves the result null, which btnAddSiteConnection_Click treats as nothing
                    // to add.
                    if (siteConnectionEditor.ShowDialog(parentWindow ?? Utils.ParentWindow) == DialogResult.OK)
                    {
                        Logging.Log("frmEditSiteConnection result was 'OK' ");
                        returnValue = siteConnectionEditor.SiteConnection;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorHandling.HandleException(e, Utils.StringFormat(TelmeTro.ErrMsg_CreatingSC, e.Message),
                    true);
            }
            finally
            {
                Logging.ExitingMethod();
            }
            return returnValue;
        }

        /// <summary> 
        /// <p>Displays the Site Connection Editor to edit a supplied Site Connection.
        /// </summary>
        /// <param name="siteConnections">The Site Connections</param>
        /// <param name="siteConnection">A site connection to edit</param>
        /// <returns>True if a Site Connection edit was performed, False otherwise.</returns>
        public static bool editSiteConnection(SPSiteConnections siteConnections,
             SPSiteConnection aSiteConnection, IWin32Window parentWindow = null)
        {
            Logging.EnteringMethod();
            bool returnValue = false;
            try
            {
                using (frmSimpleEditSiteConnection siteConnectionEditor = new frmSimpleEditSiteConnection())
                {
                    // SiteConnection is set first because its setter copies the name, URL and
                    // credentials flag into the dialog's fields. The dialog edits this same object
                    // in place, so on OK the caller's instance already holds the new values and
                    // only a flag is returned.
                    siteConnectionEditor.SiteConnection = aSiteConnection;
                    siteConnectionEditor.SiteConnections = siteConnections;
                    if (siteConnectionEditor.ShowDialog(parentWindow ?? Utils.ParentWindow) == DialogResult.OK)
                    {
                        Logging.Log("frmEditSiteConnection result was 'OK' ");
                        returnValue = true;
                    }      
                    Logging.Log("Returning the new site connection.");
                }
            }
            catch (Exception e)
            {
                // An exception is reported and the method returns false, so the instance caller
                // does not refresh its row.
                ErrorHandling.HandleException(e, Utils.StringFormat(TelmeTro.ErrMsg_CreatingSC, e.Message),
                                                true);
            }
            finally
            {
                Logging.ExitingMethod();
            }
            return returnValue;
        }

        public void Import()
        {
            importSiteConnections();
        }

        public void Share()
        {
            shareSiteConnections();
        }

        /// <summary>
        /// Populate connection list view
        /// </summary>
        private void populateConnectionList()
        {
            // Rebuilds from scratch: each connection is appended at the current item count, so
            // rows follow the collection's enumeration order. A null collection leaves an empty
            // list.
            listView1.Items.Clear();
            if (null != _siteConnections)
            {
                foreach (SPSiteConnection siteConnection in _siteConnections.Items)
                {
                    addSiteConnectionToList(siteConnection, listView1.Items.Count);
                }
            }
            // Clearing the items drops any selection, so the button states are refreshed here.
            updateButtonStates();
        }

        private void addSiteConnectionToList(SPSiteConnection siteConnection, int index)
        {
            Logging.EnteringMethod();
            try
            {
                // The key goes in as the item's Name, which is what getListViewItem's string
                // indexer looks up, and image index 0 is requested. Tag holds the key again, and
                // the selection-based remove and edit paths read it from there.
                ListViewItem lvi = listView1.Items.Insert(index, siteConnection.Key, siteConnection.DisplayName,
                        0);
                lvi.SubItems.Add(siteConnection.SiteUrl);
                lvi.Tag = siteConnection.Key;               
            }
            finally
            {
                Logging.ExitingMethod();
            }
        }

        /// <summary>
        /// Remove site connection from the connection list
        /// </summary>
        /// <param name="siteConnectionKey"></param>
        private void removeSiteConnection(string siteConnectionKey, bool silent)
        {
            // Defaults to Yes so a silent call skips the confirmation and goes straight to
            // removal.
            DialogResult dr = DialogResult.Yes;
            if (!silent)
            {
                dr = MessageBox.Show(TelmeTro.Msg_RemoveSC, Utils.GetAppName(), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            }
            if (dr == DialogResult.Yes)
            {
                // The connection leaves the collection even if no row with that key exists; the
                // row is removed only when it is found.
                _siteConnections.Remove(siteConnectionKey);
                ListViewItem lvItem = getListViewItem(siteConnectionKey);
                if (null != lvItem)
                {
                    removeListViewItem(lvItem);
                }
            }
        }

        /// <summary>
        /// Returns the ListViewItem with the specified key
        /// </summary>
        /// <param name="key">The ListViewItem key</param>
        /// <returns>The ListViewItem or null if not found</returns>
        private ListViewItem getListViewItem(string key)
        {
            // The string indexer matches on the item Name set in addSiteConnectionToList and
            // yields null when no item has that name.
            return listView1.Items[key];
        }

        /// <summary>
        /// Remove the selected site connection list 
        /// </summary>
        private void removeSelectedSiteConnection(bool silent)
        {
            // This check only decides whether anything is selected; the loop below acts on every
            // selected row.
            ListViewItem selectedSiteConnection = Utils.GetSelectedListViewItem(listView1);
            if (null == selectedSiteConnection)
            {
                UIMessaging.ShowMsg(TelmeTro.Msg_SelectSC, Utils.GetAppName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                DialogResult dr = DialogResult.Yes;
                if (!silent)
                {
                    // A single confirmation covers the whole selection. Each row is then removed
                    // with silent set, so the user is not asked again per item.
                    dr = MessageBox.Show(TelmeTro.Msg_RemoveSC, Utils.GetAppName(), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                }
                if (dr == DialogResult.Yes)
                {
                    foreach (ListViewItem listViewItem in listView1.Items)
                    {
                        if (listViewItem.Selected == true)
                        {
                            removeSiteConnection(listViewItem.Tag.ToString(), true);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// edit the selected site connection list 
        /// </summary>
        private void editSelectedSiteConnection()
        {
            ListViewItem selectedSource = Utils.GetSelectedListViewItem(listView1);
            if (null == selectedSource)
            {
                UIMessaging.ShowMsg(TelmeTro.Msg_SelectSC, Utils.GetAppName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // The Tag holds the connection key written by addSiteConnectionToList.
                editSiteConnection(selectedSource.Tag.ToString());
            }
        }

        private void editSiteConnection(string siteConnectionKey)
        {
            // Keys unknown to the collection are ignored without any message.
            if (_siteConnections.ContainsSiteConnectionKey(siteConnectionKey))
            {
                SPSiteConnection siteConnection = _siteConnections.GetSiteConnection(siteConnectionKey);
                // Passing this as the owner parents the editor to the control. The static overload
                // returns true only when the dialog closed with OK.
                bool siteConnectionUpdated = editSiteConnection(_siteConnections, siteConnection, this);
                if (siteConnectionUpdated)
                {
                    // The row is found under the key the edit started with and re-added from the
                    // connection object, because the editor regenerates the key when an existing
                    // connection's URL changes. For example, a row at index 2 is removed and the
                    // updated connection is inserted back at index 2. If no row is found, it goes
                    // in at index 0.
                    int index = 0;
                    ListViewItem lvItem = getListViewItem(siteConnectionKey);
                    if (null != lvItem)
                    {
                        index = lvItem.Index;
                        removeListViewItem(lvItem);
                    }
                    addSiteConnectionToList(siteConnection, index);
                }
            }
        }

        private void removeListViewItem(ListViewItem lvi)
        {
            lvi.Remove();            
        }

        /// <summary>
        /// Update the buttons based on the form state
        /// </summary>
        private void updateButtonStates()
        {
            // Edit and Delete need a selection; with zero selected items both buttons are
            // disabled.
            btnEditSiteConnection.Enabled = (listView1.SelectedItems.Count > 0);
            btnRemoveSiteConnection.Enabled = (listView1.SelectedItems.Count > 0);
        }

        /// <summary>
        /// This function will import site connections from the file specified.
        /// </summary>
        private void importSiteConnections()
        {
            try
            {
                bool retValue = false;
                // The dialog is reconfigured on each call. It accepts only existing .xml files and
                // starts with an empty file name.
                openFileDialog1.Title = TelmeTro.SCImportDialog_Caption;
                openFileDialog1.CheckFileExists = true;
                openFileDialog1.CheckPathExists = true;
                openFileDialog1.Filter = TelmeTro.SCFileDialogFilter + " (*.xml)|*.xml";
                openFileDialog1.DefaultExt = "xml";
                openFileDialog1.FileName = "";
                // Any result other than Cancel counts as a choice. The list is rebuilt only when
                // the import reports success, so a failed or cancelled import leaves the rows as
                // they are.
                if (openFileDialog1.ShowDialog(Utils.ParentWindow) != DialogResult.Cancel)
                {
                    retValue = AppSiteConnections.ImportSiteConnections(openFileDialog1.FileName);
                }

                if (retValue)
                {
                    populateConnectionList();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and shown here rather than passed to ErrorHandling, so the
                // control stays usable after a bad file.
                string msgException = Utils.StringFormat(TelmeTro.ErrMsg_ImportingSCs, e.Message);
                Logging.LogError(msgException);
                UIMessaging.ShowErrorMsg(msgException);
            }
        }

        /// <summary>
        /// This function will export site connections to the file specified.
        /// </summary>
        private void shareSiteConnections()
        {
            try
            {
                // With no collection or zero connections, the user is told there is nothing to
                // share and no dialog opens.
                if (null == _siteConnections || 0 == _siteConnections.Items.Count)
                {
                    UIMessaging.ShowMsg(TelmeTro.Msg_NoSiteConnectionsToShare, this);
                }
                else
                {
                    saveFileDialog1.Title = TelmeTro.SCExportDialog_Caption;
                    saveFileDialog1.AddExtension = true;
                    saveFileDialog1.Filter = TelmeTro.SCFileDialogFilter + " (*.xml)|*.xml";
                    saveFileDialog1.FilterIndex = 0;
                    saveFileDialog1.DefaultExt = "xml";
                    // Suggests SiteConnections.xml on the desktop and asks before overwriting an
                    // existing file.
                    saveFileDialog1.FileName = "SiteConnections.xml";
                    saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    saveFileDialog1.OverwritePrompt = true;
                    saveFileDialog1.ValidateNames = true;
                    if (saveFileDialog1.ShowDialog(Utils.ParentWindow) != DialogResult.Cancel)
                    {
                        // The export copies the stored connections file as a whole rather than
                        // serializing _siteConnections, so it carries what was last written to
                        // disk. ClearUserData then runs on the copy only, never on the stored
                        // file, and only when the copy exists.
                        Utils.CopyFile(MMUtils.GetSiteConnectionsFilePath(), saveFileDialog1.FileName);
                        if (File.Exists(saveFileDialog1.FileName))
                        {
                            //the file exists, so scrub the user-specific data                                        
                            SPSiteConnections.ClearUserData(saveFileDialog1.FileName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string msgException = Utils.StringFormat(TelmeTro.ErrMsg_SharingSCs, e.Message);
                Logging.LogError(msgException);
                UIMessaging.ShowErrorMsg(msgException);
            }
        }

        /// <summary>
        /// Column widths are not scaled along with the control, so each is multiplied by the
        /// horizontal factor and rounded. At a factor of 1.5, 129 becomes 194 and 256 becomes 384.
        /// </summary>
        private void ScaleListViewColumns(ListView listview, SizeF factor)
        {
            foreach (ColumnHeader col in listview.Columns)
            {
                col.Width = (int)Math.Round(col.Width * factor.Width);
            }
        }
        #endregion

        #region Event handling
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Base scaling runs first for the control and its children; the columns are adjusted
            // afterwards using the same factor.
            base.ScaleControl(factor, specified);
            ScaleListViewColumns(listView1, factor);
        }

        /// <summary>
        /// Button Add Site Connection was clicked. Add a new site connection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddSiteConnection_Click(object sender, EventArgs e)
        {
            // Empty defaults open the editor with blank fields, and this control becomes the
            // dialog's owner.
            SPSiteConnection newSiteConnection =
                PromptForNewSiteConnection(_siteConnections, string.Empty, string.Empty, this);
            if (newSiteConnection != null)
            {
                bool addSiteConnection = true;
                // A connection whose last attempt failed is kept only if the user confirms;
                // answering No discards it here.
                if (!newSiteConnection.WasLastConnectionSuccessful)
                {
                    addSiteConnection = (UIMessaging.AskYesNo(TelmeTro.Msg_AddNonAuthenticatedSite) == DialogResult.Yes);
                }

                if (addSiteConnection)
                {
                    // The collection is updated before the row is appended at the end of the list.
                    _siteConnections.AddSiteConnection(newSiteConnection, false);
                    addSiteConnectionToList(newSiteConnection, listView1.Items.Count);
                }
            }
        }

        /// <summary>
        /// Button Remove Site Connection was clicked. Responsible for removing the selected site connection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoveSiteConnection_Click(object sender, EventArgs e)
        {
            // Passing false means the user is asked to confirm before anything is removed.
            removeSelectedSiteConnection(false);
        }

        /// <summary>
        /// Button Edit Site Connection was clicked. Responsible for editing the selected site connection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEditSiteConnection_Click(object sender, EventArgs e)
        {
            editSelectedSiteConnection();
        }

        /// <summary>
        /// Set the button states when the list view selection changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps Edit and Delete enabled only while something is selected.
            updateButtonStates();
        }
        #endregion

    }
}
