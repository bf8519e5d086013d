/*
 * Keeps a list of site connections, each holding a display name, a normalized site URL, a random
 * GUID key, and the dates of its last attempt and last success. Authenticate starts an
 * SPSiteSynchronizer that only fetches members. When it finishes, the handler records the outcome
 * and calls FillResources. FillResources fetches members and then groups, and buildResources
 * mirrors them into the CustomResourcesManager list registered under the lowercased URL.
 * SPSiteConnections adds, finds and removes connections by key, name or URL, keeps the
 * resource-list registrations in step, and reads and writes the whole list as XML under one static
 * mutex.
 */
using Elnerex.MindManager.Interop;
using TelmeTro.Commands;
using TelmeTro.ErrorsAndReporting;
using DraraVan.Connectors;
using DraraVan.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System.IO;

namespace TelmeTro.SiteConnections
{
    /// <summary>
    /// One connection to a site. XmlSerializer rebuilds it from the public read/write properties
    /// only, so IsAuthenticating, IsAuthenticated and LastAuthenticatedOn always start at their
    /// defaults after a load, and every loaded connection must authenticate again.
    /// </summary>
    [Serializable()]
    public class SPSiteConnection
    {
        #region Constructors
        /// <summary>
        /// Used by XmlSerializer. The GUID made here is replaced by the stored Key once
        /// deserialization sets that property.
        /// </summary>
        public SPSiteConnection()
        {
            _key = createConnectionKey();
        }

        /// <summary>
        /// Takes the name and URL from a live Site. BuildContainerUri is applied only when it
        /// returns a Uri; otherwise the raw URI string is kept. Unlike the string constructor and
        /// the SiteUrl setter, this path does not lowercase the URL.
        /// </summary>
        public SPSiteConnection(Site aSite)
        {
            this._displayName = aSite.DisplayName;
            this._siteURL = global::TelmeTro.SPUtils.GetSiteUriString(aSite);

            Uri theUri = DraraVan.Utilities.General.BuildContainerUri(_siteURL);
            if (theUri != null)
            {
                _siteURL = theUri.ToString();
            }

            _key = createConnectionKey();
        }

        /// <summary>
        /// The URL is lowercased before normalizing, so a null siteURL throws from
        /// ToLowerInvariant. Each new instance gets a fresh GUID key, even for a URL already in a
        /// collection.
        /// </summary>
        public SPSiteConnection(string displayName, string siteURL)
        {
            this._displayName = displayName;
            this._siteURL = DraraVan.Utilities.General.BuildContainerUri(siteURL.ToLowerInvariant()).ToString();
            _key = createConnectionKey();
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Raised from fireAuthenticationFinished after the finish handler has recorded the outcome
        /// and FillResources has started any member fetch. It is raised whether authentication
        /// succeeded or failed.
        /// </summary>
        public event AuthenticationFinishedEventHandler AuthenticationFinished;
        public delegate void AuthenticationFinishedEventHandler(object Sender);

        /// <summary>
        /// Raised only after the member fetch, the group fetch and the rebuild of the resource list
        /// have all completed for an authenticated connection.
        /// </summary>
        public event GetMembersFinishedEventHandler GetMembersFinished;
        public delegate void GetMembersFinishedEventHandler(object Sender);

        public event GetGroupsFinishedEventHandler GetGroupsFinished;
        public delegate void GetGroupsFinishedEventHandler(object Sender);
        #endregion

        #region Fields
        string _displayName = string.Empty;
        string _siteURL = string.Empty;
        string _key = string.Empty;
        string _connectionErrorDetails = string.Empty;
        DateTime _lastSuccessfulConnection;
        DateTime _lastConnectionAttempt;
        DateTime _lastAuthenticatedOn;
        /// <summary>
        /// Guards against a second Authenticate while one is running. It is cleared either by
        /// Authenticate when the start fails or by the finish handler.
        /// </summary>
        bool _isAuthenticating = false;
        bool _isAuthenticated = false;
        SPUtils.SPloginType _loginType = SPUtils.SPloginType.LOGIN_TYPE_UNKNOWN;
        /// <summary>
        /// Set per Authenticate call. The finish handler reads it to decide whether the site's own
        /// name, made unique within the collection, replaces DisplayName.
        /// </summary>
        bool _updateNameOnAuthentication;
        bool _tryWindowsCredentialsFirst = true;
        /// <summary>
        /// A fresh collection is made per Authenticate call and shared with the synchronizer. Only
        /// its first item is shown to the user on failure.
        /// </summary>
        CommandErrors _authenticationErrors;
        SPSiteSynchronizer _siteSync;
        /// <summary>
        /// Held only for the duration of one authentication so the finish handler can compute a
        /// unique name. It is set to null in the handler's finally block.
        /// </summary>
        SPSiteConnections _authenticationSiteConnections;
        /// <summary>
        /// Checked by FillResources: when true, or when the current name is empty, the name is
        /// overwritten with the site's DisplayName.
        /// </summary>
        bool _updateNameOnNextConnection;
        #endregion

        #region Properties
        /// <summary>
        /// The identity that SPSiteConnections uses for duplicates, lookups and removal. Equals
        /// below ignores it.
        /// </summary>
        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }
        /// <summary>
        /// Every assignment goes through lowercasing and BuildContainerUri, including the
        /// trailing-slash appends in AddSiteConnection and LoadConnections. XML deserialization
        /// also passes through this setter, so stored URLs are renormalized on load.
        /// </summary>
        public string SiteUrl
        {
            get
            {
                return _siteURL;
            }
            set
            {
                _siteURL = DraraVan.Utilities.General.BuildContainerUri(value.ToLowerInvariant()).ToString();
            }
        }
        public DateTime LastSuccessfulConnection
        {
            get
            {
                return _lastSuccessfulConnection;
            }
            set
            {
                _lastSuccessfulConnection = value;
            }
        }
        public DateTime LastConnectionAttempt
        {
            get
            {
                return _lastConnectionAttempt;
            }
            set
            {
                _lastConnectionAttempt = value;
            }
        }
        /// <summary>
        /// True only when the two timestamps are identical. On success the finish handler stamps
        /// both from the same DateTime value; on failure it stamps only the attempt. So success at
        /// 10:00 gives true, and a later failed attempt at 11:00 gives false. A new instance has
        /// both at default(DateTime) and also reports true.
        /// </summary>
        public bool WasLastConnectionSuccessful
        {
            get
            {
                return (_lastConnectionAttempt == _lastSuccessfulConnection);
            }
        }
        public bool UpdateNameOnNextConnection
        {
            get
            {
                return _updateNameOnNextConnection;
            }
            set
            {
                _updateNameOnNextConnection = value;
            }
        }
        public string ConnectionErrorDetails
        {
            get
            {
                return _connectionErrorDetails;
            }
            set
            {
                _connectionErrorDetails = value;
            }
        }
        public SPUtils.SPloginType LoginType
        {
            get
            {
                return _loginType;
            }
            set
            {
                _loginType = value;
            }
        }

        public bool IsAuthenticating
        {
            get
            {
                return _isAuthenticating;
            }
        }

        /// <summary>
        /// Set only by the authentication finish handler. FillResources needs it to be true before
        /// it fetches members.
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return _isAuthenticated;
            }
        }

        public DateTime LastAuthenticatedOn
        {
            get
            {
                return _lastAuthenticatedOn;
            }
        }

        public bool TryWindowsCredentialsFirst
        {
            get
            {
                return _tryWindowsCredentialsFirst;
            }
            set
            {
                _tryWindowsCredentialsFirst = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true when the synchronizer started, not when authentication succeeded; the
        /// outcome arrives later in _siteSync_AuthenticationFinished. A call made while another is
        /// running returns false and changes nothing. When starting fails or throws, the
        /// in-progress flag is cleared so a later call can retry. On an exception the error is
        /// shown and the synchronizer disposed.
        /// </summary>
        public bool Authenticate(SPSiteConnections siteConnections, bool assignName)
        {
            if (_isAuthenticating)
            {
                return false;
            }

            bool result = false;
            try
            {
                _isAuthenticating = true;
                _authenticationSiteConnections = siteConnections;
                _authenticationErrors = new CommandErrors();
                _updateNameOnAuthentication = assignName;
                // Resolves a Site object for the stored URL. The Windows-credentials preference is
                // passed along.
                Site spSite = global::TelmeTro.SPUtils.GetGALVOMEXSite(global::TelmeTro.ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, _siteURL, TryWindowsCredentialsFirst);
                _siteSync = new SPSiteSynchronizer();

                _siteSync.Errors = _authenticationErrors;
                _siteSync.Site = spSite;
                _siteSync.GetSiteChildren = false;// Only gets the member data.
                // The handler is attached before Execute so a completion raised from inside
                // Execute still reaches it. The handler detaches itself.
                _siteSync.ExecutionFinished += _siteSync_AuthenticationFinished;
                result = _siteSync.Execute();
            }
            catch (Exception e)
            {
                UIMessaging.ShowEx(e, global::TelmeTro.TelmeTro.ErrMsg_AuthenticatingSite);
                if (_siteSync != null)
                {
                    _siteSync.Dispose();
                }
                this._updateNameOnAuthentication = false;
                result = false;
            }

            // A false result, from Execute or from the catch block, means no completion handler
            // will clear the flag, so it is cleared here.
            if (!result)
            {
                _isAuthenticating = false;
            }

            return result;
        }

        /// <summary>
        /// Two connections are equal when DisplayName and SiteUrl match by ordinal, case-sensitive
        /// comparison. Key is not compared, so connections with different keys can be equal.
        /// SPSiteConnections.Contains uses == and therefore reference identity, not this method.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SPSiteConnection)
            {
                SPSiteConnection spc = obj as SPSiteConnection;
                if (spc.DisplayName != _displayName)
                {
                    return false;
                }
                if (spc.SiteUrl != _siteURL)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the same name and URL pair that Equals compares, so equal connections produce
        /// equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return System.Tuple.Create<string, string>(_displayName, _siteURL).GetHashCode();
        }

        public override string ToString()
        {
            return _displayName;
        }

        /// <summary>
        /// A null last-success date yields the not-authenticated text. Otherwise, with the prefix,
        /// the result reads as the header text, a colon, then the short date and short time of the
        /// last success.
        /// </summary>
        public string GetStatusDisplay(bool includePrefix)
        {
            string result = string.Empty;
            if (Utils.IsDateNull(this.LastSuccessfulConnection))
            {
                result = global::TelmeTro.TelmeTro.ConnectionStatus_NotAuthenticated;
            }
            else
            {
                if (includePrefix)
                {
                    result = global::TelmeTro.TelmeTro.Wiz_SelectMultipleSites_SCLastConnectionHeader + ": ";
                }
                result += this.LastSuccessfulConnection.ToShortDateString() + " " + this.LastSuccessfulConnection.ToShortTimeString();
            }

            return result;
        }

        /// <summary>
        /// A collection looking up the old key will no longer find this connection.
        /// </summary>
        public void RegenerateKey()
        {
            _key = createConnectionKey();
        }

        /// <summary>
        /// Only the two dates and the error details are reset. Name, URL, key, login type and the
        /// credential preference are kept.
        /// </summary>
        public void ClearUserData()
        {
            initialize();
        }
        #endregion

        #region Private Methods
        private string createConnectionKey()
        {
            return Guid.NewGuid().ToString();
        }

        private void initialize()
        {
            Utils.SetDateToNull(ref _lastSuccessfulConnection);
            Utils.SetDateToNull(ref _lastConnectionAttempt);
            _connectionErrorDetails = string.Empty;
        }

        /// <summary>
        /// Resource lists are keyed by the lowercased URL everywhere in this file, so the same form
        /// is used here. When authenticated, the method marks the list as loading, reloads the
        /// Site, may take the site's name, registers the list if it is missing, and starts the
        /// member fetch. That fetch chains to the group fetch and then to buildResources. When not
        /// authenticated, it only updates the load status of an existing list.
        /// </summary>
        public void FillResources()
        {
            CustomResourcesManager crm = MMAppContext.Instance.MMApp.CustomResourcesManager;

            CustomResources resourceList = null;
            string siteURL = this._siteURL.ToLowerInvariant();
            if (crm.IsResourceListRegistered(siteURL))
            {
                resourceList = crm.GetResourceList(siteURL);
            }

            if (this.IsAuthenticated)
            {
                if (resourceList != null)
                {
                    resourceList.LoadStatus = global::TelmeTro.TelmeTro.Resources_LoadingFromSharePoint;
                }
                Site theSite = global::TelmeTro.SPUtils.GetGALVOMEXSite(global::TelmeTro.ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, _siteURL, TryWindowsCredentialsFirst);

                // UpdateNameOnNextConnection is not reset here, so the name is retaken on every
                // authenticated fill while the flag stays set.
                if (this.UpdateNameOnNextConnection || string.IsNullOrEmpty(_displayName))
                {
                    this._displayName = theSite.DisplayName;
                }

                // resourceList may still be null after this registration; buildResources looks the
                // list up again, so the load works either way.
                if (!crm.IsResourceListRegistered(siteURL))
                {
                    crm.RegisterResourceList(siteURL, this.DisplayName);
                }

                theSite.GetMembersCompleted += this._spSite_GetMembersFinished;
                theSite.GetMembersFromSiteCollection();
            }
            else
            {
                if (resourceList != null)
                {
                    resourceList.LoadStatus = global::TelmeTro.TelmeTro.Resources_LoadingFromSharePointDueToAuthentication;
                }
            }

            resourceList = null;
            crm = null;
        }

        /// <summary>
        /// Runs when the synchronizer finishes. It clears the in-progress flag first so subscribers
        /// to AuthenticationFinished can call Authenticate again, and it detaches itself from the
        /// synchronizer.
        /// </summary>
        private void _siteSync_AuthenticationFinished(object sender)
        {
            this._isAuthenticating = false;

            SPSiteSynchronizer synchronizer = sender as Commands.SPSiteSynchronizer;
            synchronizer.ExecutionFinished -= _siteSync_AuthenticationFinished;
            try
            {
                // One DateTime value is used for every stamp on success, which is what makes
                // WasLastConnectionSuccessful compare equal.
                DateTime aDate = DateTime.Now;
                LastConnectionAttempt = aDate;
                if (!synchronizer.Success)
                {
                    _lastAuthenticatedOn = DateTime.MinValue;
                    _isAuthenticated = false;
                    // Errors are shown only when there is no Site or the Site asks for error
                    // display, and then only a summary of the first collected error.
                    if (synchronizer.Site == null || synchronizer.Site.DisplayErrorMessages)
                    {
                        if (_authenticationErrors != null && _authenticationErrors.Items.Count > 0)
                        {
                            UIMessaging.ShowErrorMsg(ErrorHandling.GetErrorSummary(_authenticationErrors.Items[0]));
                        }
                    }
                }
                else
                {
                    LastSuccessfulConnection = aDate;
                    _lastAuthenticatedOn = aDate;
                    _isAuthenticated = true;
                    // The stored URL follows the URL the synchronizer reports, but a difference in
                    // case alone does not trigger a change. Assigning the field bypasses the
                    // SiteUrl setter, so this value is not lowercased or renormalized.
                    if (!this._siteURL.Equals(synchronizer.Site.Uri.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        this._siteURL = synchronizer.Site.Uri.ToString();
                    }

                    if (this._updateNameOnAuthentication)
                    {
                        // GetUniqueSiteName appends a counter when another connection in the
                        // collection already uses the site's name.
                        this._displayName = SPSiteConnections.GetUniqueSiteName(this._authenticationSiteConnections, synchronizer.Site.DisplayName);
                    }
                }
            }
            finally
            {
                // Runs on both outcomes and even if stamping throws. The synchronizer is disposed,
                // and the collection reference is released so it is not kept past this
                // authentication.
                synchronizer.Dispose();
                synchronizer = null;
                this._authenticationSiteConnections = null;
            }

            // Raised after the finally block, so subscribers see the final state. FillResources
            // runs on failure too, where it only updates the load status.
            fireAuthenticationFinished();
        }

        /// <summary>
        /// Members are done, so the group fetch starts on the same Site. Detaching first keeps a
        /// reused Site from running this chain twice.
        /// </summary>
        private void _spSite_GetMembersFinished(object sender)
        {
            Site aSite = sender as Site;
            aSite.GetMembersCompleted -= _spSite_GetMembersFinished;
            (sender as Site).GetGroupsCompleted += _spSite_GetGroupsFinished;
            (sender as Site).GetGroups();
        }

        /// <summary>
        /// Runs only after both members and groups are loaded, so buildResources sees complete data
        /// before GetMembersFinished is raised.
        /// </summary>
        private void _spSite_GetGroupsFinished(object sender)
        {
            Site aSite = sender as Site;
            aSite.GetGroupsCompleted -= _spSite_GetGroupsFinished;
            buildResources(this._siteURL.ToLowerInvariant(), aSite);
            fireGetMembersFinished();
        }

        /// <summary>
        /// FillResources only starts the asynchronous member fetch, so AuthenticationFinished fires
        /// before the resources are ready; GetMembersFinished marks that point.
        /// </summary>
        private void fireAuthenticationFinished()
        {
            FillResources();

            if (this.AuthenticationFinished != null)
            {
                AuthenticationFinished(this);
            }
        }

        private void fireGetMembersFinished()
        {
            if (GetMembersFinished != null)
            {
                GetMembersFinished(this);
            }
        }

        private void fireGetGroupsFinished()
        {
            if (this.GetGroupsFinished != null)
            {
                GetGroupsFinished(this);
            }
        }

        /// <summary>
        /// Brings the registered list in line with the site using mark and sweep. The IDs already
        /// present are collected, each ID seen again is struck off, and whatever remains is
        /// removed. Nothing happens when the list is not registered. For example, if the list holds
        /// "5", "G5" and "7" and the site has member 5 with an email and group 5, only "7" is
        /// removed.
        /// </summary>
        private static void buildResources(string spSiteURL, Site spSite)
        {
            CustomResourcesManager crm = MMAppContext.Instance.MMApp.CustomResourcesManager;

            CustomResources resourceList = null;
            if (crm.IsResourceListRegistered(spSiteURL))
            {
                resourceList = crm.GetResourceList(spSiteURL);
                resourceList.LoadStatus = global::TelmeTro.TelmeTro.Resources_LoadedFromSharePoint;

                HashSet<string> existingKeys = new HashSet<string>();
                foreach (CustomResource item in resourceList)
                {
                    existingKeys.Add(item.ResourceId);
                }

                foreach (Member spMember in spSite.Members)
                {
                    // Members without an email are skipped, so a member whose email has become
                    // empty stays in existingKeys and is removed by the sweep.
                    if (spMember.Email != null && spMember.Email.Length > 0)
                    {
                        string name = spMember.DisplayName;
                        if (name.IndexOf(',') >= 0)
                        {
                            // Append a ";" at the end of the resource name so it won't be cut off if it contains a ","
                            name += ";";
                        }
                        CustomResource cResource = null;
                        if (resourceList.HasResource(spMember.ID))
                        {
                            cResource = resourceList.GetResource(spMember.ID);
                            existingKeys.Remove(spMember.ID);
                        }
                        else
                        {
                            cResource = resourceList.AddResource(spMember.ID, name);
                        }
                        // The name is reassigned for existing entries too, so renames on the site
                        // reach the list.
                        cResource.DisplayName = name;
                        cResource.Email = spMember.Email;
                    }
                }

                foreach (Member group in spSite.Groups)
                {
                    string name = group.DisplayName;
                    if (name.IndexOf(',') >= 0)
                    {
                        // Append a ";" at the end of the resource name so it won't be cut off if it contains a ","
                        name += ";";
                    }
                    CustomResource cResource = null;
                    // Group IDs are prefixed with "G" so a group and a member sharing the same
                    // numeric ID get separate resources. The same prefixed form must be used for
                    // lookup, strike-off and add.
                    if (resourceList.HasResource("G" + group.ID))
                    {
                        cResource = resourceList.GetResource("G" + group.ID);
                        existingKeys.Remove("G" + group.ID);
                    }
                    else
                    {
                        cResource = resourceList.AddResource("G" + group.ID, name);
                    }
                    cResource.DisplayName = name;
                }

                foreach (string key in existingKeys)
                {
                    resourceList.RemoveResource(key);
                }

                // The list is marked ready only after adds, updates and removals are all done;
                // while that work runs it shows the loaded status.
                resourceList.LoadStatus = global::TelmeTro.TelmeTro.Resources_Ready;
                resourceList = null;
            }

            crm = null;
        }
        #endregion
    }

    /// <summary>
    /// XmlSerializer persists this class through the read-only Items list, adding deserialized
    /// connections into the existing List instance.
    /// </summary>
    [Serializable()]
    public class SPSiteConnections
    {
        #region Fields
        private System.Collections.Generic.List<SPSiteConnection> _siteConnections = new System.Collections.Generic.List<SPSiteConnection>();
        /// <summary>
        /// Static and unnamed, so it is shared by every instance in this process only.
        /// LoadConnections and Store each acquire it, so a read and a write of the file never
        /// overlap within the process.
        /// </summary>
        private static System.Threading.Mutex __mutex = new System.Threading.Mutex();
        #endregion

        #region Public Methods
        public SPSiteConnections()
        {
        }

        /// <summary>
        /// Returns the live list. Changes made through it skip the resource-list registration and
        /// removal done by the Add and Remove methods.
        /// </summary>
        public List<SPSiteConnection> Items
        {
            get
            {
                return _siteConnections;
            }
        }

        /// <summary>
        /// The new connection always carries a fresh GUID, so the key-based duplicate check in the
        /// other overload cannot match it. It is therefore added and authenticated, and this
        /// overload returns true.
        /// </summary>
        public bool AddSiteConnection(string displayName, string URL, bool retrieveNameOnConnection)
        {
            bool result = true;

            SPSiteConnection newSiteConnection = new SPSiteConnection(displayName, URL);
            newSiteConnection.UpdateNameOnNextConnection = retrieveNameOnConnection;
            AddSiteConnection(newSiteConnection, true);

            return result;
        }

        /// <summary>
        /// Duplicates are detected by Key only. A new connection is added, its resource list is
        /// registered under the lowercased URL with its display name, and, if it is not
        /// authenticated and autoAuthenticate is set, authentication starts without renaming.
        /// Returns false for a duplicate key or after a handled exception.
        /// </summary>
        public bool AddSiteConnection(SPSiteConnection siteConnection, bool autoAuthenticate = true)
        {
            bool result = true;
            try
            {
                // The appended slash goes through the SiteUrl setter, so the value is lowercased
                // and renormalized.
                if (!siteConnection.SiteUrl.EndsWith("/"))
                {
                    siteConnection.SiteUrl += "/";
                }
                if (!this.ContainsSiteConnection(siteConnection))
                {
                    _siteConnections.Add(siteConnection);
                    CustomResourcesManager crm = MMAppContext.Instance.MMApp.CustomResourcesManager;
                    string siteURL = siteConnection.SiteUrl.ToLowerInvariant();
                    if (!crm.IsResourceListRegistered(siteURL))
                    {
                        crm.RegisterResourceList(siteURL, siteConnection.DisplayName);
                    }

                    if (!siteConnection.IsAuthenticated & autoAuthenticate)
                    {
                        siteConnection.Authenticate(this, false);
                    } 
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, Utils.StringFormat(global::TelmeTro.TelmeTro.ErrMsg_CreatingSC, ex.Message), true);
                result = false;
            }

            return result;
        }
        

        /// <summary>
        /// Connections whose key is already present are skipped without affecting the result. The
        /// result turns false if any attempted add fails, and later items are still processed.
        /// </summary>
        public bool AddSiteConnections(List<SPSiteConnection> newSiteConnections)
        {
            bool result = true;

            foreach (SPSiteConnection newSite in newSiteConnections)
            {
                if (!this.ContainsSiteConnection(newSite))
                {
                    if (!AddSiteConnection(newSite, true))
                        result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Membership is checked by reference. The new name is also copied to the registered
        /// resource list so both show the same name.
        /// </summary>
        public bool UpdateSiteNames(SPSiteConnection site, string siteName, bool updateNameOnNextConnection)
        {
            bool result = false;
            try
            {
                result = this.Contains(site);
                if (result)
                {
                    site.DisplayName = siteName;
                    site.UpdateNameOnNextConnection = updateNameOnNextConnection;
                    CustomResourcesManager crm = MMAppContext.Instance.MMApp.CustomResourcesManager;
                    string siteURL = site.SiteUrl.ToLowerInvariant();
                    if (crm.IsResourceListRegistered(siteURL))
                        crm.GetResourceList(siteURL).DisplayName = site.DisplayName;
                    crm = null;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, global::TelmeTro.TelmeTro.ErrMsg_UpdatingSiteConnection, true);
            }
            return result;
        }

        /// <summary>
        /// Stamps every connection whose URL matches exactly under isSiteUrlsEqual. Returns false
        /// when none match or an exception is handled.
        /// </summary>
        public bool UpdateLastSuccessDate(string siteConnectionUrl, DateTime lastConnectionDate)
        {
            bool result = false;
            try
            {
                List<SPSiteConnection> siteConnections = this.GetSiteConnectionsByUrl(siteConnectionUrl);
                if (siteConnections != null && siteConnections.Count > 0)
                {
                    result = true;
                    foreach (SPSiteConnection spSrvConn in siteConnections)
                    {
                        spSrvConn.LastSuccessfulConnection = lastConnectionDate;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, global::TelmeTro.TelmeTro.ErrMsg_UpdatingSiteConnection, true);
            }
            return result;
        }

        /// <summary>
        /// Same matching as UpdateLastSuccessDate, but only the attempt date changes, so
        /// WasLastConnectionSuccessful may become false.
        /// </summary>
        public bool UpdateLastAttemptDate(string siteConnectionUrl, DateTime lastAttemptDate)
        {
            bool result = false;
            try
            {
                List<SPSiteConnection> siteConnections = this.GetSiteConnectionsByUrl(siteConnectionUrl);
                if (siteConnections != null && siteConnections.Count > 0)
                {
                    result = true;

                    foreach (SPSiteConnection spSrvConn in siteConnections)
                    {
                        spSrvConn.LastConnectionAttempt = lastAttemptDate;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.HandleException(ex, global::TelmeTro.TelmeTro.ErrMsg_UpdatingSiteConnection, true);
            }

            return result;
        }

        public bool ContainsSiteConnection(SPSiteConnection siteConnection)
        {
            return this.GetSiteConnection(siteConnection) != null;
        }

        /// <summary>
        /// Matches on the ordinal display name plus the URL comparison, ignoring Key.
        /// </summary>
        public bool ContainsMatchingSiteConnection(SPSiteConnection siteConnection)
        {
            return GetMatchingSiteConnection(siteConnection) != null;
        }

        public bool ContainsSiteConnectionKey(string key)
        {
            return this.GetSiteConnection(key) != null;
        }

        public bool ContainsSiteConnectionName(string name)
        {
            return this.GetSiteConnectionByName(name) != null;
        }

        public bool ContainsSiteConnectionUrl(string url)
        {
            return this.ContainsSiteConnectionUrl(url, true);
        }

        public bool ContainsSiteConnectionUrl(string url, bool exactMatch)
        {
            return this.GetSiteConnectionsByUrl(url, exactMatch).Count > 0;
        }

        /// <summary>
        /// True as soon as any one connection is present by key, not only when all of them are. An
        /// empty list gives false.
        /// </summary>
        public bool ContainsSiteConnections(List<SPSiteConnection> siteConnections)
        {
            bool result = false;
            foreach (SPSiteConnection connection in siteConnections)
            {
                result = ContainsSiteConnection(connection);
                if (result)
                    break;
            }
            return result;
        }

        public bool ContainsMatchingSiteConnections(List<SPSiteConnection> siteConnections)
        {
            bool result = false;
            foreach (SPSiteConnection connection in siteConnections)
            {
                result = ContainsMatchingSiteConnection(connection);
                if (result)
                    break;
            }
            return result;
        }

        /// <summary>
        /// True when any URL matches under the chosen mode. An empty list gives false.
        /// </summary>
        public bool ContainsMatchingSiteConnections(List<string> urls, bool exactMatch)
        {
            bool result = false;
            foreach (string url in urls)
            {
                result = ContainsSiteConnectionUrl(url, exactMatch);
                if (result)
                    break;
            }
            return result;
        }

        public SPSiteConnection GetMatchingSiteConnection(SPSiteConnection siteConnection)
        {
            return this.GetMatchingSiteConnection(siteConnection.DisplayName, siteConnection.SiteUrl);
        }

        /// <summary>
        /// The name comparison is ordinal and case-sensitive; the URLs are compared through
        /// isSiteUrlsEqual. The first match in list order is returned.
        /// </summary>
        public SPSiteConnection GetMatchingSiteConnection(string name, string url)
        {
            return this._siteConnections.Where(s => s.DisplayName.Equals(name) && isSiteUrlsEqual(s.SiteUrl, url)).FirstOrDefault<SPSiteConnection>();
        }

        public SPSiteConnection GetSiteConnection(SPSiteConnection siteConnection)
        {
            SPSiteConnection sc = this.GetSiteConnection(siteConnection.Key);
            if (sc != null)
            {
                return sc;
            }
            return null;
        }

        /// <summary>
        /// Looks up by the Site's URI string and returns the first exact URL match or null.
        /// </summary>
        public SPSiteConnection GetSiteConnection(Site aSite)
        {
            return GetSiteConnectionByUrl(global::TelmeTro.SPUtils.GetSiteUriString(aSite));
        }

        public SPSiteConnection GetSiteConnection(string key)
        {
            SPSiteConnection sc = null;
            foreach (SPSiteConnection thisSC in _siteConnections)
            {
                if (thisSC.Key.Equals(key))
                {
                    sc = thisSC;
                    break;
                }
            }
            return sc;
        }

        public SPSiteConnection GetSiteConnectionByName(string name)
        {
            SPSiteConnection sc = null;
            foreach (SPSiteConnection thisSC in _siteConnections)
            {
                if (thisSC.DisplayName.Equals(name))
                {
                    sc = thisSC;
                    break;
                }
            }
            return sc;
        }

        public SPSiteConnection GetSiteConnectionByUrl(string url)
        {
            List<SPSiteConnection> siteConnections = this.GetSiteConnectionsByUrl(url);
            if (siteConnections != null && siteConnections.Count > 0)
            {
                return siteConnections[0];
            }
            return null;
        }

        public List<SPSiteConnection> GetSiteConnectionsByUrl(string url)
        {
            return GetSiteConnectionsByUrl(url, true);
        }

        public List<SPSiteConnection> GetSiteConnectionsByUrl(string url, bool exactMatch)
        {
            List<SPSiteConnection> list = new List<SPSiteConnection>();
            foreach (SPSiteConnection thisSC in _siteConnections)
            {
                if (exactMatch)
                {
                    if (this.isSiteUrlsEqual(url, thisSC.SiteUrl))
                    {
                        list.Add(thisSC);
                    }
                }
                else
                {
                    string searchUrl = Utils.PrepareUrl(url).ToUpper();
                    string siteUrl = Utils.PrepareUrl(thisSC.SiteUrl).ToUpper();
                    if (searchUrl.StartsWith(siteUrl))
                    {
                        list.Add(thisSC);
                    }
                }
            }
            return list;
        }

        public void Clear()
        {
            this.Items.Clear();
        }

        /// <summary>
        /// Uses == on the class, which has no operator overload, so this is reference identity, not
        /// Equals.
        /// </summary>
        public bool Contains(SPSiteConnection site)
        {
            return _siteConnections.Where(s => s == site).FirstOrDefault<SPSiteConnection>() != null;
        }

        /// <summary>
        /// Besides removing the entry, the method unregisters the resource list for the lowercased
        /// URL and removes the stored authorization for the site URI. It returns true when the key
        /// is absent too. It returns false only when an exception is logged, and that can happen
        /// after the entry has already been removed.
        /// </summary>
        public bool Remove(string connectionKey)
        {
            bool result = true;
            try
            {
                SPSiteConnection sc = GetSiteConnection(connectionKey);
                if (sc != null)
                {
                    this._siteConnections.Remove(sc);
                    CustomResourcesManager crm = MMAppContext.Instance.MMApp.CustomResourcesManager;
                    string siteURL = sc.SiteUrl.ToLowerInvariant();
                    if (crm.IsResourceListRegistered(siteURL))
                        crm.UnregisterResourceList(siteURL);

                    DraraVan.REST.AuthorizationsManager.RemoveAuthorization(new Uri(sc.SiteUrl), true);
                    crm = null;
                    sc = null;
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Unable to Remove Site Connection " + connectionKey);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Equal when both hold the same number of connections and each key here is found in the
        /// other; order is ignored. Any exception makes the result false.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = false;
            try
            {
                if (obj != null && obj is SPSiteConnections)
                {
                    SPSiteConnections theList = obj as SPSiteConnections;
                    if (theList.Items.Count == this.Items.Count)
                    {
                        result = true;// Assume true, then search for any ID missing from theList.
                        foreach (SPSiteConnection sc in this.Items)
                        {
                            if (!theList.ContainsSiteConnectionKey(sc.Key))
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                Logging.LogException(ex, "Error comparing SiteConnection");
            }

            return result;
        }

        /// <summary>
        /// Derived from the Items sequence through the GetSequenceHashCode helper.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Items.GetSequenceHashCode();
        }

        /// <summary>
        /// Like Equals, but matches on exact URLs instead of keys. Duplicated URLs on one side can
        /// still pass, because only presence is checked.
        /// </summary>
        public bool UrlsMatch(object obj)
        {
            bool result = false;
            try
            {
                if (obj != null && obj is SPSiteConnections)
                {
                    SPSiteConnections theList = obj as SPSiteConnections;
                    if (theList.Items.Count == this.Items.Count)
                    {
                        result = true;// Assume true, then search for any url mismatch from theList.
                        foreach (SPSiteConnection sc in this.Items)
                        {
                            if (!theList.ContainsSiteConnectionUrl(sc.SiteUrl, true))
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                Logging.LogException(ex, "Error comparing SiteConnection");
            }

            return result;
        }

        /// <summary>
        /// A URL is valid when its prepared form is non-blank, parses as a Uri, and uses the http
        /// or https scheme. For example, an ftp URL returns false. A parse exception also gives
        /// false, and the message is shown unless silent is set.
        /// </summary>
        public static bool IsValidUrl(string url, bool silent)
        {
            bool result = true;
            try
            {
                string theUrl = Utils.PrepareUrl(url);
                result = !Utils.IsBlank(theUrl.Trim());
                if (result)
                {
                    Uri theUri = new Uri(theUrl);
                    result = (theUri.Scheme == Uri.UriSchemeHttp || theUri.Scheme == Uri.UriSchemeHttps);
                }
            }
            catch
            {
                result = false;
            }

            if (!result && !silent)
                UIMessaging.ShowMsg(global::TelmeTro.TelmeTro.Msg_EnterAValidUrl);
            return result;
        }

        /// <summary>
        /// Loads the file, resets the dates and error details of every connection, and writes the
        /// file back to the same path. The load and the store each take the mutex in turn.
        /// </summary>
        public static void ClearUserData(string siteConnectionsPath)
        {
            SPSiteConnections scs = LoadConnections(siteConnectionsPath);
            ClearUserData(scs);
            Store(scs, siteConnectionsPath);
        }

        public static void ClearUserData(SPSiteConnections siteConnections)
        {
            if (siteConnections != null)
            {
                foreach (SPSiteConnection sc in siteConnections.Items)
                {
                    sc.ClearUserData();
                }
            }
        }

        public static SPSiteConnections LoadConnections()
        {
            Logging.Log("LoadConnections called.  No path passed in.  Getting Site Connections path.");
            string siteConnectionsPath = MMUtils.GetSiteConnectionsFilePath();
            Logging.Log("siteConnectionsPath is " + siteConnectionsPath);
            return LoadConnections(siteConnectionsPath);
        }

        /// <summary>
        /// A missing file is not an error and yields an empty collection. If deserializing throws,
        /// the error is logged and shown, and the empty instance created just before is returned.
        /// Stored URLs get a trailing slash, which passes through the normalizing setter.
        /// </summary>
        public static SPSiteConnections LoadConnections(string siteConnectionsPath)
        {
            //The below method checks on mutex to see if the someone has already thrown a wait.  If yes, waits till the previous thread release the mutex
            __mutex.WaitOne();
            SPSiteConnections theSiteConnections = null;
            FileStream fs = null;
            XmlReader reader = null;
            try
            {
                Logging.EnteringMethod();
                Logging.Log("Checking to see if site connections path " + (theSiteConnections == null ? null : theSiteConnections.ToString()) + " exists.");
                if (File.Exists(siteConnectionsPath))
                {
                    Logging.Log("The site connections path exists.  Instantiating a new SPSiteConnections.");
                    theSiteConnections = new SPSiteConnections();
                    Logging.Log("Instantiating an xmlSerializer.");
                    XmlSerializer serializer = new XmlSerializer(theSiteConnections.GetType());
                    Logging.Log("Opening a filestream.");
                    fs = new FileStream(siteConnectionsPath, FileMode.Open);
                    Logging.Log("Creating a XML Text Reader.");
                    // With no resolver, external resources that the file references, such as DTDs
                    // or external entities, are not fetched while reading.
                    reader = new XmlTextReader(fs) { XmlResolver = null };
                    Logging.Log("Deserializing the file.");
                    theSiteConnections = serializer.Deserialize(reader) as SPSiteConnections;

                    foreach (SPSiteConnection sc in theSiteConnections.Items)
                    {
                       if (!sc.SiteUrl.EndsWith("/"))
                        {
                            sc.SiteUrl += "/";
                        }
                    }

                }
                else
                {
                    Logging.Log("The site connections path '" + siteConnectionsPath + " does not exist.  It will be created when the connections are stored.");
                    // This is not an error condition.  The store function will create the file if needed.
                }

                if (theSiteConnections == null)
                {
                    theSiteConnections = new SPSiteConnections();
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error loading the Site Connections file - " + siteConnectionsPath + ".");
                UIMessaging.ShowErrorMsg(Utils.StringFormat(global::TelmeTro.TelmeTro.ErrMsg_LoadSCFileNoEx, siteConnectionsPath));
            }
            finally
            {
                // The reader and the stream are closed before the mutex is released. Doing this in
                // finally frees the mutex even when loading throws, so later Load or Store calls
                // do not block.
                closeReader(reader);
                closeFileStream(fs);
                __mutex.ReleaseMutex();
                Logging.ExitingMethod();
            }
            return theSiteConnections;
        }

        /// <summary>
        /// Close errors are logged rather than thrown so the caller's finally block still reaches
        /// ReleaseMutex.
        /// </summary>
        private static void closeReader(XmlReader reader)
        {
            try
            {
                if (reader != null && reader.ReadState != ReadState.Closed)
                {
                    Logging.Log("Closing the reader.");
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error closing reader while loading Site Connections.");
            }
        }

        private static void closeFileStream(FileStream aFileStream)
        {
            try
            {
                if (aFileStream != null)
                {
                    Logging.Log("Closing the filestream.");
                    aFileStream.Close();
                    aFileStream.Dispose();
                }
            }
            catch (Exception ex)
            {
                Logging.LogException(ex, "Error closing filestream while loading Site Connections.");
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Both inputs must parse after PrepareUrl, or the Uri constructor throws to the caller,
        /// which includes the exact-match lookups.
        /// </summary>
        private bool isSiteUrlsEqual(string uri1, string uri2)
        {
            Uri U1 = new Uri(Utils.PrepareUrl(uri1));
            Uri U2 = new Uri(Utils.PrepareUrl(uri2));
            return isUrlsEqual(U1, U2);
        }

        private bool isUrlsEqual(Uri uri1, Uri uri2)
        {
            return Uri.Compare(uri1, uri2, UriComponents.Host | UriComponents.Path | UriComponents.Query | UriComponents.StrongPort, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Returns the base name when it is unused; otherwise it tries numbered variants. For
        /// example, with "Team" and "Team (2)" taken, it returns "Team (3)". The search stops at
        /// "Team (999)", which is returned even if that name is also taken.
        /// </summary>
        public static string GetUniqueSiteName(SPSiteConnections siteConnections, string baseName)
        {
            int num = 2;
            string uniqueName = baseName;
            while (siteConnections.ContainsSiteConnectionName(uniqueName) && (num < 1000))
            {
                uniqueName = string.Format("{0} ({1})", baseName, num);
                num += 1;
            }

            return uniqueName;
        }

        /// <summary>
        /// Same search as GetUniqueSiteName, but over keys and with no space before the number, for
        /// example "id(2)". It stops at "id(999)".
        /// </summary>
        public static string GetUniqueID(SPSiteConnections siteConnections, string baseName)
        {
            int num = 2;
            int maxLoop = 1000;
            string uniqueName = baseName;
            while (siteConnections.ContainsSiteConnectionKey(uniqueName) && (num < maxLoop))
            {
                uniqueName = baseName + "(" + num.ToString() + ")";
                num += 1;
            }

            return uniqueName;
        }

        public static bool Store(SPSiteConnections siteConnections)
        {
            string siteConnectionsPath = MMUtils.GetSiteConnectionsFilePath();
            return Store(siteConnections, siteConnectionsPath);
        }

        /// <summary>
        /// The parent directory is created when missing, and the file is overwritten. The
        /// StreamWriter opens, and so empties, the file before serializing starts. A serialization
        /// error makes the result false and is only written to debug output. Exceptions outside
        /// that block go through ErrorHandling. The mutex is released in finally on every path.
        /// </summary>
        public static bool Store(SPSiteConnections siteConnections, string siteConnectionsPath)
        {
            __mutex.WaitOne(); //Since this method too call into write to xml, added this _mutex to wait
            Logging.EnteringMethod();
            bool success = true;
            try
            {
                Logging.Log("Site connection path is " + siteConnectionsPath);
                DirectoryInfo parent = Directory.GetParent(siteConnectionsPath);
                if (!parent.Exists)
                {
                    Logging.Log("The directory " + parent.ToString() + " does not exist.  Creating it.");
                    parent.Create();
                }
                Logging.Log("Creating new stream writer for file path.");
                using (TextWriter writer = TextWriter.Synchronized(new StreamWriter(siteConnectionsPath)))
                {
                    try
                    {
                        Logging.Log("Instantiating XML serializer.");
                        XmlSerializer theSerializer = new XmlSerializer(typeof(SPSiteConnections));
                        Logging.Log("Serializing siteConnections.");
                        theSerializer.Serialize(writer, siteConnections);
                        Logging.Log("Closing the streamwriter.");
                        // Closing here flushes the XML before the using block disposes the writer,
                        // which is harmless once closed.
                        writer.Close();
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        Utils.DebugWriteLine(ex.Message);
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorHandling.HandleException(exc, Utils.StringFormat(global::TelmeTro.TelmeTro.ErrMsg_StoreSC, exc.Message), true);
            }
            finally
            {
                __mutex.ReleaseMutex();
                Logging.ExitingMethod();
            }
            

            return success;
        }
        #endregion
    }
}
