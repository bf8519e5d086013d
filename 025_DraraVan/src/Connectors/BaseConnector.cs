using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using DraraVan.Connectors.UserStates;
using DraraVan.REST;
using DraraVan.Utilities;

namespace DraraVan.Connectors
{
    /// <summary>
    /// What every SharePoint object of the library shares: its address, identity and container,
    /// the outcome of its last call (Success, Cancelled, IsAuthorized, Message) and the plumbing
    /// of the web-service calls (service address, credentials, async ids, CAML nodes, rows).
    /// </summary>
    public class BaseConnector
    {
        public delegate void DraraVanSharePointCallback(object sender);
        public delegate void DraraVanSharePointCallback2(object sender, Item item);

        /// <summary>How the user signs in to the site.</summary>
        public enum LoginTypes { Unknown, Windows, Forms, Office365 }

        /// <summary>The kind of account a sign-in name belongs to, from the user-realm reply.</summary>
        public enum ClaimTypes { Unknown, Managed, Federated }

        #region Constants
        public const string cID = "ID";
        public const string cTitle = "Title";
        public const string cDescription = "Description";
        public const string cName = "Name";
        public const string cUrl = "Url";
        public const string cFieldRef = "FieldRef";
        public const string cCreatedOn = "Created";
        public const string cModifiedOn = "Modified";
        public const string cCreatedBy = "Author";
        public const string cModifiedBy = "Editor";
        public const string cFileRef = "FileRef";
        public const string cFSObjType = "FSObjType";
        public const string cDone = "Done";

        protected const string cWSSListsASMX = "_vti_bin/lists.asmx";
        protected const string cWSSViewsASMX = "_vti_bin/views.asmx";
        protected const string cWSSUserGroupASMX = "_vti_bin/usergroup.asmx";
        protected const string cWSSWebsASMX = "_vti_bin/webs.asmx";
        protected const string cWSSSearchASMX = "_vti_bin/search.asmx";
        protected const string cWSSSPSearchASMX = "_vti_bin/spsearch.asmx";
        protected const string cWSSImagingASMX = "_vti_bin/imaging.asmx";
        #endregion

        /// <summary>The user agent sent with every request.</summary>
        public static string _sUserAgent = "Mozilla/4.0 (compatible; MSIE 4.01; Windows NT; DraraVan)";

        /// <summary>Sign-in cookies, kept per "host:port".</summary>
        public static Dictionary<string, CookieContainer> sAuthenticationCookieContainers = new Dictionary<string, CookieContainer>();

        #region Member variables
        protected string mID = "";
        protected string mDisplayName = "";
        protected string mDescription = "";
        protected Uri mUri;
        protected BaseConnector mContainer;
        protected IActivityReporter mActivityReporter;
        protected LoginTypes mLoginType = LoginTypes.Unknown;
        protected bool mSuccess = true;
        protected bool mCancelled;
        protected bool mIsAuthorized = true;
        protected string mMessage = "";
        protected DateTime mCreatedOn = DateTime.MinValue;
        protected DateTime mModifiedOn = DateTime.MinValue;
        protected string mCreatedBy = "";
        protected string mModifiedBy = "";
        protected DateTime _lastGetDateTime = DateTime.MinValue;
        protected DateTime _lastReadDateTime = DateTime.MinValue;
        #endregion

        #region Constructors
        public BaseConnector(IActivityReporter activityReporter, Uri uri)
        {
            mActivityReporter = activityReporter;
            mUri = uri;
        }

        public BaseConnector(IActivityReporter activityReporter, LoginTypes loginType, Uri uri)
            : this(activityReporter, uri)
        {
            mLoginType = loginType;
        }

        public BaseConnector(IActivityReporter activityReporter, LoginTypes loginType, Uri uri, string id)
            : this(activityReporter, loginType, uri)
        {
            mID = id;
        }

        public BaseConnector(IActivityReporter activityReporter, Site site, string id)
            : this(activityReporter, (BaseConnector)site, id)
        {
        }

        public BaseConnector(IActivityReporter activityReporter, BaseConnector container)
        {
            mActivityReporter = activityReporter;
            mContainer = container;
            if (container != null)
            {
                mUri = container.Uri;
                mLoginType = container.LoginType;
            }
        }

        /// <summary>The node is read by the derived class.</summary>
        public BaseConnector(IActivityReporter activityReporter, BaseConnector container, XmlNode node)
            : this(activityReporter, container)
        {
        }

        public BaseConnector(IActivityReporter activityReporter, BaseConnector container, string id)
            : this(activityReporter, container)
        {
            mID = id;
        }
        #endregion

        #region Properties
        public string ID { get { return mID; } }
        public string DisplayName { get { return mDisplayName; } set { mDisplayName = value; } }
        public string Description { get { return mDescription; } }
        public virtual Uri Uri { get { return mUri; } set { mUri = value; } }
        public virtual Uri DisplayUri { get { return mUri; } }
        public virtual Uri EditUri { get { return DisplayUri; } }
        public virtual Uri CreateUri { get { return null; } }
        public BaseConnector Container { get { return mContainer; } set { mContainer = value; } }
        public IActivityReporter ActivityReporter { get { return mActivityReporter; } set { mActivityReporter = value; } }
        public LoginTypes LoginType { get { return mLoginType; } set { mLoginType = value; } }
        public bool Success { get { return mSuccess; } }
        public bool Cancelled { get { return mCancelled; } }
        public bool IsAuthorized { get { return mIsAuthorized; } }
        public DateTime CreatedOn { get { return mCreatedOn; } }
        public DateTime ModifiedOn { get { return mModifiedOn; } }
        public string CreatedBy { get { return mCreatedBy; } }
        public string ModifiedBy { get { return mModifiedBy; } }
        public DateTime LastGetDateTime { get { return _lastGetDateTime; } }
        public DateTime LastReadDateTime { get { return _lastReadDateTime; } }

        /// <summary>
        /// The last message; a message set here also goes to the activity reporter.
        /// </summary>
        public string Message
        {
            get { return mMessage; }
            set
            {
                mMessage = value;
                if (mActivityReporter != null)
                    mActivityReporter.Message = value;
            }
        }

        /// <summary>The ID of the list this object belongs to: the nearest List among its containers.</summary>
        protected string DynamicContainerID
        {
            get
            {
                for (BaseConnector c = mContainer; c != null; c = c.mContainer)
                    if (c is List)
                        return c.mID;
                return mContainer == null ? "" : mContainer.mID;
            }
        }
        #endregion

        #region Web service plumbing
        protected void initializeCallStates()
        {
            mSuccess = true;
            mCancelled = false;
            mIsAuthorized = true;
            mMessage = "";
        }

        /// <summary>
        /// Sign-in for a service call: the site's sign-in cookies when there are any, else the
        /// credentials stored for the site, else the user's own Windows credentials.
        /// </summary>
        protected void setAuthentication(SoapHttpClientProtocol service)
        {
            service.UserAgent = _sUserAgent;
            if (mUri == null)
                return;
            string key = mUri.Host + ":" + mUri.Port.ToString();
            DraraVan.Connectors.UserStates.Authorization authorization = AuthorizationsManager.GetAuthorization(mUri);
            if (sAuthenticationCookieContainers.ContainsKey(key))
                service.CookieContainer = sAuthenticationCookieContainers[key];
            else if (authorization != null && !authorization.UseCachedCredentials && !string.IsNullOrEmpty(authorization.Username))
                service.Credentials = new NetworkCredential(authorization.Username, authorization.Password, authorization.Domain);
            else
                service.UseDefaultCredentials = true;
        }

        protected string generateURL(Uri uri, string service)
        {
            return new Uri(General.EnsureContainerUri(uri), service).ToString();
        }

        protected IWebProxy generateProxy()
        {
            return WebRequest.DefaultWebProxy;
        }

        protected string getListAsyncID()
        {
            return "List:" + mID + ":" + Guid.NewGuid().ToString("N");
        }

        /// <summary>The root path goes last, after a ":", where the create callback reads it back.</summary>
        protected string getListAsyncID(string rootPath)
        {
            return getListAsyncID() + ":" + rootPath;
        }

        protected string getItemAsyncID()
        {
            return "Item:" + mID + ":" + Guid.NewGuid().ToString("N");
        }

        protected string getSearchAsyncID()
        {
            return "Search:" + Guid.NewGuid().ToString("N");
        }

        /// <summary>An element named name holding the given inner XML (CAML).</summary>
        protected XmlNode generateNode(string name, string innerXml)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement(name);
            if (!string.IsNullOrEmpty(innerXml))
                node.InnerXml = innerXml;
            return node;
        }

        /// <summary>The z:row elements anywhere under a service reply, in document order.</summary>
        public static List<XmlNode> getRows(XmlNode n)
        {
            List<XmlNode> rows = new List<XmlNode>();
            if (n == null)
                return rows;
            foreach (XmlNode child in n.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;
                if (child.LocalName == "row")
                    rows.Add(child);
                else
                    rows.AddRange(getRows(child));
            }
            return rows;
        }

        /// <summary>Closes one method of an update batch.</summary>
        protected void endMethod(StringBuilder sb)
        {
            sb.Append("</Method>");
        }

        /// <summary>The batch text as the Batch element the Lists service takes.</summary>
        protected XmlNode buildPackage(StringBuilder sb)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sb.ToString());
            return doc.DocumentElement;
        }

        public static bool IsNotAuthorizedException(WebException ex)
        {
            HttpWebResponse response = ex == null ? null : ex.Response as HttpWebResponse;
            return response != null && (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden);
        }

        /// <summary>Text as it stands inside a batch field: XML special characters escaped.</summary>
        public static string ToSPText(string text)
        {
            return text == null ? "" : SecurityElement.Escape(text);
        }

        /// <summary>
        /// A folder name the server accepts: characters it refuses in names become "_", and
        /// leading or trailing dots and spaces are dropped.
        /// </summary>
        public static string ToSPContainerText(string text)
        {
            if (text == null)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
                sb.Append("~\"#%&*:<>?/\\{|}".IndexOf(c) >= 0 ? '_' : c);
            return sb.ToString().Trim(' ', '.');
        }
        #endregion

        #region Xml
        protected virtual void build(XmlNode node)
        {
            XmlAttributeCollection a = node.Attributes;
            if (a == null)
                return;
            if (a[cID] != null) mID = a[cID].Value;
            if (a[cName] != null) mDisplayName = a[cName].Value;
            if (a[cDescription] != null) mDescription = a[cDescription].Value;
        }

        protected virtual void toXml(XmlTextWriter w)
        {
            w.WriteAttributeString(cID, mID ?? "");
            w.WriteAttributeString(cName, mDisplayName ?? "");
            w.WriteAttributeString(cDescription, mDescription ?? "");
        }

        public string ToXml()
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(sw);
            w.WriteStartElement(GetType().Name);
            toXml(w);
            w.WriteEndElement();
            w.Flush();
            return sw.ToString();
        }
        #endregion

        public override string ToString()
        {
            return mDisplayName;
        }
    }
}
