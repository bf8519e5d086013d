/*
 * Sets up an images wizard over the base class's sync definition: a multiple-site selection stage,
 * an images filter stage and a StageReviewAll stage, each model paired with a UI object built
 * around it. initializeStages creates the pairs and registers them in that order, the last two
 * with the Stage0 flag. initializeData sets the definition's predefined grouping to None.
 */
namespace TelmeTro.Wizards.StageManagers
{
    public class StageManagerImages : BaseSyncDefStageManager
    {
        #region Private Data
        private Stages.StageSelectMultipleSites _stageSelectMultipleSites = null;
        private Stages.StageDefineFilter _stageDefineFilter = null;
        private Stages.StageReviewAll _stageReviewAll = null;

        private Stages.StageUISelectOrCreateSites _stageUISelectSites = null;
        private Stages.StageUIImagesFilter _stageUIDefineFilter = null;
        private Stages.StageUIReviewAll _stageUIReviewAll = null;

        private SimpleTextBuilder summaryBuilder = new SimpleTextBuilder();
        #endregion
        #region Constructors
        public StageManagerImages()
        {

        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Every UI object takes its model in its constructor, so each model is created immediately
        /// before the UI object that wraps it.
        /// </summary>
        private void createStages()
        {
            _stageSelectMultipleSites = new Stages.StageSelectMultipleSites();
            _stageUISelectSites = new Stages.StageUISelectOrCreateSites(_stageSelectMultipleSites);
            _stageDefineFilter = new Stages.StageDefineFilter();
            _stageUIDefineFilter = new Stages.StageUIImagesFilter(_stageDefineFilter);
            _stageReviewAll = new Stages.StageReviewAll();
            _stageUIReviewAll = new Stages.StageUIReviewAll(_stageReviewAll);
        }

        protected override void initializeStages()
        {
            createStages();
            addStage(_stageSelectMultipleSites, _stageUISelectSites, Stages.BaseWizardStage.StageFlags.None);
            addStage(_stageDefineFilter, _stageUIDefineFilter, Stages.BaseWizardStage.StageFlags.Stage0);
            addStage(_stageReviewAll, _stageUIReviewAll, Stages.BaseWizardStage.StageFlags.Stage0);
        }
        protected override void initializeData()
        {
            _syncDefinition.PreDefinedGrouping = GroupingManager.PreDefinedGroupingSet.None;
        }
        #endregion
    }
}
