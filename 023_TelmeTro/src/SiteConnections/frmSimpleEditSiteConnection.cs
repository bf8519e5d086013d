using DraraVan.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelmeTro.SiteConnections
{
    /// <summary>
    /// Summary description for frmSimpleEditSiteConnection.
    /// </summary>
    public partial class frmSimpleEditSiteConnection : Form
    {
        /// <summary>
        /// Dialog for adding or editing one site connection. For a new connection SiteConnection
        /// stays null until OK succeeds. SiteConnections must be set before OK is pressed, since
        /// validation and saving both use it.
        /// </summary>
        public frmSimpleEditSiteConnection()
        {
            InitializeComponent();
            loadResources();
        }

        /// <summary>
        /// Prefills the text boxes for a new connection. It does not set SiteConnection, so the
        /// dialog stays in add mode.
        /// </summary>
        public frmSimpleEditSiteConnection(string defaultName, string defaultURL)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            loadResources();
            txtSiteName.Text = defaultName;
            txtSiteURL.Text = defaultURL;
        }

        public SPSiteConnections SiteConnections
        {
            set
            {
                _siteConnections = value;
            }
            get { return _siteConnections; }
        }

        /// <summary>
        /// Setting this puts the dialog in edit mode and copies the model into the controls at
        /// once. The value must therefore be non-null.
        /// </summary>
        public SPSiteConnection SiteConnection
        {
            set
            {
                _siteConnection = value;
                modelToUI();
            }
            get { return _siteConnection; }
        }

        /// <summary>
        /// The name is blank-checked after trimming, but the untrimmed text is what gets compared
        /// and saved. Keeping the connection's own current name is accepted, so re-saving an
        /// unchanged edit is not reported as a duplicate.
        /// </summary>
        private bool isSiteNameValid(string siteDisplayName)
        {
            bool result = true;
            if (Utils.IsBlank(siteDisplayName.Trim()))
            {
                result = false;
                MessageBox.Show(TelmeTro.Msg_EnterSCName, Utils.GetAppName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (_siteConnection != null && _siteConnection.DisplayName == siteDisplayName)
            {
                //do nothing - The user is re-saving the connection without changing the display name
                result = true;
            }
            else if (_siteConnections.ContainsSiteConnectionName(siteDisplayName))
            {
                result = false;
                MessageBox.Show(Utils.StringFormat(TelmeTro.Msg_EnterUniqueSCName, siteDisplayName), Utils.GetAppName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return result;
        }

        /// <summary>
        /// Returns false on an invalid URL or any exception. A URL shared with other connections is
        /// only a warning, and the user's Yes keeps it.
        /// </summary>
        private bool isSiteUrlValid(string siteUrl)
        {
            bool result = true;
            try
            {
                if (!SPSiteConnections.IsValidUrl(siteUrl, false))
                {
                    result = false;
                }
                else if (_siteConnection != null && _siteConnection.SiteUrl == siteUrl)
                {
                    //do nothing - The user is re-saving the site connection without changing the site url
                    result = true;
                }
                else 
                {                   
                    //check if the specified url is already in use
                    List<SPSiteConnection> colliders = _siteConnections.GetSiteConnectionsByUrl(siteUrl);
                    //..we want to exclude the site connection that this dialog is editing
                    if (colliders != null && _siteConnection != null )
                    {
                        // The connection being edited may itself appear among the matches. It is
                        // dropped by Key so it never counts as its own duplicate.
                        colliders.RemoveAll(delegate (SPSiteConnection connection)
                        {
                            return connection.Key == _siteConnection.Key;
                        }
                        );
                    }
                    // colliders may be null. The null-conditional makes a null list count as no
                    // collision.
                    if (colliders?.Count > 0)
                    {
                        result = MessageBox.Show(Utils.StringFormat(TelmeTro.Msg_DuplicateUrls, colliders[0].DisplayName),
                        Utils.GetAppName(), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes;
                    }
                }

            }
            catch (Exception e)
            {
                Logging.LogException(e, TelmeTro.ErrMsg_InvalidSiteUrl);
                UIMessaging.ShowErrorMsg(TelmeTro.ErrMsg_InvalidSiteUrl);
                result = false;
            }
            return result;
        }

        private void loadResources()
        {
            Text = TelmeTro.FormSCEdit_Caption;
            grpSiteConnectionInfo.Text = TelmeTro.FormSCEdit_Header;
            lblDisplayNamePrompt.Text = TelmeTro.FormSCEdit_DisplayNamePrompt;
            lblUrlPrompt.Text = TelmeTro.FormSCEdit_UrlPrompt;
            btnOK.Text = TelmeTro.General_ButtonOK;
            btnCancel.Text = TelmeTro.General_ButtonCancel;
            chkTryWindowsCredentials.Text = TelmeTro.FormSCEdit_TryWindowsCredentials;
        }

        /// <summary>
        /// Update the UI with properties read from the model
        /// </summary>
        private void modelToUI()
        {
            txtSiteName.Text = this._siteConnection.DisplayName;
            txtSiteURL.Text = this._siteConnection.SiteUrl;
            chkTryWindowsCredentials.Checked = _siteConnection.TryWindowsCredentialsFirst;
        }

        /// <summary>
        /// Validation runs in order: name first, then URL, and the URL is only normalised once the
        /// name has passed. Any failure leaves the dialog open for correction.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                string siteName = txtSiteName.Text;
                if (isSiteNameValid(siteName))
                {
                    string siteURL = General.NormalizeSiteUrl(txtSiteURL.Text);
                    if (isSiteUrlValid(siteURL))
                    {
                        //is this a new connection?
                        bool isNewConnection = (_siteConnection == null);
                        if (isNewConnection)
                        {
                            _siteConnection = new SPSiteConnection();
                        }

                        // A new connection object is created before validation ends, so on an
                        // exception _siteConnection may be non-null even though the result is
                        // Cancel.
                        bool siteConnectionQueued = updateSiteConnection(_siteConnection, siteName, siteURL, chkTryWindowsCredentials.Checked, isNewConnection);
                     

                        // When authentication is queued, the form stays open but disabled. The
                        // AuthenticationFinished handler closes it later. Closing here would
                        // return before authentication completes.
                        if (siteConnectionQueued)
                        {
                            Enabled = false;
                        }
                        else 
                        {
                            DialogResult = DialogResult.OK;
                            Close();
                        }


                    }
                }

            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex);
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// Applies the edited values to the connection and brings the host's resource-list
        /// registration into line with the URL. It saves the whole collection and returns true when
        /// an authentication callback will close the dialog.
        /// </summary>
        private bool updateSiteConnection(SPSiteConnection siteConnection, string siteName, string siteUrl,
            bool tryWindowsCredentialsFirst, bool isNewConnection)
        {
            // Resource lists are keyed by the lower-cased URL, so the old key has to be captured
            // before SiteUrl is overwritten.
            string oldSiteUrl = siteConnection.SiteUrl.ToLowerInvariant();

            //if this is an existing connection, regenerate its key if the URL has changed
            if (siteConnection.SiteUrl != siteUrl && !isNewConnection)
            {
                // The key is regenerated only for an existing connection whose URL text changed.
                // The comparison is case-sensitive, so a change of case alone also produces a new
                // key.
                siteConnection.RegenerateKey();
            }
            siteConnection.DisplayName = siteName;
            siteConnection.SiteUrl = siteUrl;
            siteConnection.UpdateNameOnNextConnection = false; //<--we never want to update the name with SharePoint; if the user cares enough to edit a name locally, they expect it to stick after that.
            siteConnection.TryWindowsCredentialsFirst = tryWindowsCredentialsFirst;

            //check resource list registration
            string newSiteUrl = siteConnection.SiteUrl.ToLowerInvariant();
            bool queueNextConnection = false;

            //..we want to remove any existing alias for this connection
            Elnerex.MindManager.Interop.CustomResourcesManager resourceManager = 
                MMAppContext.Instance.MMApp.CustomResourcesManager;
            if (resourceManager.IsResourceListRegistered(oldSiteUrl))
            {
                //..if this new connection uses a different URL, re-register the list
                if (!string.Equals(oldSiteUrl, newSiteUrl))
                {
                    resourceManager.UnregisterResourceList(oldSiteUrl);
                    // If the new URL is already registered, no authentication is queued. The
                    // dialog then closes immediately and that list keeps its old display name.
                    if (!resourceManager.IsResourceListRegistered(newSiteUrl))
                    {
                        resourceManager.RegisterResourceList(newSiteUrl, siteName);
                        queueNextConnection = true;
                    }

                }
                //otherwise, update the display name in the existing list registration
                else
                {
                    resourceManager.GetResourceList(oldSiteUrl).DisplayName = siteName;
                }
                    
            }
            //if there was no old registration, register the new one
            else
            {
                //..if a resource list is already registered for this URL (possibly under an old connection name) 
                if (resourceManager.IsResourceListRegistered(newSiteUrl))
                {
                    resourceManager.GetResourceList(newSiteUrl).DisplayName = siteName;
                }
                else
                {
                    resourceManager.RegisterResourceList(newSiteUrl, siteName);
                }
                // With no old registration, authentication is always queued, even when the new URL
                // was already registered.
                queueNextConnection = true;
            }
            //if we need to connect to the next resource list - queue it up
            if (queueNextConnection)
            {
                // The handler unsubscribes itself on first call, so repeated saves do not stack
                // handlers.
                siteConnection.AuthenticationFinished += siteConnection_AuthenticationFinished;
                // When no sign-in starts, no callback will close the dialog, so it closes now.
                if (!siteConnection.Authenticate(_siteConnections, false))
                {
                    siteConnection.AuthenticationFinished -= siteConnection_AuthenticationFinished;
                    queueNextConnection = false;
                }
            }

            //save the site connection
            SPSiteConnections.Store(_siteConnections);
            // Clearing the local drops this method's reference to the COM object. It does not
            // release the object.
            resourceManager = null; //<--release COM object
            return queueNextConnection;
        }

        /// <summary>
        /// May be raised on a worker thread. Closing the form has to be marshalled to the UI
        /// thread.
        /// </summary>
        private void siteConnection_AuthenticationFinished(object Sender)
        {
            (Sender as SPSiteConnection).AuthenticationFinished -= siteConnection_AuthenticationFinished;
            Action siteConnectionQueued = delegate
            {
                Enabled = true;
                DialogResult = DialogResult.OK;
                Close();
            };
            //We need to ensure we're on the correct thread
            if (InvokeRequired)
            {
                Invoke(siteConnectionQueued);
            }
            else 
            {
                siteConnectionQueued.Invoke();
            }

        }
        /// <summary>
        /// While the dialog is open, it stands in as the shared parent window so nested message
        /// boxes are owned by it. The previous value is restored on close.
        /// </summary>
        private void onLoad(object sender, EventArgs e)
        {
            _currentAppWindow = Utils.ParentWindow;
            Utils.ParentWindow = this;
        }

        private void onClosed(object sender, FormClosedEventArgs e)
        {
            Utils.ParentWindow = _currentAppWindow;
        }
    }
}
