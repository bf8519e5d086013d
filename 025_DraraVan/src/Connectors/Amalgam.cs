using System;
using System.Collections.Generic;
using DraraVan.Columns;
using System.Windows.Forms;

namespace DraraVan.Connectors
{
    /// <summary>
    /// Combines connections (sites) and their respective lists and items into a
    /// combined "super" connection site with all their respective lists
    /// and items exposed under.
    /// </summary>
    public partial class Amalgam
    {
        #region Delegates and Events
        public event BaseConnector.DraraVanSharePointCallback 
            ConnectionPassed;
        public event BaseConnector.DraraVanSharePointCallback
            ConnectionFailed;
        public event BaseConnector.DraraVanSharePointCallback
            TestConnectionsCompleted;
        public event BaseConnector.DraraVanSharePointCallback
            GetSubSiteCompleted;
        public event BaseConnector.DraraVanSharePointCallback
            GetSubSitesCompleted;
        public event BaseConnector.DraraVanSharePointCallback
            GetListsCompleted;
        public event BaseConnector.DraraVanSharePointCallback
            GetItemsCompleted;
        public event BaseConnector.DraraVanSharePointCallback 
            ReadSchemaCompleted;
        public event BaseConnector.DraraVanSharePointCallback 
            ReadSchemasCompleted;
        #endregion -- Delegates and Events ----------------------------

        #region SharePoint System Fields
        static Amalgam()
        {
            // Columns with these internal names are removed from every merged or collated schema.
            // Lookups by name are case-sensitive, so only exact spellings are removed.
            sSystemNames = new List<string>();
            sSystemNames.Add("_Level");
            sSystemNames.Add("_ModerationStatus");
            sSystemNames.Add("_UIVersionString");
            sSystemNames.Add("FileLeafRef");
            sSystemNames.Add("FileRef");
            sSystemNames.Add("FSObjType");
            sSystemNames.Add("LinkTitle");
            sSystemNames.Add("MetaInfo");
            sSystemNames.Add("owshiddenversion");
            sSystemNames.Add("UniqueId");
            sSystemNames.Add("WorkspaceLink");
            sSystemNames.Add("LinkIssuesIDNoMenu");
            sSystemNames.Add("ProgId");
            sSystemNames.Add("LinkFilename");
            sSystemNames.Add("DocIcon");
            sSystemNames.Add("_SourceUrl");
            sSystemNames.Add("ScopeId");
            sSystemNames.Add("ServerUrl");
            sSystemNames.Add("SortBehavior");
            sSystemNames.Add("PermMask");
            sSystemNames.Add("LinkTitleNoMenu");
            sSystemNames.Add("LinkFilename");
            sSystemNames.Add("LinkFilename2");
            sSystemNames.Add("LinkFilenameNoMenu");
            sSystemNames.Add("LinkTitle2");
            sSystemNames.Add("FolderChildCount");
            sSystemNames.Add("ContentTypeId");
            sSystemNames.Add("_EditMenuTableEnd");
            sSystemNames.Add("_EditMenuTableStart");
            sSystemNames.Add("_EditMenuTableStart2");
            sSystemNames.Add("_HasCopyDestinations");
            sSystemNames.Add("_IsCurrentVersion");
            sSystemNames.Add("_SharedFileIndex");
            sSystemNames.Add("EncodedAbsUrl");
            sSystemNames.Add("FileDirRef");
            sSystemNames.Add("GUID");
            sSystemNames.Add("HTML_x0020_File_x0020_Type");
            sSystemNames.Add("ItemChildCount");
            sSystemNames.Add("_CopySource");
            sSystemNames.Add("DocConcurrencyNumber");
            sSystemNames.Add("FilenameMenuNoLink");
            sSystemNames.Add("FilenameNoLink");
            sSystemNames.Add("UIVersion");
            sSystemNames.Add("_UIVersion");
            sSystemNames.Add("IndentLevel");
            sSystemNames.Add("InstanceID");
            sSystemNames.Add("RepairDocument");
            sSystemNames.Add("Indentation");
            sSystemNames.Add("SyncClientId");
            sSystemNames.Add("BodyWasExpanded");
            sSystemNames.Add("WorkflowInstanceId");
            sSystemNames.Add("WorkflowVersion");
            sSystemNames.Add("MasterSeriesItemID");
            sSystemNames.Add("UID");
            sSystemNames.Add("XMLLTZone");
            sSystemNames.Add("URLNoMenu");
            sSystemNames.Add("URLwMenu");
            sSystemNames.Add("URLwMenu2");
            sSystemNames.Add("MasterPageIcon");
            sSystemNames.Add("VirusStatus");
            sSystemNames.Add("TemplateUrl");
            sSystemNames.Add("xd_ProgID");
            sSystemNames.Add("xd_Signature");
            sSystemNames.Add("LinkDiscussionNoMenu");
            sSystemNames.Add("MoreLink");
            sSystemNames.Add("ParentFolderId");
            sSystemNames.Add("PersonViewMinimal");
            sSystemNames.Add("QuotedTextWasExpanded");
            sSystemNames.Add("ShortestThreadIndex");
            sSystemNames.Add("ShortestThreadIndexId");
            sSystemNames.Add("ShortestThreadIndexIdLookup");
            sSystemNames.Add("StatusBar");
            sSystemNames.Add("Threading");
            sSystemNames.Add("ThreadingControls");
            sSystemNames.Add("ToggleQuotedText");
            sSystemNames.Add("Last_x0020_Modified");
        }
        #endregion -- SharePoint System Fields -------------------------

        #region Properties
        public List<List> ManualLists
        {
            get { return _manualLists; }
            set { _manualLists = value; }
        }
        /// <summary>
        /// This is filled only while Collate is false. With Collate set, columns go to
        /// CollatedSchemas.
        /// </summary>
        public Dictionary<string, BaseColumn> MergedSchema
        {
            get { return _mergedSchema; }
        }
        public bool Collate
        {
            get { return _collate; }
            set { _collate = value; }
        }
        /// <summary>
        /// Each list type has its own column dictionary. It is created the first time a list of
        /// that type is merged.
        /// </summary>
        public Dictionary<List.ListTypes, Dictionary<string, BaseColumn>> CollatedSchemas
        {
            get { return _collatedSchemas; }
        }
        public List<SiteContext> PassedConnections
        {
            get { return _passedConnections; }
        }
        public List<SiteContext> FailedConnections
        {
            get { return _failedConnections; }
        }
        public List<Site> Sites
        {
            get { return _sites; }
        }
        public Query Query
        {
            get { return _query; }
            set { _query = value; }
        }
        /// <summary>
        /// Selects the single list type used when reading schemas and when choosing which lists
        /// have their items read.
        /// </summary>
        public List.ListTypes Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }
        public bool GetListItems
        {
            get { return _getListItems; }
            set { _getListItems = value; }
        }
        #endregion ------------------------------------------------------

        #region Private Variables
        // a dictionary is used for hashing Web sites by their host name
        // so that Web sites that reside on the same host can share a single
        // connection instance
        private Dictionary<string, SiteContext> _uniqueConnections = 
            new Dictionary<string, SiteContext>();

        private List<SiteContext> _connectionsToTest =
            new List<SiteContext>();
        private List<SiteContext> _passedConnections = 
            new List<SiteContext>();
        private List<SiteContext> _failedConnections = 
            new List<SiteContext>();

        private List<List> _manualLists =
            new List<List>();

        private Dictionary<string, BaseColumn> _mergedSchema = 
            new Dictionary<string, BaseColumn>();
        private Dictionary<List.ListTypes, Dictionary<string, BaseColumn>>
            _collatedSchemas = 
            new Dictionary<List.ListTypes, Dictionary<string, BaseColumn>>();

        // the amalgamating connection object's delegates
        // for determining when connection tests are completed
        private BaseConnector.DraraVanSharePointCallback 
            _testSiteConnectionCompletedHandler;

        // the amalgamating connection object's delegates
        // for determining when list collection is completed
        private BaseConnector.DraraVanSharePointCallback
            _getListsCompletedHandler;

        // the amalgamating connection object's delegates
        // for determining when item collection is completed
        private BaseConnector.DraraVanSharePointCallback
            _getItemsCompletedHandler;

        // the amalgamating connection object's delegates
        // for determining when sub-site collection is completed
        private BaseConnector.DraraVanSharePointCallback
            _getSubSiteCompletedHandler;
        private BaseConnector.DraraVanSharePointCallback
            _getSubSitesCompletedHandler;

        // the amalgamating connection object's delegates
        // for determining when schema is completed
        private BaseConnector.DraraVanSharePointCallback
            _readSchemaCompletedHandler;
        private BaseConnector.DraraVanSharePointCallback
            _readSchemasCompletedHandler;
        private BaseConnector.DraraVanSharePointCallback
            _listReadSchemaCompletedHandler;

        // window sites that occur while this library run is chatting with a
        // remote server should have their parent window set as a safety measure
        // against blocking code
        private System.Windows.Forms.IWin32Window _parentWindow;

        // used to sequence the collecting and testing of connections
        private SiteContext _activeTest;

        // used to sequence the collecting of sites from SharePoint services
        private bool _collate;
        private List<Site> _sitesToGet = new List<Site>();
        private Site _activeSiteGet;
        private List<List> _listsToGet = new List<List>();
        private List _activeListGet;

        // used to sequence the collecting of schema from SharePoint lists
        private List<Site> _sitesToDefine = new List<Site>();
        private Site _activeDefine;
        private List<List> _activeManualListsToDefine = new List<List>();

        // filter for schema collection that limits it to specific
        // SharePoint list types
        private List.ListTypes _filter;

        // the instance state of this library for its current connective run
        private Query _query;
        private bool _getListItems;

        // system names are removed from collated schemas
        // for more accurate representation
        private static List<string> sSystemNames;
        #endregion ---------------------------------------------------

        private List<Site> _sites = new List<Site>();

        #region Constructors
        public Amalgam()
        {
            _testSiteConnectionCompletedHandler = 
                new BaseConnector.DraraVanSharePointCallback(
                    this.callback_TestSiteConnectionCompleted
                );
            _getListsCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_GetListsCompleted
                );
            _getItemsCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_GetItemsCompleted
                );
            _getSubSiteCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_GetSubSiteCompleted
                );
            _getSubSitesCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_GetSubSitesCompleted
                );
            _readSchemaCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_ReadSchemaCompleted
                );
            _readSchemasCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_ReadSchemasCompleted
                );
            _listReadSchemaCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_ListReadSchemaCompleted
                );
        }

        public Amalgam(bool collate)
        {
            // Collate must be set before any schema is merged, because merging sends columns to
            // the collated or merged dictionaries at that moment.
            _collate = collate;
            _testSiteConnectionCompletedHandler =
                new BaseConnector.DraraVanSharePointCallback(
                    this.callback_TestSiteConnectionCompleted
                );
            _getListsCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_GetListsCompleted
                );
            _getItemsCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_GetItemsCompleted
                );
            _getSubSiteCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_GetSubSiteCompleted
                );
            _getSubSitesCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_GetSubSitesCompleted
                );
            _readSchemaCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_ReadSchemaCompleted
                );
            _readSchemasCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_ReadSchemasCompleted
                );
            _listReadSchemaCompletedHandler = new BaseConnector.DraraVanSharePointCallback(
                    this.callback_ListReadSchemaCompleted
                );
        }

        /// <summary>
        /// This constructor does not create the callback delegates, so only the schema merging and
        /// lookup members can be used on an instance made this way.
        /// </summary>
        public Amalgam(Dictionary<string, BaseColumn> mergedSchema)
        {
            _mergedSchema = mergedSchema;
        }
        #endregion ---------------------------------------------------

        #region Public Methods
        /// <summary>
        /// Add a site to be formed into a consolidated schema.
        /// </summary>
        /// <param name="site"></param>
        public void Add(Site site)
        {
            Add(site, false);            
        }

        public void Add(List list)
        {
            // A manual list is identified by its ID. A second list with the same ID is ignored,
            // and its schema is not merged again.
            foreach (List l in _manualLists)
            {
                if (list.ID == l.ID)
                {
                    return; //no duplicates
                }
            }
            _manualLists.Add(list);
            // A manual list's schema is merged as soon as it is added. A later ReadManualSchemas
            // merges it again, which only adds choice options that are not already present.
            mergeSchema(list); //merge in a manual list's schema
        }

        /// <summary>
        /// Add a site to be formed into a consolidated schema.
        /// </summary>
        /// <param name="site"></param>
        /// <param name="includeSubsites">
        /// Include subsites of the added site in the schema.
        /// </param>
        public void Add(Site site, bool includeSubsites)
        {
            if (site == null)
                return;
            if (site.Uri == null)
                return;

            // check for duplicates
            foreach (Site s in _sites)
            {
                // Uri equality ignores the fragment and compares the rest of the address, so two
                // addresses that differ only after '#' count as duplicates.
                if (s.Uri == site.Uri)
                {
                    return;
                }
            }

            // Only the first site added for a host creates a connection, and its includeSubsites
            // flag is the one kept. Later sites on the same host reuse that context, and their own
            // includeSubsites value is ignored.
            if (!_uniqueConnections.ContainsKey(site.Uri.Host))
                _uniqueConnections.Add(site.Uri.Host, 
                    new SiteContext(site, includeSubsites));

            _sites.Add(site);
        }

        /// <summary>
        /// Remove a site or its children from the connections amalgamation.
        /// </summary>
        /// <param name="site"></param>
        public void Remove(Site site)
        {
            if (site == null)
                return;
            Remove(site.Uri);            
        }

        /// <summary>
        ///  Overload that expects to find the specified site at the top levels
        ///  of its hierarchy.
        /// </summary>
        /// <param name="uri"></param>
        public void Remove(Uri uri)
        {
            Site match = null;
            foreach (Site s in _sites)
            {
                if (s.Uri == uri)
                {
                    match = s;
                    break;
                }
            }
            if (match != null)
            {
                // Only the site entry is removed. Its host connection stays in the unique
                // connections and is still tested, and columns it already merged stay in the
                // schema.
                _sites.Remove(match);
            }
        }

        /// <summary>
        /// Record the schema of a site's lists and of its children
        /// to the merged schema.
        /// </summary>
        /// <param name="site"></param>
        private void mergeSchema(Site site)
        {
            // merge the schema of a site's lists
            foreach (List l in site.Lists)
            {
                mergeSchema(l);
            }

            // merge the schema of the site's subsites as well
            foreach (Site s in site.SubSites)
            {
                mergeSchema(s);
            }
        }
        private void mergeSchema(List list)
        {
            Dictionary<string, BaseColumn> mSchema;

            // if the collate flag is set, put the lists into a dictionary
            // keyed off their list type; otherwise, merge the lists
            // schema into one big bucket
            if (_collate)
            {
                if (_collatedSchemas.ContainsKey(list.ListType))
                {
                    mSchema = _collatedSchemas[list.ListType];
                }
                else
                {
                    mSchema = new Dictionary<string,
                        BaseColumn>();
                    _collatedSchemas[list.ListType] = mSchema;
                }
            }
            else
            {
                mSchema = _mergedSchema;
            }

            // iterate the new schema and merge it into the collections
            foreach (KeyValuePair<string, BaseColumn> pair in list.Schema)
            {
                // A repeated column keeps the definition of the first list that brought it in.
                // Only choice options are pooled; a repeated column of any other type is left as
                // it was.
                if (mSchema.ContainsKey(pair.Key)) // column repeat?
                {
                    // if the column is a choice
                    // make sure no duplicate options are added
                    // to the merged schema's version
                    if (pair.Value is Choice) // append choices? merge!
                    {
                        Choice nChoice = pair.Value as Choice;
                        Choice mChoice = mSchema[pair.Key] as Choice;
                        // The merged column is a choice only if the first list to define this name
                        // made it one. If not, the new options are dropped and the existing column
                        // is kept.
                        if (mChoice != null)
                        {
                            // Options are compared by exact, case-sensitive string match. For
                            // example, merging {"High","Low"} into {"Low","Mid"} gives
                            // {"Low","Mid","High"}, with new options added at the end in their
                            // incoming order.
                            foreach (string c in nChoice.Choices)
                            {
                                bool found = false;
                                foreach (string cc in mChoice.Choices)
                                {
                                    if (c == cc)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    mChoice.Choices.Add(c);
                                }
                            }
                        }//else, two different column types
                    }
                    continue;
                }
                else if (pair.Value is Choice) // clone the choices
                {
                    // A new Choice object is made instead of storing the list's own column, so
                    // DisplayName and the key belong to the merged schema entry.
                    Choice newChoice = new Choice(pair.Key);
                    newChoice.DisplayName = pair.Value.DisplayName;
                    // The merged column holds its own copy of the incoming list's options, so
                    // options added to the merged column later stay out of that list's schema.
                    newChoice.Choices = new List<string>((pair.Value as Choice).Choices);
                    mSchema[pair.Key] = newChoice;
                }
                else // column is unique and not a choice
                {                    
                    mSchema[pair.Key] = pair.Value;
                }
            }

            // cleanse the system names
            CleanseSchema(mSchema);
        }

        /// <summary>
        /// Removes system names for a cleaner list of columns.
        /// </summary>
        /// <param name="schema"></param>
        public void CleanseSchema(Dictionary<string, BaseColumn> schema)
        {
            // Each system name is removed if present. A schema without them is left unchanged.
            foreach (string s in sSystemNames)
            {
                if (schema.ContainsKey(s))
                    schema.Remove(s);
            }
        }

        /// <summary>
        /// Returns the text and note values from all items under a given
        /// collection of internal column names from an imported SharePoint site.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public List<string> GetTextValueAsList(List.ListTypes listType, string columnName)
        {
            List<string> values = new List<string>();
            foreach (Site s in _sites)
            {
                foreach (List l in s.Lists)
                {
                    // Only lists of the given type with that column are used. Manual lists are not
                    // searched here.
                    if (l.ListType != listType
                        || l.Schema == null
                        || !l.Schema.ContainsKey(columnName))
                        continue;
                    BaseColumn c = l.Schema[columnName];
                    foreach (Item i in l.Items)
                    {
                        string v = i.GetAttributeValue(columnName);
                        if (string.IsNullOrEmpty(v))
                            continue;
                        // Stored values that hold several entries are split on ';'. Each part is
                        // added once, in the order first seen. For example, "A;B" and "B;C" give
                        // A, B, C.
                        foreach (string val in v.Split(';'))
                        {
                            // Empty values are skipped before splitting, but an empty part left by
                            // a trailing ';' is kept as an empty string.
                            if (values.IndexOf(val) < 0)
                                values.Add(val);
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Returns all the options for the given choice content type.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public List<string> GetChoiceValues(string columnName)
        {
            Dictionary<List, Choice> choices = new Dictionary<List, Choice>();
            foreach (Site s in _sites)
            {
                foreach (List l in s.Lists)
                {
                    // Both site lists and manual lists are searched here, with no filter by list
                    // type.
                    if (l.Schema != null && l.Schema.ContainsKey(columnName)
                        && l.Schema[columnName] is Choice)
                    {
                        choices.Add(l, l.Schema[columnName] as Choice);
                    }
                }
            }
            foreach (List l in _manualLists)
            {
                if (l.Schema != null && l.Schema.ContainsKey(columnName)
                    && l.Schema[columnName] is Choice)
                {
                    choices.Add(l, l.Schema[columnName] as Choice);
                }
            }
            // The SortedList drops duplicates and returns options in ordinal-insensitive sorted
            // key order (the default string comparer), whatever order the lists defined them in.
            SortedList<string, string> values = new SortedList<string, string>();
            foreach (KeyValuePair<List, Choice> pair in choices)
            {
                foreach (string o in pair.Value.Choices)
                {
                    if (!values.ContainsKey(o))
                        values.Add(o, o);
                }
            }
            return new List<string>(values.Values);
        }

        public List<string> GetChoiceValues(List.ListTypes listType, string columnName)
        {
            Dictionary<List, Choice> choices = new Dictionary<List, Choice>();
            foreach (Site s in _sites)
            {
                foreach (List l in s.Lists)
                {
                    // Only lists of the given type are used. Site lists and manual lists are both
                    // searched.
                    if (l.ListType == listType && l.Schema != null 
                        && l.Schema.ContainsKey(columnName)
                        && l.Schema[columnName] is Choice)
                    {
                        choices.Add(l, l.Schema[columnName] as Choice);
                    }
                }
            }
            foreach (List l in _manualLists)
            {
                if (l.ListType == listType && l.Schema != null
                    && l.Schema.ContainsKey(columnName)
                    && l.Schema[columnName] is Choice)
                {
                    choices.Add(l, l.Schema[columnName] as Choice);
                }
            }
            SortedList<string, string> values = new SortedList<string, string>();
            foreach (KeyValuePair<List, Choice> pair in choices)
            {
                foreach (string o in pair.Value.Choices)
                {
                    if (!values.ContainsKey(o))
                        values.Add(o, o);
                }
            }
            return new List<string>(values.Values);            
        }

        /// <summary>
        /// Only the lists passed in are searched. The sites and manual lists held here are not.
        /// </summary>
        public List<string> GetChoiceValues(List<List> lists, string columnName)
        {
            Dictionary<List, Choice> choices = new Dictionary<List, Choice>();
            foreach (List l in lists)
            {
                if (l.Schema != null && l.Schema.ContainsKey(columnName)
                    && l.Schema[columnName] is Choice)
                {
                    choices.Add(l, l.Schema[columnName] as Choice);
                }
            }
            SortedList<string, string> values = new SortedList<string, string>();
            foreach (KeyValuePair<List, Choice> pair in choices)
            {
                foreach (string o in pair.Value.Choices)
                {
                    if(!values.ContainsKey(o))
                        values.Add(o, o);
                }
            }
            return new List<string>(values.Values);
        }
        #endregion ---------------------------------------------------

        #region Asynchronous Methods
        // build a collection of passed-in connections
        private void buildConnectionsToTest()
        {
            _connectionsToTest.Clear();
            _activeTest = null;
            _passedConnections.Clear();
            _failedConnections.Clear();
            foreach (KeyValuePair<string, SiteContext> pair in
                _uniqueConnections)
            {
                _connectionsToTest.Add(pair.Value);
            }
        }

        /// <summary>
        /// Test all the passed in connections for access.
        /// </summary>
        /// <returns></returns>
        public bool TestConnections(IWin32Window parentWindow = null)
        {
            _parentWindow = parentWindow;
            buildConnectionsToTest();
            if (_connectionsToTest.Count == 0)
            {
                // With no connections nothing starts, and TestConnectionsCompleted is never
                // raised.
                return false;
            }
            // Connections are tested one at a time. The next test starts only from the completion
            // callback, so only one web service exchange with a server is active at a time.
            _activeTest = _connectionsToTest[0];
            _connectionsToTest.RemoveAt(0); //remove the one being touched
            _activeTest.Site.TestConnectionCompleted +=
                _testSiteConnectionCompletedHandler;
            // The return value reflects only the first connection's test. Results for the rest
            // arrive through ConnectionPassed, ConnectionFailed and then TestConnectionsCompleted.
            return _activeTest.TestConnection();
        }

        /// <summary>
        /// Query all the passed connections for their sub-sites up to a
        /// given recursive limit.
        /// </summary>
        /// <param name="recursiveLimit"></param>
        /// <returns></returns>
        public bool GetSubSites(int recursiveLimit)
        {
            bool needToRetrieve = false;

            // Every passed connection that includes sub-sites is queried at once, not one after
            // another. GetSubSitesCompleted is raised once for each such site, not once for the
            // whole run.
            foreach (SiteContext t in _passedConnections)
            {
                if (t.IncludeSubsites)
                {
                    needToRetrieve = true;
                    t.Site.GetSubSiteCompleted +=
                        _getSubSiteCompletedHandler;
                    t.Site.GetSubSitesCompleted +=
                        _getSubSitesCompletedHandler;
                    // the site that was passed in is the feed back
                    // we need to wire into its events
                    t.Site.GetSubSites(true, recursiveLimit);
                }
            }
            // When no connection asks for sub-sites, the completion event is still raised, so
            // callers waiting on it go on.
            if (!needToRetrieve)
            {
                if (GetSubSitesCompleted != null)
                    GetSubSitesCompleted(this);
            }
            return true;
        }

        private void addSubsitesToGet(Site site)
        {
            _sitesToGet.Add(site);
            foreach (Site ss in site.SubSites)
            {
                addSubsitesToGet(ss);
            }
        }

        private void addSiteToGet(SiteContext siteContext)
        {
            _sitesToGet.Add(siteContext.Site);
            if (siteContext.IncludeSubsites)
            {
                foreach (Site ss in siteContext.Site.SubSites)
                {
                    addSubsitesToGet(ss);
                }
            }
        }

        // build a collection of sites to get
        private void buildSitesToGet()
        {
            _sitesToGet.Clear();
            // This uses the passed connections from the last TestConnections run. Before any test
            // it is empty and nothing is queued.
            _activeSiteGet = null; // assumes connections have been tested
            foreach (Site site in _sites)
            {
                foreach (SiteContext sc in _passedConnections)
                {
                    // A site is matched to a connection by host alone. Each matching site in the
                    // collection is added and, when the connection asks for it, its sub-site tree.
                    if (sc.Site.Uri.Host == site.Uri.Host)
                    {
                        addSiteToGet(new SiteContext(site, sc.IncludeSubsites));
                    }
                }
            }
        }

        /// <summary>
        /// Collect lists from the passed connections.
        /// </summary>
        /// <returns></returns>
        public bool GetLists()
        {
            buildSitesToGet(); // build all the sites to get from connections
            if (_sitesToGet.Count == 0)
            {
                return false;
            }
            
            // have to loop the collection of sites, waiting for a site to call
            // back before allowing another site to GetLists().
            // doing this because the library is not multi-threaded capable
            // for communicating with its WebService proxies
            _activeSiteGet = _sitesToGet[0]; 
            _sitesToGet.RemoveAt(0);
            _activeSiteGet.GetListsCompleted += 
                _getListsCompletedHandler;            
            return _activeSiteGet.GetLists();
        }

        /// <summary>
        /// Collect lists and items from the passed sites.
        /// </summary>
        /// <returns></returns>
        public bool GetItems()
        {
            // Once set, this flag stays true, so every later GetLists call also reads items.
            _getListItems = true;
            return this.GetLists();
        }

        private void addSubsitesToDefine(Site site)
        {
            _sitesToDefine.Add(site);
            foreach (Site ss in site.SubSites)
            {
                addSubsitesToDefine(ss);
            }
        }

        private void addSiteToDefine(SiteContext siteContext)
        {
            _sitesToDefine.Add(siteContext.Site);
            if (siteContext.IncludeSubsites)
            {                
                foreach (Site ss in siteContext.Site.SubSites)
                {
                    addSubsitesToDefine(ss);
                }
            }
        }

        private void buildSitesToDefine()
        {
            _sitesToDefine.Clear();
            _activeDefine = null; // assumes connections have been tested
            foreach (Site site in _sites)
            {
                foreach (SiteContext sc in _passedConnections)
                {
                    if (sc.Site.Uri.Host == site.Uri.Host)
                    {
                        addSiteToDefine(new SiteContext(site, sc.IncludeSubsites));
                    }
                }
            }
        }

        /// <summary>
        /// Read the list schemas of the passed sites, limited to the
        /// SharePoint list type set in Filter.
        /// </summary>
        /// <returns></returns>
        public bool ReadSchemas()
        {
            buildSitesToDefine();            
            if (_sitesToDefine.Count == 0)
            {
                return false;
            }

            // have to loop the collection of sites, waiting for a site to call
            // back before allowing another site to GetLists().
            // doing this because the library is not multi-threaded capable
            // for communicating with its WebService proxies
            _activeDefine = _sitesToDefine[0];
            _sitesToDefine.RemoveAt(0);
            _activeDefine.ReadSchemaCompleted +=
                _readSchemaCompletedHandler;
            _activeDefine.ReadSchemasCompleted +=
                _readSchemasCompletedHandler;
            // Filter limits which list types each site reads a schema for. The return value covers
            // only the first site; the rest report through events.
            return _activeDefine.ReadSchemas(_filter);
        }

        public bool ReadManualSchemas()
        {
            // With no manual lists, no events are raised.
            if (_manualLists.Count == 0)
                return false; //no lists to define
            
            // hold a copy of the collection as they return
            _activeManualListsToDefine =
                new List<List>(_manualLists);
            foreach (List l in _manualLists)
            {
                l.ReadSchemaCompleted +=
                    _listReadSchemaCompletedHandler;
                // If a read fails to start, the lists already started keep their handlers and
                // their results still merge. With lists still pending, ReadSchemasCompleted will
                // not be raised.
                if (!l.ReadSchema())
                {
                    l.ReadSchemaCompleted -=
                        _listReadSchemaCompletedHandler;
                    return false;
                }
            }
            return true;
        }
        #endregion
        
        #region Private Callbacks
        private void callback_TestSiteConnectionCompleted(object sender)
        {
            Site site = sender as Site;
            site.TestConnectionCompleted -=
                    _testSiteConnectionCompletedHandler;

            // validate the site passed in is good
            if (site.Success && site.IsAuthorized)
            {
                // Results are recorded against the active test context, not the sender. This
                // relies on tests running strictly one after another.
                _passedConnections.Add(_activeTest);
                if (ConnectionPassed != null)
                    ConnectionPassed(_activeTest.Site);
            }
            else
            {
                _failedConnections.Add(_activeTest);
                if (ConnectionFailed != null)
                    ConnectionFailed(_activeTest.Site);
            }

            // run test connections sequentially
            if (_connectionsToTest.Count > 0)
            {
                _activeTest = _connectionsToTest[0];
                _connectionsToTest.RemoveAt(0);
                _activeTest.Site.TestConnectionCompleted +=
                        _testSiteConnectionCompletedHandler;
                // Later tests are started without the parent window that was passed to
                // TestConnections.
                _activeTest.Site.TestConnection(null);
            }
            else
            {
                if (TestConnectionsCompleted != null)
                {
                    TestConnectionsCompleted(this);
                }
            }
        }

        private void callback_GetListsCompleted(object sender)
        {
            Site site = sender as Site;
            // unhook current connection for receiving
            // GetLists answers
            _activeSiteGet.GetListsCompleted -=
                _getListsCompletedHandler;

            if (_getListItems)
            {
                foreach (List mList in site.Lists)
                {
                    // Only lists whose type equals Filter have their items read. The lists are
                    // queued across all sites and read after the last site's lists come back.
                    if (mList.ListType == _filter)
                    {
                        _listsToGet.Add(mList);
                    }
                }
            }

            // continue to get lists from the next site to get
            if (_sitesToGet.Count > 0)
            {
                _activeSiteGet = _sitesToGet[0];
                _sitesToGet.RemoveAt(0);
                _activeSiteGet.GetListsCompleted +=
                    _getListsCompletedHandler;
                _activeSiteGet.GetLists();                
            }
            else
            {
                // Reading items starts before GetListsCompleted is raised, so that event means the
                // lists are loaded and item reading may still be running. GetItemsCompleted marks
                // the end of that.
                if (_listsToGet.Count > 0)
                {
                    _activeListGet = _listsToGet[0];
                    _listsToGet.RemoveAt(0);
                    _activeListGet.ReadCompleted += _getItemsCompletedHandler;
                    // The first item read is started both here and in the next callback, so list
                    // reads also run strictly one after another.
                    _activeListGet.Read(false);
                }
                if (GetListsCompleted != null)
                {
                    GetListsCompleted(this);
                }
            }
        }

        private void callback_GetItemsCompleted(object sender)
        {
            List sentList = sender as List;
            // Unhooking before starting the next read keeps a later Read of the same list from
            // calling back here again.
            sentList.ReadCompleted -= _getItemsCompletedHandler;

            // If no lists matched the filter, no read starts and GetItemsCompleted is never
            // raised.
            if (_listsToGet.Count > 0)
            {                
                _activeListGet = _listsToGet[0];
                _listsToGet.RemoveAt(0);
                _activeListGet.ReadCompleted += _getItemsCompletedHandler;
                _activeListGet.Read(false);
            }
            else
            {             
                if (GetItemsCompleted != null)
                {
                    GetItemsCompleted(this);
                }
            }
        }

        private void callback_GetSubSiteCompleted(object sender)
        {
            Site moreSites = sender as Site;
            // Each sub-site's lists are merged when it arrives, along with its own sub-sites
            // already loaded, so a site reached more than once merges again. For non-choice
            // columns this has no effect.
            mergeSchema(moreSites);
            if (GetSubSiteCompleted != null)
                GetSubSiteCompleted(moreSites);
        }

        private void callback_GetSubSitesCompleted(object sender)
        {
            (sender as Site).GetSubSiteCompleted -= _getSubSiteCompletedHandler;
            (sender as Site).GetSubSitesCompleted -= _getSubSitesCompletedHandler;
            if (GetSubSitesCompleted != null)
                GetSubSitesCompleted(this);
        }

        private void callback_ReadSchemaCompleted(object sender)
        {
            List list = sender as List;
            // Each list schema is merged as it arrives. ReadSchemaCompleted listeners see the
            // merged state that includes this list.
            mergeSchema(list);

            // get the schema of this passback; add it to merged schema
            if (ReadSchemaCompleted != null)
                ReadSchemaCompleted(list);
        }

        private void callback_ReadSchemasCompleted(object sender)
        {
            (sender as Site).ReadSchemaCompleted -= _readSchemaCompletedHandler;
            (sender as Site).ReadSchemasCompleted -= _readSchemasCompletedHandler;
            // Sites are defined one after another. A site's handlers are removed before the next
            // site starts, so its late callbacks are not merged.
            if (_sitesToDefine.Count > 0)
            {
                _activeDefine = _sitesToDefine[0];
                _sitesToDefine.RemoveAt(0);
                _activeDefine.ReadSchemaCompleted +=
                    _readSchemaCompletedHandler;
                _activeDefine.ReadSchemasCompleted +=
                    _readSchemasCompletedHandler;
                _activeDefine.ReadSchemas(_filter);
            }
            else
            {
                if (ReadSchemasCompleted != null)
                    ReadSchemasCompleted(this);
            }
        }

        private void callback_ListReadSchemaCompleted(object sender)
        {
            List list = sender as List;
            list.ReadSchemaCompleted -=
                _listReadSchemaCompletedHandler;
            mergeSchema(list);

            // get the schema of this passback; add it to merged schema
            if (ReadSchemaCompleted != null)
                ReadSchemaCompleted(list);

            // A list that calls back twice is removed only once, so a second callback can raise
            // ReadSchemasCompleted again when the pending set is already empty.
            if (_activeManualListsToDefine.Contains(list))
            {
                _activeManualListsToDefine.Remove(list);
            }
            // ReadSchemasCompleted is raised from whichever manual list finishes last, in any
            // order.
            if (_activeManualListsToDefine.Count == 0)
            {
                if (ReadSchemasCompleted != null)
                    ReadSchemasCompleted(this);
            }
        }
        #endregion                
    }
}
