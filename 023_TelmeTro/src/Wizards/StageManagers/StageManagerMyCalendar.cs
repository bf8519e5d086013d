/*
 * Builds a calendar wizard over the shared sync definition from three stages: multiple-site
 * selection, a calendar filter with ranges, and StageReviewAll. createStages constructs each
 * model, followed by the UI object wrapping it. initializeStages registers the pairs in that
 * order, with Stage0 on the last two, and initializeData sets PreDefinedGrouping to None for the
 * definition.
 */
namespace TelmeTro.Wizards.StageManagers
{
    public class StageManagerMyCalendar: BaseSyncDefStageManager
    {
        #region Private Data
        private Stages.StageSelectMultipleSites _stageSelectMultipleSites = null;
        private Stages.StageDefineFilter _stageDefineFilter = null;
        private Stages.StageReviewAll _stageReviewAll = null;

        private Stages.StageUISelectOrCreateSites _stageUISelectSites = null;
        private Stages.StageUICalendarFilterRanges _stageUIDefineFilter = null;
        private Stages.StageUIReviewAll _stageUIReviewAll = null;

        private SimpleTextBuilder summaryBuilder = new SimpleTextBuilder();
        #endregion
        #region Constructors
        public StageManagerMyCalendar()
        {

        }
        #endregion
        #region Private Methods

        private void createStages()
        {
            _stageSelectMultipleSites = new Stages.StageSelectMultipleSites();
            _stageUISelectSites = new Stages.StageUISelectOrCreateSites(_stageSelectMultipleSites);
            _stageDefineFilter = new Stages.StageDefineFilter();
            // The filter model is the same StageDefineFilter type used by the images and issues
            // wizards; only the UI type, StageUICalendarFilterRanges, differs.
            _stageUIDefineFilter = new Stages.StageUICalendarFilterRanges(_stageDefineFilter);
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
