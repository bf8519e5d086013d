/*
 * Drives a custom-list wizard over the sync definition held by the base class: pick sites, pick
 * lists, define a filter, then the StageReviewAll stage. Data passes between stage models through
 * this manager. Leaving the list stage hands the chosen lists to the filter stage. Preparing the
 * filter stage sends the user back to the list stage when some list of the definition's site list
 * views is not yet loaded. DataUpdated handlers mark the list stage for refresh or recheck, and
 * finishStages rebuilds the definition's site connections from its site list views.
 */
namespace TelmeTro.Wizards.StageManagers
{
    public class StageManagerCustomList : BaseSyncDefStageManager
    {
        #region Private Data
        private Stages.StageSelectMultipleSites _stageSelectMultipleSites = null;
        private Stages.StageSelectObjectTypes _stageSelectObjectType = null;
        private Stages.StageSelectLists _stageSelectLists = null;
        private Stages.StageDefineFilter _stageDefineFilter = null;
        private Stages.StageReviewAll _stageReviewAll = null;

        private Stages.StageUISelectOrCreateSites _stageUISelectSites = null;
        private Stages.StageUISelectObjectType _stageUISelectObjectType = null;
        private Stages.StageUISelectLists _stageUISelectLists = null;
        private Stages.StageUICustomListFilter _stageUIDefineFilter = null;
        private Stages.StageUIReviewAll _stageUIReviewAll = null;
        #endregion
        #region Constructors
        public StageManagerCustomList()
        {

        }
        #endregion
        #region Private Methods        
        protected override void finishStages()
        {
            // Connections are recomputed from the chosen list views, so a site selected earlier
            // but used by no list view does not remain in SiteConnections.
            deriveSiteConnections(_syncDefinition);
        }
        protected override void initializeData()
        {
            // No predefined grouping is applied to definitions built by this wizard.
            _syncDefinition.PreDefinedGrouping = GroupingManager.PreDefinedGroupingSet.None;
        }
        /// <summary>
        /// Clears SiteConnections and then adds each site list view's connection once per key. For
        /// example, three views on connections A, A and B leave exactly A and B.
        /// </summary>
        private void deriveSiteConnections(Data.SyncDefinition syncDef)
        {
            syncDef.SiteConnections.Clear();
            foreach (var siteListView in syncDef.SiteListViews)
            {
                if (!syncDef.SiteConnections.ContainsSiteConnectionKey(siteListView.SiteConnection.Key))
                {
                    syncDef.SiteConnections.AddSiteConnection(siteListView.SiteConnection);
                }
            }
        }
        protected override void initializeStages()
        {
            createStages();
            // Stages are registered in the order sites, lists, filter, StageReviewAll; the last
            // two carry both the Stage0 and Stage1 flags.
            addStage(_stageSelectMultipleSites, _stageUISelectSites, Stages.BaseWizardStage.StageFlags.None);
            addStage(_stageSelectLists, _stageUISelectLists, Stages.BaseWizardStage.StageFlags.Stage0);
            addStage(_stageDefineFilter, _stageUIDefineFilter, Stages.BaseWizardStage.StageFlags.Stage0 | Stages.BaseWizardStage.StageFlags.Stage1);
            addStage(_stageReviewAll, _stageUIReviewAll, Stages.BaseWizardStage.StageFlags.Stage0 | Stages.BaseWizardStage.StageFlags.Stage1);
        }
        /// <summary>
        /// Runs the base check first and returns false if it refuses. Only on success does leaving
        /// the list stage copy its SelectedLists into the filter stage's SPLists, which
        /// haveListsBeenLoaded inspects later.
        /// </summary>
        protected override bool leaveStage(int stageIndex)
        {
            var ret = true;
            if (base.leaveStage(stageIndex))
            {
                if (stageIndex == _stageSelectLists.StageIndex)
                {
                    _stageDefineFilter.SPLists = _stageSelectLists.SelectedLists;
                }
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        protected override bool prepareStage(int stageIndex)
        {
            var ret = true;
            if (base.prepareStage(stageIndex))
            {
                if (stageIndex == _stageSelectLists.StageIndex)
                {
                    // Remembers the connections in effect when the list stage opens, so
                    // _stageSelectMultipleSites_DataUpdated can later tell whether the site URLs
                    // have changed since.
                    _stageSelectLists.LastUsedSiteConnections = _syncDefinition.SiteConnections;
                }

                if (stageIndex == _stageDefineFilter.StageIndex)
                {
                    if (!haveListsBeenLoaded())
                    {
                        // The list stage is given the filter stage's index as AutoNextStage, the
                        // wizard is sent to the list stage, and false is returned directly, so the
                        // filter stage is not prepared now.
                        _stageSelectLists.AutoNextStage = _stageDefineFilter.StageIndex;
                        GotoStage(_stageSelectLists.StageIndex);
                        return false;
                    }
                }

            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Returns false when the filter stage has no SPLists at all, or when any site list view's
        /// ListID is missing from its keys. For example, views with IDs X and Y against keys {X}
        /// give false, and an empty view collection with non-null SPLists gives true.
        /// </summary>
        private bool haveListsBeenLoaded()
        {
            var ret = true;
            if (_stageDefineFilter.SPLists == null)
            {
                ret = false;
            }
            else
            {
                foreach (var siteListView in _syncDefinition.SiteListViews)
                {
                    if (!_stageDefineFilter.SPLists.ContainsKey(siteListView.ListID))
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }
        private void createStages()
        {
            _stageSelectMultipleSites = new Stages.StageSelectMultipleSites();
            _stageSelectMultipleSites.DataUpdated += new Stages.BaseWizardStage.DataUpdatedEventHandler(_stageSelectMultipleSites_DataUpdated);
            _stageSelectMultipleSites.IncludeInSummary = false;
            _stageUISelectSites = new Stages.StageUISelectOrCreateSites(_stageSelectMultipleSites);
            _stageSelectObjectType = new Stages.StageSelectObjectTypes();
            _stageSelectObjectType.DataUpdated += new Stages.BaseWizardStage.DataUpdatedEventHandler(_stageSelectObjectType_DataUpdated);
            _stageSelectObjectType.AllowMultiSelect = false;
            _stageUISelectObjectType = new Stages.StageUISelectObjectType(_stageSelectObjectType);
            _stageSelectLists = new Stages.StageSelectLists();
            _stageUISelectLists = new Stages.StageUISelectLists(_stageSelectLists);
            _stageDefineFilter = new Stages.StageDefineFilter();
            _stageUIDefineFilter = new Stages.StageUICustomListFilter(_stageDefineFilter);
            _stageReviewAll = new Stages.StageReviewAll();
            _stageUIReviewAll = new Stages.StageUIReviewAll(_stageReviewAll);
        }
        /// <summary>
        /// Clears every site list view of the definition and has the list stage recompute whether
        /// it is complete, since its selection may now be empty.
        /// </summary>
        private void _stageSelectObjectType_DataUpdated(object Sender)
        {
            _syncDefinition.SiteListViews.Clear();
            _stageSelectLists.CheckCompleted();
        }
        /// <summary>
        /// Acts only when both connection sets are non-null and their URLs differ; otherwise
        /// nothing happens. In that case the definition's ValidateSiteListViews is run, the list
        /// stage is flagged to reload its lists, and its completion is rechecked.
        /// </summary>
        private void _stageSelectMultipleSites_DataUpdated(object Sender)
        {
            if (_stageSelectLists.LastUsedSiteConnections != null && 
                _syncDefinition.SiteConnections != null &&
                !_stageSelectLists.LastUsedSiteConnections.UrlsMatch(_syncDefinition.SiteConnections))
            {
                _syncDefinition.ValidateSiteListViews();
                _stageSelectLists.ListsRefreshRequired = true;
                _stageSelectLists.CheckCompleted();
            }
        }

        #endregion

    }
}
