// Written for the build: a class the part's files call that the first commit lacks, from its callers.
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages
{
    /// <summary>The page of one wizard stage: moves its entries to the stage model and back.</summary>
    public class BaseWizardStageUI : UserControl
    {
        protected BaseWizardStage _baseModel;
        protected bool _initialized = false;

        public BaseWizardStageUI()
        {
        }

        public BaseWizardStageUI(BaseWizardStage stageModel)
        {
            _baseModel = stageModel;
        }

        public BaseWizardStage StageModel { get { return getStageModel(); } }

        /// <summary>Shows the stage: initializes the controls once, then loads them from the model.</summary>
        public bool PrepareStageUI()
        {
            if (!_initialized)
            {
                InitializeUI();
            }
            modelToUI();
            return prepareStageUI();
        }

        /// <summary>Sets up the controls (once the stage is shown, or by a page that holds this one).</summary>
        public void InitializeUI()
        {
            initializeUI();
            _initialized = true;
        }

        /// <summary>Loads the controls from the model (a page that holds this one calls it).</summary>
        public void ModelToUI()
        {
            modelToUI();
        }

        /// <summary>Prepares the page for showing, after ModelToUI.</summary>
        public bool Prepare()
        {
            return prepareStageUI();
        }

        public virtual bool UIToModel()
        {
            return entriesAreValid() && uiToModel();
        }

        public virtual void initializeFromSyncDef(Data.SyncDefinition mapPartDefinition)
        {
            BaseSyncDefStage syncDefStage = getStageModel() as BaseSyncDefStage;
            if (syncDefStage != null)
            {
                syncDefStage.initializeFromSyncDef(mapPartDefinition);
            }
        }

        public void DisposeStage()
        {
            dispose();
        }

        protected virtual BaseWizardStage getStageModel()
        {
            return _baseModel;
        }

        /// <summary>An entry changed: the model takes it at once so the stage states follow.</summary>
        protected void handleDataEntry()
        {
            if (uiToModel())
            {
                getStageModel()?.HandleModelUpdate();
            }
        }

        protected virtual void initializeUI() { }
        protected virtual bool prepareStageUI() { return true; }
        protected virtual bool entriesAreValid() { return true; }
        protected virtual bool uiToModel() { return true; }
        protected virtual void modelToUI() { }
        protected virtual void dispose() { }
    }
}
