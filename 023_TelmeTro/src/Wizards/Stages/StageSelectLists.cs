/*
 * Holds the wizard stage in which the user picks the site lists, list views and list types to
 * sync. The chosen views are read from the shared sync definition (_syncDef): they drive the
 * summary text and decide whether the stage is complete. Changing ListTypes writes through to
 * _syncDef.ObjectTypes and raises the refresh flag so callers know the available lists must be
 * fetched again.
 */
using System.Collections.Generic;
using TelmeTro.Data;
using DraraVan.Connectors;
using static DraraVan.Connectors.Query;
using static TelmeTro.Utils;

namespace TelmeTro.Wizards.Stages
{
    public class StageSelectLists : BaseSyncDefStage
    {
        private const string StageKey = "SelectLists";

        /// <summary>
        /// Starts true so the lists get loaded the first time; the ListTypes setter sets it again,
        /// and only callers clear it through ListsRefreshRequired.
        /// </summary>
        private bool _listsRefreshRequired = true;
        private global::TelmeTro.SiteConnections.SPSiteConnections _lastUsedSiteConnections;
        private SortedList<string, List> _selectedLists;

        public StageSelectLists()
            : base()
        { }
        
        public SortedList<string,List> SelectedLists
        {
            get { return _selectedLists; }
            set
            {
                _selectedLists = value;
            }
        }

        public bool ListsRefreshRequired
        {
            get { return _listsRefreshRequired; }
            set { _listsRefreshRequired = value; }
        }

        public global::TelmeTro.SiteConnections.SPSiteConnections LastUsedSiteConnections
        {
            get { return _lastUsedSiteConnections; }
            set { _lastUsedSiteConnections = value; }
        }


        #region BaseWizardStage members
        public override string SummaryText
        {
            get
            {
                SimpleTextBuilder sb = new SimpleTextBuilder();
                sb.addTextLine(
                    TelmeTro.Summary_SelectLists_Header,
                    1);
                // One indented line per view in the form "connection - list - view"; with no views
                // the summary is just the header.
                foreach (SPSiteListView item in _syncDef.SiteListViews)
                {
                    sb.addTextLine(
                        item.SiteConnection.DisplayName + " - " + item.ListDisplayName + " - " + item.ViewDisplayName, 1, Utils.DefaultSummaryIndent);
                }
                return sb.ToString();
            }
        }


        #endregion

        #region protected overrides

        /// <summary>
        /// this has to be done in the stage so we can access the localized strings. Yay for static no-args constructors
        /// </summary>
        protected override void initializeStageInfo()
        {
            _stageInfo = new BaseWizardStage.StageInfo(
                TelmeTro.Wiz_SelectLists_ShortTitle,
                TelmeTro.Wiz_SelectLists_LongTitle,
                "",
                StageKey);
        }

        /// <summary>
        /// The null check comes before Count so an unset collection keeps the stage incomplete
        /// instead of throwing.
        /// </summary>
        protected override bool calculateCompleted()
        {
            // if the count is zero this stage stays red
            return _syncDef.SiteListViews != null &&
                   _syncDef.SiteListViews.Count >0;
        }
        #endregion

        #region Public properties

        public List<DraraVan.Connectors.List.ListTypes> ListTypes
        {
            get { return _syncDef.ObjectTypes; }
            set
            {
                // This compares list references, not contents: assigning the same instance leaves
                // the flag alone, while a new list with identical items still raises it.
                if (_syncDef.ObjectTypes == null || _syncDef.ObjectTypes != value)
                {
                    _listsRefreshRequired = true;
                }

                _syncDef.ObjectTypes = value;
            }
        }
        #endregion
    }
}
