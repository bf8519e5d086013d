/*
 * Holds the model for a wizard stage in which one or more list views are chosen. Setting ListType
 * or SiteListView calls handleModelUpdate. calculateCompleted accepts either a non-empty
 * SelectedSiteListViews list or a single complete SiteListView.
 */
using System.Collections.Generic;

namespace TelmeTro.Wizards.Stages
{
    public class StageSelectListView : BaseSyncDefStage
    {
        private const string StageKey = "SelectListView";
        private List<Data.SPSiteListView> _selectedSiteListViews = null;
        /// <summary>
        /// Starts as the enum's zero value until ListType is assigned.
        /// </summary>
        private DraraVan.Connectors.List.ListTypes _listType = 0;
        public List<Data.SPSiteListView> SelectedSiteListViews { get { return _selectedSiteListViews; } set { _selectedSiteListViews = value; } }
        public DraraVan.Connectors.List.ListTypes ListType
        {
            get { return _listType; }
            set 
            { 
                _listType = value;
                handleModelUpdate();
            }
        }
        private Data.SPSiteListView _siteListView = new Data.SPSiteListView();
        public Data.SPSiteListView SiteListView
        {
            get { return _siteListView; }
            set
            {
                _siteListView = value;
                handleModelUpdate();
            }
        }
        /// <summary>
        /// A non-empty selection wins regardless of SiteListView. For example, two selected views
        /// give true even when SiteListView is null, while an empty or null selection falls back to
        /// SiteListView.IsComplete().
        /// </summary>
        protected override bool calculateCompleted()
        {
            var isComplete = false;
            if (_selectedSiteListViews != null && _selectedSiteListViews.Count > 0)
            {
                isComplete = true;
            }
            else
            {
                isComplete = _siteListView != null && _siteListView.IsComplete();
            }
            return isComplete;
        }
        protected override void initializeStageInfo()
        {
            _stageInfo = new StageInfo(TelmeTro.Wiz_SelectListView_ShortTitle,
                                          TelmeTro.Wiz_SelectListView_LongTitle,
                                          "",
                                          StageKey);
        }
    }
}
