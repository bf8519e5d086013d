/*
 * Runs searches against a SharePoint site by one of two paths, chosen by the server's version.
 * GetSearchMetaData first probes the site to learn that version. For version 14 it fetches the
 * search scopes over the SOAP search service; for any other version it raises
 * GetSearchMetaDataCompleted from a new thread without fetching them. Query then sends version 14
 * queries over SOAP and sends every other query to the REST search endpoint on a background
 * thread. Both paths fill a new QueryResultItems list and signal through QueryCompleted, while
 * mSuccess and Message carry the outcome across the asynchronous steps for handlers to read.
 */
using System;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;
using System.Collections.Generic;
using System.Data;
using System.Threading;

using DraraVan.WSSSearch;
using DraraVan.Connectors;
using DraraVan.Utilities;

namespace DraraVan.Connectors
{
    public class Search : BaseConnector
    {
        /// <summary>
        /// This is the name of the table in the metadata DataSet that holds the scope rows.
        /// </summary>
        public const string cScopes = "Scopes";
        public const string cQuery = "Query";
        public const string cViewFields = "ViewFields";
        public const string cQueryOptions = "QueryOptions";
        public const string cOrderBy = "OrderBy";
        public const string cWhere = "Where";
        public const string cRowLimit = "RowLimit";
        public const string cRowLimitDefault = "10000";

        /// <summary>
        /// Event that gets fired when the search meta data has been retrieved.
        /// </summary>
        public event DraraVanSharePointCallback GetSearchMetaDataCompleted;
        /// <summary>
        /// Raised from the SOAP completion callback or from the REST worker thread once results are
        /// parsed or a failure is recorded. It is not raised when starting the SOAP call throws.
        /// </summary>
        public event DraraVanSharePointCallback QueryCompleted;

        public override Uri Uri
        {
            get
            {
                return base.Uri;
            }
            set
            {
                base.Uri = General.EnsureContainerUri(value);
            }
        }
        /// <summary>
        /// Set only when reading the metadata scopes fails. Once set, later SOAP queries go to the
        /// cWSSSPSearchASMX service instead.
        /// </summary>
        public bool UsingSPSearch
        {
            get
            {
                return mUsingSPSearch;
            }
        }

        public List<string> Scopes
        {
            get
            {
                return mScopes;
            }
        }

        public List<QueryResultItem> QueryResultItems
        {
            get
            {
                return mQueryResultItems;
            }
        }


        /// <summary>
        /// Replaced on every SOAP and REST query, so only the latest query's results are in the
        /// list.
        /// </summary>
        List<string> mScopes = new List<string>();
        List<QueryResultItem> mQueryResultItems = new List<QueryResultItem>();
        /// <summary>
        /// determineServerVersion sets these flags from the server's version header. Only _isSP2010
        /// changes behaviour, by choosing SOAP for both metadata and queries, and no shown code
        /// clears a flag once it is set.
        /// </summary>
        private bool _isSP2010 = false;
        private bool _isSP2013 = false;
        private bool _isSP2015 = false;
        private bool mUsingSPSearch;

        public Search( IActivityReporter activityReporter, LoginTypes loginType, Uri uri) : base(activityReporter, loginType, uri)
        {
        }

        /// <summary>
        /// This must run before Query, because Query picks SOAP or REST from the version found
        /// here. The return value only says whether the SOAP call could be started, since the
        /// scopes arrive later in the callback.
        /// </summary>
        public bool GetSearchMetaData()
        {
            determineServerVersion();
            mSuccess = true;
            mCancelled = false;

            if(_isSP2010)
            {
            QueryService queryService = new QueryService();
            setAuthentication(queryService);
            queryService.Url = generateURL(mUri, cWSSSearchASMX);
            queryService.Proxy = generateProxy();

                queryService.GetSearchMetadataCompleted += new GetSearchMetadataCompletedEventHandler(callback_GetSearchMetaDataCompleted);

                try
                {
                    queryService.GetSearchMetadataAsync(getSearchAsyncID());        // async - After it returns, set up a call back to handle the return values
            }
            catch (Exception e)
            {
                    Logger.LogException(e);
                    if (e.InnerException != null)
                    {
                        Logger.LogException(e.InnerException);
                    }
                mSuccess = false;
            }
            finally
            {
                if (queryService != null)
                {
                    queryService.Dispose();
                    queryService = null;
                }
            }
        }
            else
            {
                // Newer servers fetch no scopes. The event is still raised, from a new thread, so
                // callers waiting for it go on, and Scopes keeps its previous contents.
                Thread thread = new Thread(() =>
                {
                    if (this.GetSearchMetaDataCompleted != null)
                        this.GetSearchMetaDataCompleted(this);
                }
                );
                thread.Start();
            }
            return mSuccess;
        }

        void callback_GetSearchMetaDataCompleted(object sender, GetSearchMetadataCompletedEventArgs e)
        {
            // The list is rebuilt on each callback. It always starts with This Site, followed by
            // the scope names in SortedList key order.
            mScopes.Clear();
            mScopes.Add("This Site");
            try
            {
                // Get the search scopes
                DataTable scopesTable = e.Result.Tables[cScopes];
                if ( scopesTable != null)
                {
                    SortedList<string, string> scopes = new SortedList<string, string>();
                    foreach (DataRow scopesRow in scopesTable.Rows)
                    {
                        // Column 0 is the key and column 1 is the value. A duplicate or null name
                        // throws, which lands in the catch below.
                        scopes.Add(scopesRow[0] as string, scopesRow[1] as string);
                    }

                    foreach (KeyValuePair<string, string> scope in scopes)
                    {
                        mScopes.Add(scope.Key);
                    }
                }
            }
            catch (System.Exception exc)
            {
                Logger.LogException(exc);
                Message = exc.Message;
                if (exc.InnerException != null)
                {
                    Message = exc.InnerException.Message;
                    Logger.LogException(exc.InnerException);
                }
                // Any failure switches later SOAP queries to the other search service. This
                // includes an error from the call itself, which surfaces when e.Result is read.
                mUsingSPSearch = true;
                mSuccess = false;
            }

            // The event is raised whether or not parsing succeeded. Handlers tell the outcome from
            // the success state and Message.
            if (GetSearchMetaDataCompleted != null)
                GetSearchMetaDataCompleted(this);
        }



        /// <summary>
        /// Makes a synchronous request to /_vti_bin/webs.asmx at the root of mUri's host, replacing
        /// any path. It reads the version from the MicrosoftSharePointTeamServices header.
        /// </summary>
        private void determineServerVersion()
        {
            HttpWebResponse wresp = null;
            string microsoftSharePointTeamServices = "";
            try
            {

                HttpWebRequest wReqs = WebRequest.Create(new Uri(mUri, "/_vti_bin/webs.asmx")) as HttpWebRequest;
                wReqs.UserAgent = BaseConnector._sUserAgent;

                wresp = wReqs.GetResponse() as HttpWebResponse;
                microsoftSharePointTeamServices = wresp.Headers["MicrosoftSharePointTeamServices"];
                using (StreamReader sr = new StreamReader(wresp.GetResponseStream()))
                {
                    string line = sr.ReadToEnd();
                }
            }
            catch (WebException exc) 
            {
                // An error reply that still has a response, such as an authentication challenge,
                // can carry the header, so the header is read from that response. With no response
                // at all, the version stays empty.
                microsoftSharePointTeamServices = exc.Response != null ? exc.Response.Headers["MicrosoftSharePointTeamServices"] : "";
            } 
            finally
            {
                if (wresp != null)
                {
                    wresp.Close();
                }

            }

            if (microsoftSharePointTeamServices == null)
            {
                microsoftSharePointTeamServices = "";
            }

            // Only the leading major version counts, so a header starting with 15 sets _isSP2013.
            // An empty or unrecognised value sets no flag, which sends queries down the REST path.
            if(microsoftSharePointTeamServices.StartsWith("14"))
            {
                _isSP2010 = true;
            }
            else if (microsoftSharePointTeamServices.StartsWith("15"))
            {
                _isSP2013 = true;
            }
            else if (microsoftSharePointTeamServices.StartsWith("16"))
            {
                _isSP2015 = true;
            }

        }



        // -------------------------------------------------------------------
        // 
        // Summary:
        //     Sends the provided query to the server and gets the results.
        // 
        // Returns:
        //     True if the query was successful, otherwise false.
        // 
        // Parameters:
        //   query:
        //     The query to send to the server.
        // -------------------------------------------------------------------
        public bool Query(Query query)
        {
            // mSuccess is reset here so an earlier failure does not carry into this query.
            // restQuery does not reset it.
            mSuccess = true;
            if (_isSP2010)
            {
                return soapQuery(query);
            }
            else
            {
                return restQuery(query);
            }
        }

        protected bool soapQuery(Query query)
        {
            query.IsSP2010 = _isSP2010;
            mSuccess = true;
            mCancelled = false;

            mQueryResultItems = new List<QueryResultItem>();

            QueryService queryService = new QueryService();
            setAuthentication(queryService);
            queryService.PreAuthenticate = true;
            // This is set after a failed metadata read and selects the other search service.
            if (mUsingSPSearch)
            {
                queryService.Url = generateURL(mUri, cWSSSPSearchASMX);
            }
            else
            {
                queryService.Url = generateURL(mUri, cWSSSearchASMX);
            }
            queryService.Proxy = generateProxy();

            queryService.QueryCompleted += new QueryCompletedEventHandler(callback_QueryCompleted);

            try
            {
                queryService.QueryAsync(query.ToSQLSearchString(mUri), getSearchAsyncID());        // async - After it returns, set up a call back to handle the return values
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                if (e.InnerException != null)
                {
                    Logger.LogException(e.InnerException);
                }
                mSuccess = false;
            }
            finally
            {
                if (queryService != null)
                {
                    queryService.Dispose();
                    queryService = null;
                }
            }
            return mSuccess;
        }

        // -------------------------------------------------------------------
        // 
        // Summary:
        //     Callback from QueryAsync
        // -------------------------------------------------------------------
        void callback_QueryCompleted(object sender, QueryCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result rethrows any error from the SOAP call, so a failed call ends in
                // the same catch as a reply that cannot be parsed.
                string results = e.Result;

                parseQueryResult(results);
            }
            catch (System.Exception exc)
            {
                Logger.LogException(exc);
                if (exc.InnerException != null)
                {
                    // Message is only updated when there is an inner exception; otherwise it keeps
                    // its earlier text.
                    Message = exc.InnerException.Message;
                    Logger.LogException(exc.InnerException);
                }
                mSuccess = false;
            }

            if (QueryCompleted != null)
                QueryCompleted(this);
        }


        // -------------------------------------------------------------------
        // 
        // Summary:
        //     Populates the query result items with the documents retrieved
        //     from the server.
        // 
        // Parameters:
        //   xml:
        //     The search response returned by the server.
        // -------------------------------------------------------------------
        private void parseQueryResult(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlNamespaceManager _nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            // The prefix only needs to match the one in the XPath below. Matching is done by this
            // namespace URI.
            _nsMgr.AddNamespace("result", "urn:Microsoft.Search.Response.Document");

            XmlNodeList nodeList = xmlDoc.SelectNodes("//result:Document", _nsMgr);
            // Each Document element becomes one QueryResultItem built with false, where the REST
            // parser passes true. A reply with no documents leaves the list empty.
            foreach (XmlNode item in nodeList)
            {
                this.mQueryResultItems.Add(new QueryResultItem(item, false));
            }
        }







        /// <summary>
        /// Returns true at once, so the real outcome is known only when QueryCompleted fires. By
        /// then doRESTQuery has cleared mSuccess if it failed.
        /// </summary>
        protected bool restQuery(Query query)
        {
            mQueryResultItems = new List<QueryResultItem>();
            Thread thread = new Thread(() =>
            {
                // The event fires after doRESTQuery whether the query succeeded or failed.
                doRESTQuery(query);
                if(QueryCompleted != null)
                {
                    QueryCompleted(this);
                }
            });
            thread.Start();
            return true;
        }

        protected void doRESTQuery(Query query)
        {

            try
            {
                string queryText = query.ToRESTQueryText();
                // The path is appended to mUri's text as it stands, so a site URI ending in a
                // slash gives .../site/_api/search/query? followed by the query text.
                HttpWebRequest wReqs = (HttpWebRequest)System.Net.WebRequest.Create(this.mUri.ToString() + @"_api/search/query?" + queryText);
                wReqs.UserAgent = _sUserAgent;
                // Asks for XML so that parseRESTQueryResult can read the reply.
                wReqs.Accept = "text/xml";

                // Authentication cookies are looked up by host and port, such as host:443. A
                // server signed in earlier reuses its cookies, and with no entry the request goes
                // out without cookies.
                if (sAuthenticationCookieContainers.ContainsKey(mUri.Host + ":" + mUri.Port.ToString()))
                {
                    wReqs.CookieContainer = sAuthenticationCookieContainers[mUri.Host + ":" + mUri.Port.ToString()] as CookieContainer;
                }

                HttpWebResponse wResp = (HttpWebResponse)wReqs.GetResponse();


                using (StreamReader sr = new StreamReader(wResp.GetResponseStream()))
                {
                    string content = sr.ReadToEnd();
                    parseRESTQueryResult(content);
                }

                wResp.Close();
            }
            catch(Exception)
            {
                // Any failure only clears mSuccess, including a reply with no Rows element.
                // Message is not set and nothing is logged.
                mSuccess = false;
            }
        }

        protected void parseRESTQueryResult(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlNamespaceManager _nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            _nsMgr.AddNamespace("rest", "http://schemas.microsoft.com/ado/2007/08/dataservices");

            // Takes the first Rows element in the data services namespace, and each of its child
            // nodes is one result row. If there is no Rows element, the loop throws, which
            // doRESTQuery turns into a failed query.
            XmlNode rowsNode = xmlDoc.SelectSingleNode("//rest:Rows", _nsMgr);
            foreach (XmlNode item in rowsNode)
            {
                this.mQueryResultItems.Add(new QueryResultItem(item, true));
            }
        }
    }
}
