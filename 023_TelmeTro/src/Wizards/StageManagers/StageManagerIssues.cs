/*
 * Configures an issues wizard on the base class's sync definition with three stages registered in
 * order: multiple-site selection, an issues filter and StageReviewAll. createStages builds each
 * model before the UI object that wraps it. initializeStages registers the pairs and gives the
 * filter and last stages the Stage0 flag. initializeData sets the definition's predefined grouping
 * to None.
 */
namespace TelmeTro.Wizards.StageManagers
{
    public class StageManagerIssues : BaseSyncDefStageManager
    {
        #region Private Data
        private Stages.StageSelectMultipleSites _stageSelectMultipleSites = null;
        private Stages.StageDefineFilter _stageDefineFilter = null;
        private Stages.StageReviewAll _stageReviewAll = null;

        private Stages.StageUISelectOrCreateSites _stageUISelectSites = null;
        private Stages.StageUIIssuesFilter _stageUIDefineFilter = null;
        private Stages.StageUIReviewAll _stageUIReviewAll = null;

        private SimpleTextBuilder summaryBuilder = new SimpleTextBuilder();
        #endregion
        #region Constructors
        public StageManagerIssues()
        {

        }
        #endregion
        #region Private Methods
        protected override void initializeStages()
        {
            createStages();
            addStage(_stageSelectMultipleSites, _stageUISelectSites, Stages.BaseWizardStage.StageFlags.None);
            addStage(_stageDefineFilter, _stageUIDefineFilter, Stages.BaseWizardStage.StageFlags.Stage0);
            addStage(_stageReviewAll, _stageUIReviewAll, Stages.BaseWizardStage.StageFlags.Stage0);
        }

        private void createStages()
        {
            _stageSelectMultipleSites = new Stages.StageSelectMultipleSites();
            _stageUISelectSites = new Stages.StageUISelectOrCreateSites(_stageSelectMultipleSites);
            _stageDefineFilter = new Stages.StageDefineFilter();
            _stageUIDefineFilter = new Stages.StageUIIssuesFilter(_stageDefineFilter);
            // Among the managers here, only the issues wizard turns on IncludeAssignedTo for its
            // filter UI. It is set right after construction, before the stage is registered in
            // initializeStages.
            _stageUIDefineFilter.IncludeAssignedTo = true;
            _stageReviewAll = new Stages.StageReviewAll();
            _stageUIReviewAll = new Stages.StageUIReviewAll(_stageReviewAll);
        }
        protected override void initializeData()
        {
            _syncDefinition.PreDefinedGrouping = GroupingManager.PreDefinedGroupingSet.None;
        }
        #endregion
    }
}
