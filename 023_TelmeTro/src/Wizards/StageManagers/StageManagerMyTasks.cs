/*
 * Sets up the wizard for a task sync definition: site selection, a task-specific filter, then a
 * review. Each data stage is wrapped by its UI stage through the constructor. createStages builds
 * every pair before initializeStages passes them to addStage in that order. initializeData resets
 * the predefined grouping to None.
 */
using TelmeTro.Wizards.Stages;
using System.Windows.Forms;
namespace TelmeTro.Wizards.StageManagers
{
    public class StageManagerMyTasks : BaseSyncDefStageManager
    { 
        SimpleTextBuilder summaryBuilder = new SimpleTextBuilder();
        StageSelectMultipleSites _stageSelectMultipleSites = null;
        StageDefineFilter _stageDefineFilter = null;
        StageReviewAll _stageReviewAll = null;
        StageUISelectOrCreateSites _stageUISelectSites = null;
        StageUITasksFilter _stageUIDefineFilter = null;
        StageUIReviewAll _stageUIReviewAll = null;
        public StageManagerMyTasks()
        {
        }
         
        #region BaseStageManager implementation
        protected override void initializeStages()
        {
            createStages();
             
            addStage(_stageSelectMultipleSites, _stageUISelectSites);

            // The filter and review stages carry only Stage0 here, while the documents manager
            // passes Stage0 and Stage1 for the same stages.
            addStage(_stageDefineFilter, _stageUIDefineFilter, Stages.BaseWizardStage.StageFlags.Stage0);
            addStage(_stageReviewAll, _stageUIReviewAll, Stages.BaseWizardStage.StageFlags.Stage0);
        }
        void createStages()
        {
            
            _stageSelectMultipleSites = new StageSelectMultipleSites();
            _stageUISelectSites = new StageUISelectOrCreateSites(_stageSelectMultipleSites);
             
            _stageDefineFilter = new StageDefineFilter();

            _stageUIDefineFilter = new StageUITasksFilter(_stageDefineFilter);
            // Among these managers, IncludeAssignedTo is switched on only here. It is set on the
            // tasks filter UI after construction and before registration.
            _stageUIDefineFilter.IncludeAssignedTo = true;

            _stageReviewAll = new StageReviewAll();
            _stageUIReviewAll = new StageUIReviewAll(_stageReviewAll);
        }
        protected override void initializeData()
        {
            _syncDefinition.PreDefinedGrouping = GroupingManager.PreDefinedGroupingSet.None;
        }
        #endregion
    }
}
