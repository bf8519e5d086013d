using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DraraVan.Utilities;
using DraraVan.WSSLists;
using DraraVan.WSSUserGroup;
using DraraVan.WSSWebs;

namespace DraraVan.Connectors
{
    /// <summary>
    /// A SharePoint site: tests the connection (reading the site's title), reads its lists, its
    /// sub-sites, the schemas of its lists, its members and its groups. Each read is asynchronous
    /// and ends with its Completed event; Success, IsAuthorized and Message give the outcome.
    /// </summary>
    public class Site : BaseConnector
    {
        public event DraraVanSharePointCallback TestConnectionCompleted;
        public event DraraVanSharePointCallback GetListsCompleted;
        public event DraraVanSharePointCallback GetSubSiteCompleted;
        public event DraraVanSharePointCallback GetSubSitesCompleted;
        public event DraraVanSharePointCallback ReadSchemaCompleted;
        public event DraraVanSharePointCallback ReadSchemasCompleted;
        public event DraraVanSharePointCallback GetMembersCompleted;
        public event DraraVanSharePointCallback GetGroupsCompleted;

        private List<List> mLists = new List<List>();
        private List<Site> mSubSites = new List<Site>();
        private List<Member> mMembers = new List<Member>();
        private List<Member> mGroups = new List<Member>();
        private Queue<List> mSchemasToRead = new Queue<List>();
        private DraraVanSharePointCallback mListSchemaHandler;

        public List<List> Lists { get { return mLists; } }
        public List<Site> SubSites { get { return mSubSites; } }
        public List<Member> Members { get { return mMembers; } }
        public List<Member> Groups { get { return mGroups; } }
        public bool DisplayErrorMessages { get; set; }

        public override Uri Uri
        {
            get { return base.Uri; }
            set { base.Uri = General.EnsureContainerUri(value); }
        }

        public Site(IActivityReporter activityReporter, Uri uri)
            : this(activityReporter, LoginTypes.Unknown, uri)
        {
        }

        public Site(IActivityReporter activityReporter, LoginTypes loginType, Uri uri)
            : base(activityReporter, loginType, General.EnsureContainerUri(uri))
        {
            DisplayErrorMessages = true;
            mDisplayName = uri == null ? "" : uri.Host;
            mListSchemaHandler = new DraraVanSharePointCallback(callback_ListReadSchemaCompleted);
        }

        #region Test connection
        /// <summary>
        /// Reads the site's own entry from the Webs service; the reply gives the site's title.
        /// Returns false when the request cannot be sent.
        /// </summary>
        public bool TestConnection(IWin32Window parentWindow)
        {
            initializeCallStates();
            Message = "Test Connection";
            Webs webs = newWebs();
            webs.GetWebCompleted += new GetWebCompletedEventHandler(callback_GetWebCompleted);
            try
            {
                webs.GetWebAsync(mUri.ToString(), getListAsyncID());
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                mSuccess = false;
                Message = ex.Message;
                return false;
            }
            finally
            {
                webs.Dispose();
            }
        }

        private void callback_GetWebCompleted(object sender, GetWebCompletedEventArgs e)
        {
            try
            {
                XmlNode web = e.Result;
                XmlAttribute title = web.Attributes[cTitle];
                if (title != null && title.Value.Length > 0)
                    mDisplayName = title.Value;
                XmlAttribute description = web.Attributes[cDescription];
                if (description != null)
                    mDescription = description.Value;
                Message = cDone;
            }
            catch (Exception ex)
            {
                handleException(ex);
            }
            if (TestConnectionCompleted != null)
                TestConnectionCompleted(this);
        }
        #endregion

        #region Lists
        public bool GetLists()
        {
            initializeCallStates();
            Message = "Get Lists";
            Lists lists = newLists();
            lists.GetListCollectionCompleted += new GetListCollectionCompletedEventHandler(callback_GetListCollectionCompleted);
            try
            {
                lists.GetListCollectionAsync(getListAsyncID());
                return true;
            }
            catch (Exception ex)
            {
                handleException(ex);
                return false;
            }
            finally
            {
                lists.Dispose();
            }
        }

        private void callback_GetListCollectionCompleted(object sender, GetListCollectionCompletedEventArgs e)
        {
            try
            {
                List<List> lists = new List<List>();
                foreach (XmlNode n in e.Result.ChildNodes)
                {
                    if (n.NodeType != XmlNodeType.Element)
                        continue;
                    List list = new List(mActivityReporter, mLoginType, mUri, n);
                    list.Container = this;
                    lists.Add(list);
                }
                mLists = lists;
                _lastGetDateTime = DateTime.Now;
                Message = cDone;
            }
            catch (Exception ex)
            {
                handleException(ex);
            }
            if (GetListsCompleted != null)
                GetListsCompleted(this);
        }

        /// <summary>
        /// Reads the schema of each list of the given type (all lists for Unknown), one after the
        /// other, raising ReadSchemaCompleted with each list and ReadSchemasCompleted at the end.
        /// The lists are read first when the site has none yet.
        /// </summary>
        public bool ReadSchemas(List.ListTypes filter)
        {
            initializeCallStates();
            if (mLists.Count == 0)
            {
                DraraVanSharePointCallback then = null;
                then = delegate (object s)
                {
                    GetListsCompleted -= then;
                    if (mSuccess)
                        startReadSchemas(filter);
                    else if (ReadSchemasCompleted != null)
                        ReadSchemasCompleted(this);
                };
                GetListsCompleted += then;
                return GetLists();
            }
            startReadSchemas(filter);
            return true;
        }

        private void startReadSchemas(List.ListTypes filter)
        {
            mSchemasToRead.Clear();
            foreach (List list in mLists)
                if (filter == List.ListTypes.Unknown || list.ListType == filter)
                    mSchemasToRead.Enqueue(list);
            readNextSchema();
        }

        private void readNextSchema()
        {
            if (mSchemasToRead.Count == 0)
            {
                if (ReadSchemasCompleted != null)
                    ReadSchemasCompleted(this);
                return;
            }
            List list = mSchemasToRead.Peek();
            list.ReadSchemaCompleted += mListSchemaHandler;
            if (!list.ReadSchema())
            {
                list.ReadSchemaCompleted -= mListSchemaHandler;
                mSchemasToRead.Dequeue();
                mSuccess = false;
                readNextSchema();
            }
        }

        private void callback_ListReadSchemaCompleted(object sender)
        {
            List list = sender as List;
            list.ReadSchemaCompleted -= mListSchemaHandler;
            if (mSchemasToRead.Count > 0 && mSchemasToRead.Peek() == list)
                mSchemasToRead.Dequeue();
            if (ReadSchemaCompleted != null)
                ReadSchemaCompleted(list);
            readNextSchema();
        }
        #endregion

        #region Sub-sites
        /// <summary>
        /// Reads the sub-sites, and with recursive their sub-sites down to recursiveLimit levels,
        /// on a worker thread. Each site whose sub-sites have been read is handed to
        /// GetSubSiteCompleted; GetSubSitesCompleted ends the read.
        /// </summary>
        public bool GetSubSites(bool recursive, int recursiveLimit)
        {
            initializeCallStates();
            Thread thread = new Thread(() =>
            {
                readSubSites(this, recursive ? recursiveLimit : 1);
                if (GetSubSitesCompleted != null)
                    GetSubSitesCompleted(this);
            });
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        private void readSubSites(Site site, int levels)
        {
            if (levels <= 0)
                return;
            Webs webs = site.newWebs();
            try
            {
                List<Site> subSites = new List<Site>();
                foreach (XmlNode n in webs.GetWebCollection().ChildNodes)
                {
                    XmlAttribute url = n.Attributes == null ? null : n.Attributes[cUrl];
                    if (url == null)
                        continue;
                    Site sub = new Site(mActivityReporter, mLoginType, new Uri(url.Value));
                    XmlAttribute title = n.Attributes[cTitle];
                    if (title != null)
                        sub.mDisplayName = title.Value;
                    sub.mContainer = site;
                    subSites.Add(sub);
                }
                site.mSubSites = subSites;
            }
            catch (Exception ex)
            {
                handleException(ex);
                return;
            }
            finally
            {
                webs.Dispose();
            }
            if (GetSubSiteCompleted != null)
                GetSubSiteCompleted(site);
            foreach (Site sub in site.mSubSites)
                readSubSites(sub, levels - 1);
        }
        #endregion

        #region Members and groups
        public bool GetMembersFromSiteCollection()
        {
            initializeCallStates();
            UserGroup userGroup = newUserGroup();
            userGroup.GetUserCollectionFromSiteCompleted += new GetUserCollectionFromSiteCompletedEventHandler(callback_GetUserCollectionCompleted);
            try
            {
                userGroup.GetUserCollectionFromSiteAsync(getListAsyncID());
                return true;
            }
            catch (Exception ex)
            {
                handleException(ex);
                return false;
            }
            finally
            {
                userGroup.Dispose();
            }
        }

        private void callback_GetUserCollectionCompleted(object sender, GetUserCollectionFromSiteCompletedEventArgs e)
        {
            try
            {
                mMembers = readMembers(e.Result);
            }
            catch (Exception ex)
            {
                handleException(ex);
            }
            if (GetMembersCompleted != null)
                GetMembersCompleted(this);
        }

        public bool GetGroups()
        {
            initializeCallStates();
            UserGroup userGroup = newUserGroup();
            userGroup.GetGroupCollectionFromSiteCompleted += new GetGroupCollectionFromSiteCompletedEventHandler(callback_GetGroupCollectionCompleted);
            try
            {
                userGroup.GetGroupCollectionFromSiteAsync(getListAsyncID());
                return true;
            }
            catch (Exception ex)
            {
                handleException(ex);
                return false;
            }
            finally
            {
                userGroup.Dispose();
            }
        }

        private void callback_GetGroupCollectionCompleted(object sender, GetGroupCollectionFromSiteCompletedEventArgs e)
        {
            try
            {
                mGroups = readMembers(e.Result);
            }
            catch (Exception ex)
            {
                handleException(ex);
            }
            if (GetGroupsCompleted != null)
                GetGroupsCompleted(this);
        }

        /// <summary>The User or Group elements under the reply; filtered system accounts are left out.</summary>
        private List<Member> readMembers(XmlNode reply)
        {
            List<Member> members = new List<Member>();
            foreach (XmlNode n in reply.SelectNodes("//*[local-name()='User' or local-name()='Group']"))
            {
                Member member = new Member(mActivityReporter, this, n);
                if (member.Success)
                    members.Add(member);
            }
            return members;
        }
        #endregion

        #region Helpers
        private Webs newWebs()
        {
            Webs webs = new Webs();
            setAuthentication(webs);
            webs.Url = generateURL(mUri, cWSSWebsASMX);
            webs.Proxy = generateProxy();
            return webs;
        }

        private Lists newLists()
        {
            Lists lists = new Lists();
            setAuthentication(lists);
            lists.Url = generateURL(mUri, cWSSListsASMX);
            lists.Proxy = generateProxy();
            return lists;
        }

        private UserGroup newUserGroup()
        {
            UserGroup userGroup = new UserGroup();
            setAuthentication(userGroup);
            userGroup.Url = generateURL(mUri, cWSSUserGroupASMX);
            userGroup.Proxy = generateProxy();
            return userGroup;
        }

        /// <summary>A failed call: the message, and whether the server refused the user.</summary>
        private void handleException(Exception ex)
        {
            Logger.LogException(ex);
            mSuccess = false;
            Exception inner = ex.InnerException ?? ex;
            Message = inner.Message;
            if (inner is WebException && IsNotAuthorizedException(inner as WebException))
                mIsAuthorized = false;
        }
        #endregion
    }
}
