// Written for the build: the stage manager of the Search map part (StageUISearchFilter's wizard), which the first
// commit lacks; made in the style of the other stage managers.
using TelmeTro.Wizards.Stages;

namespace TelmeTro.Wizards.StageManagers
{
    /// <summary>
    /// Wizard for a content search: pick sites, enter the title and keywords to search for, then review.
    /// </summary>
    public class StageManagerSearch : BaseSyncDefStageManager
    {
        StageSelectMultipleSites _stageSelectMultipleSites = null;
        StageDefineFilter _stageDefineFilter = null;
        StageReviewAll _stageReviewAll = null;
        StageUISelectOrCreateSites _stageUISelectSites = null;
        StageUISearchFilter _stageUIDefineFilter = null;
        StageUIReviewAll _stageUIReviewAll = null;

        void createStages()
        {
            _stageSelectMultipleSites = new StageSelectMultipleSites();
            _stageUISelectSites = new StageUISelectOrCreateSites(_stageSelectMultipleSites);

            _stageDefineFilter = new StageDefineFilter();
            _stageUIDefineFilter = new StageUISearchFilter(_stageDefineFilter);

            _stageReviewAll = new StageReviewAll();
            _stageUIReviewAll = new StageUIReviewAll(_stageReviewAll);
        }

        protected override void initializeStages()
        {
            createStages();
            addStage(_stageSelectMultipleSites, _stageUISelectSites);
            addStage(_stageDefineFilter, _stageUIDefineFilter, Stages.BaseWizardStage.StageFlags.Stage0);
            addStage(_stageReviewAll, _stageUIReviewAll, Stages.BaseWizardStage.StageFlags.Stage0);
        }

        protected override void initializeData()
        {
            // Search results are gathered without a predefined grouping.
            _syncDefinition.PreDefinedGrouping = GroupingManager.PreDefinedGroupingSet.None;
        }
    }
}
