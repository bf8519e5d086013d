/*
 * Configures a site-explorer wizard that picks sites and object types instead of filtering items.
 * createStages builds three data stages, each handed to its UI stage's constructor.
 * initializeStages registers them as sites, then object types, then review. initializeData turns
 * on sub-site inclusion and selects the ServerSiteTypeList grouping, so unlike the document and
 * task managers the definition is not left ungrouped.
 */
using TelmeTro.Wizards.Stages;

namespace TelmeTro.Wizards.StageManagers
{
    public class StageManagerSiteExplorer : BaseSyncDefStageManager
    { 
        SimpleTextBuilder summaryBuilder = new SimpleTextBuilder();
        StageSelectObjectTypes _stageSelectObjectTypes = null;
        StageSelectMultipleSites _stageSelectMultipleSites = null;
        StageReviewAll _stageReviewAll = null;
        StageUISelectOrCreateSites _stageUISelectSites = null;
        StageUISelectObjectTypes _stageUISelectObjectTypes = null;
        StageUIReviewAll _stageUIReviewAll = null;
        public StageManagerSiteExplorer()
        {
             
        }
        /// <summary>
        /// Creation order differs from field order. The order the wizard registers stages is set by
        /// the addStage calls in initializeStages, not here.
        /// </summary>
        void createStages()
        {
            
            _stageSelectMultipleSites = new StageSelectMultipleSites();
            _stageUISelectSites = new StageUISelectOrCreateSites(_stageSelectMultipleSites);

            _stageSelectObjectTypes = new StageSelectObjectTypes();
            _stageUISelectObjectTypes = new StageUISelectObjectTypes(_stageSelectObjectTypes);

            _stageReviewAll = new StageReviewAll();
            _stageUIReviewAll = new StageUIReviewAll(_stageReviewAll);
        }

        protected override void initializeStages()
        {
            createStages();
                 
            addStage(_stageSelectMultipleSites, _stageUISelectSites);

            // The object-type stage carries only Stage0, whereas the review stage below carries
            // both Stage0 and Stage1.
            addStage(_stageSelectObjectTypes, _stageUISelectObjectTypes, Stages.BaseWizardStage.StageFlags.Stage0);
            
            addStage(_stageReviewAll, _stageUIReviewAll, Stages.BaseWizardStage.StageFlags.Stage0 | Stages.BaseWizardStage.StageFlags.Stage1);
        }
        protected override void initializeData()
        {
            _syncDefinition.IncludeSubSites = true;
            _syncDefinition.PreDefinedGrouping = GroupingManager.PreDefinedGroupingSet.ServerSiteTypeList;
        }
    }
}
