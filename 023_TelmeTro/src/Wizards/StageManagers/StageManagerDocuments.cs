/*
 * Configures a three-step document wizard: site selection, a document filter, then a review. Each
 * data stage is paired with a UI stage that receives it through its constructor. initializeStages
 * hands the pairs to addStage in that order. initializeData leaves the sync definition with no
 * predefined grouping.
 */
using TelmeTro.Wizards.Stages;

namespace TelmeTro.Wizards.StageManagers
{
    public class StageManagerDocuments : BaseSyncDefStageManager
    { 
        SimpleTextBuilder summaryBuilder = new SimpleTextBuilder();
        StageSelectMultipleSites _stageSelectMultipleSites = null;
        StageDefineFilter _stageDefineFilter = null;
        StageReviewAll _stageReviewAll = null;
        StageUISelectOrCreateSites _stageUISelectSites = null;
        StageUIDocFilter _stageUIDefineDocFilter = null;
        StageUIReviewAll _stageUIReviewAll = null;
        public StageManagerDocuments()
        {
             
        }
        /// <summary>
        /// Both members of each pair refer to the same data stage instance, so the UI stage works
        /// on the object that gets registered. Until this runs, every stage field is null.
        /// </summary>
        void createStages()
        {
            
            _stageSelectMultipleSites = new StageSelectMultipleSites();
            _stageUISelectSites = new StageUISelectOrCreateSites(_stageSelectMultipleSites); 
                     
            _stageDefineFilter = new StageDefineFilter();
            _stageUIDefineDocFilter = new StageUIDocFilter(_stageDefineFilter);

            _stageReviewAll = new StageReviewAll();
            _stageUIReviewAll = new StageUIReviewAll(_stageReviewAll);
        }

        protected override void initializeStages()
        {
            // This has to come first, or addStage would be handed the null field values.
            createStages();
                 
            addStage(_stageSelectMultipleSites, _stageUISelectSites);

            // The site stage is registered with no flags, but the filter and review stages both
            // get Stage0 and Stage1.
            addStage(_stageDefineFilter, _stageUIDefineDocFilter, Stages.BaseWizardStage.StageFlags.Stage0 | Stages.BaseWizardStage.StageFlags.Stage1);
            
            addStage(_stageReviewAll, _stageUIReviewAll, Stages.BaseWizardStage.StageFlags.Stage0 | Stages.BaseWizardStage.StageFlags.Stage1);
        }
        protected override void initializeData()
        {
            _syncDefinition.PreDefinedGrouping = GroupingManager.PreDefinedGroupingSet.None;
        }
    }
}
