/*
 * Base stage UI for stages backed by a BaseSyncDefStage: it keeps the model under that type for
 * derived classes, hands it to the base class through getStageModel, and records the sync
 * definition it is initialized from before passing it on.
 */
using TelmeTro.Data;
using TelmeTro.Wizards.Stages;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages
{
    public class BaseSyncDefStageUI : BaseWizardStageUI
    {
        protected BaseSyncDefStage _stageModel;
        protected SyncDefinition _mapPartDefinition;

        private System.ComponentModel.IContainer components = null;

        public BaseSyncDefStageUI(BaseSyncDefStage stageModel) : base(stageModel)
        {
            _stageModel = stageModel;
        }

        protected override BaseWizardStage getStageModel()
        {
            return _stageModel;
        }

        public override void initializeFromSyncDef(SyncDefinition mapPartDefinition)
        {
            // Assigned before the base call, so the field is already set while that call runs.
            _mapPartDefinition = mapPartDefinition;
            base.initializeFromSyncDef(mapPartDefinition);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseSyncDefStageUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BaseWizardStageUI";
            this.ResumeLayout(false);
        }
    }
}
