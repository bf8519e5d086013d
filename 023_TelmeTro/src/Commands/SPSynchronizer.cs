// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System.Collections.Generic;
using System.Linq;
using DraraVan.Connectors;
using TelmeTro.Data;
using TelmeTro.SiteConnections;

namespace TelmeTro.Commands
{
    /// <summary>
    /// Brings a map part's items from SharePoint: a search map part searches each of its site connections
    /// (SPSiteSearcher); the other kinds read each site's lists (SPListsRetriever) and then each chosen list
    /// with its view (SPListSynchronizer). The lists read successfully are kept for the deletion check.
    /// </summary>
    public class SPSynchronizer : SPCommandQueue
    {
        private readonly MMRefreshContext _refreshContext;
        private readonly Dictionary<string, List<SPSiteListView>> _siteListViews = new Dictionary<string, List<SPSiteListView>>();
        private readonly Dictionary<string, SPSiteListView> _listViewsSynchronizing = new Dictionary<string, SPSiteListView>();
        private readonly SortedList<string, List<string>> _listsSynchronized = new SortedList<string, List<string>>();

        public SPSynchronizer(MMRefreshContext refreshContext, string key, string mapPartTitle, string reporterKeyPath, ref CommandErrors errors)
            : base(reporterKeyPath, ref errors)
        {
            _logCmdNamd = "SPSYNC";
            _key = key;
            _refreshContext = refreshContext;
            _commandName = Utils.StringFormat(TelmeTro.Operation_RefreshMapPart, "'" + mapPartTitle + "'");
            _operation = CommandErrors.SPOperation.RefreshMapPart;
        }

        /// <summary>The IDs of the lists read successfully, by site URL.</summary>
        public SortedList<string, List<string>> ListsSynchronized
        {
            get { return _listsSynchronized; }
        }

        protected override bool startExecution()
        {
            base.startExecution();
            string cmdReporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
            SyncDefinition syncDef = _refreshContext.SyncDef;

            if (syncDef.SyncDefType == SyncDefinitionType.SharePointSearch)
            {
                foreach (SPSiteConnection connection in syncDef.SiteConnections.Items)
                {
                    Site site = SPUtils.GetGALVOMEXSite(ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, connection);
                    addToCommandQueue(new SPSiteSearcher(site, _refreshContext, cmdReporterKeyPath, ref _errors) { Key = Key + _keyDelimiter + connection.SiteUrl });
                }
            }
            else
            {
                foreach (IGrouping<string, SPSiteListView> siteViews in syncDef.SiteListViews.GroupBy(v => v.SiteUrl))
                {
                    Site site = SPUtils.GetGALVOMEXSite(ErrorsAndReporting.GALVOMEXLogReporter.SubReporter, siteViews.First().SiteConnection);
                    var listsRetriever = new SPListsRetriever(site) { Key = Key + _keyDelimiter + siteViews.Key };
                    _siteListViews[listsRetriever.Key] = siteViews.ToList();
                    addToCommandQueue(listsRetriever);
                }
            }
            executeSubCommands();
            return true;
        }

        /// <summary>A site's lists have arrived: each chosen list of the site is read (before the queue
        /// counts the retriever as finished, so it does not end in between).</summary>
        protected override void childCommandCompleted(string key)
        {
            ISPCommand command = _commands[key];
            SPListsRetriever listsRetriever = command as SPListsRetriever;
            if (listsRetriever != null && listsRetriever.Success)
            {
                string cmdReporterKeyPath = NestedActivityReporter.AppendKey(_parentReporterKeyPath, _reporterKey);
                foreach (SPSiteListView siteListView in _siteListViews[key])
                {
                    List spList = SPUtils.GetListByID(listsRetriever.Site, siteListView.ListID);
                    if (spList == null)
                    {
                        handleError(TelmeTro.ErrMsg_ReadingSPLists + "  " + siteListView.ListDisplayName, _spContext, false);
                        continue;
                    }
                    var listSynchronizer = new SPListSynchronizer(spList, _refreshContext, cmdReporterKeyPath, ref _errors)
                    {
                        ViewName = siteListView.ViewDisplayName,
                        Key = key + _keyDelimiter + siteListView.ListID + siteListView.ViewID
                    };
                    _listViewsSynchronizing[listSynchronizer.Key] = siteListView;
                    addToCommandQueue(listSynchronizer);
                    executeSubCommand(listSynchronizer);
                }
            }
            else if (command is SPListSynchronizer && command.Success && _listViewsSynchronizing.ContainsKey(key))
            {
                SPSiteListView siteListView = _listViewsSynchronizing[key];
                if (!_listsSynchronized.ContainsKey(siteListView.SiteUrl))
                {
                    _listsSynchronized[siteListView.SiteUrl] = new List<string>();
                }
                _listsSynchronized[siteListView.SiteUrl].Add(siteListView.ListID);
            }
        }
    }
}
