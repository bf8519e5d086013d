/*
 * User control for the list-selection stage, wrapping an SPListSelector and expecting a
 * StageSelectLists model. modelToUI either starts a fresh list retrieval when the model flags a
 * refresh, or reloads the selector from the sync definition's saved site list views and
 * repopulates it. When retrieval finishes, the handler unsubscribes itself and asks the stage to
 * process its automatic step. uiToModel copies the selected views into the sync definition and the
 * selected lists into the stage. Each selection change in the selector is passed on through
 * handleDataEntry.
 */
using TelmeTro.Wizards;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages
{
    public class StageUISelectLists : BaseSyncDefStageUI
    {
        #region fields
        private System.ComponentModel.IContainer components;
        private global::TelmeTro.UI_Components.SPListSelector spListSelector1;
        private Label lblSelectListPrompt;
        #endregion

        #region constructors
        public StageUISelectLists(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            InitializeComponent();
            loadResources();
        }

        private void loadResources()
        {
            this.lblSelectListPrompt.Text = TelmeTro.Wiz_SelectLists_Prompt;
        }
        #endregion

        #region properties
        /// <summary>
        /// Both properties pass straight through to the selector, which holds the selection state.
        /// </summary>
        public List<global::TelmeTro.Data.SPSiteListView> SiteListViews
        { get { return spListSelector1.SelectedSiteListViews; } set { spListSelector1.SelectedSiteListViews = value; } }

        public SortedList<string, DraraVan.Connectors.List> Lists
        { get { return spListSelector1.SelectedLists; } }
        #endregion

        #region overrides
        /// <summary>
        /// Called to update the UI based on the property values from the UI model.
        /// </summary>
        protected override void modelToUI()
        {
            // The cast result is used directly, so this method needs a StageSelectLists model.
            StageSelectLists stage = _stageModel as StageSelectLists;
            if (stage.ListsRefreshRequired)
            {
                spListSelector1.initializeFromSyncDef(_mapPartDefinition);
                spListSelector1.IncludeSubSites = stage.SyncDefinition.IncludeSubSites;
                // Subscribed just before GetLists and removed in the handler, so each refresh gets
                // one completion callback.
                spListSelector1.ListRetrievalFinished += spListSelector1_ListRetrievalFinished;
                spListSelector1.GetLists(stage.SyncDefinition.SiteConnections, stage.ListTypes, stage.SyncDefinition.SiteListViews);
                // Cleared at once so the next modelToUI takes the repopulate branch instead of
                // fetching again.
                stage.ListsRefreshRequired = false;
            }
            else
            {
                // Without a refresh, the saved views are pushed back into the selector before it
                // repopulates its lists.
                spListSelector1.initializeFromSyncDef(_mapPartDefinition);
                spListSelector1.SelectedSiteListViews = stage.SyncDefinition.SiteListViews;
                spListSelector1.RePopulateLists();
            }
        }

        private void spListSelector1_ListRetrievalFinished(object sender)
        {
            // Unsubscribing first keeps handlers from piling up across refreshes and from running
            // on later retrievals.
            spListSelector1.ListRetrievalFinished -= spListSelector1_ListRetrievalFinished;
            _stageModel.ProcessAutoStage();
        }

        protected override bool uiToModel()
        {
            StageSelectLists s = _stageModel as StageSelectLists;
            // Both selections are written back and true is returned unconditionally, so this step
            // never rejects the entered data.
            s.SyncDefinition.SiteListViews = spListSelector1.SelectedSiteListViews;
            s.SelectedLists = spListSelector1.SelectedLists;
            return true;
        }

        protected override void dispose()
        {
            spListSelector1.Dispose();
            base.dispose();
        }
        #endregion

        #region event handlers
        private void spListSelector1_SelectionChanged(object Sender)
        {
            // Forwards every selector change to the base class's data-entry handling.
            handleDataEntry();
        }
        #endregion

        #region designer created code
        protected override void Dispose(bool disposing)
        {
            // spListSelector1 is not created with components, so it is disposed here directly
            // before the container.
            this.spListSelector1.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.spListSelector1 = new global::TelmeTro.UI_Components.SPListSelector();
            this.lblSelectListPrompt = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // spListSelector1
            // 
            this.spListSelector1.BackColor = System.Drawing.Color.Transparent;
            this.spListSelector1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spListSelector1.IncludeSubSites = false;
            this.spListSelector1.Location = new System.Drawing.Point(0, 0);
            this.spListSelector1.Margin = new System.Windows.Forms.Padding(5);
            this.spListSelector1.Name = "spListSelector1";
            this.spListSelector1.Size = new System.Drawing.Size(513, 326);
            this.spListSelector1.TabIndex = 2;
            this.spListSelector1.SelectionChanged += new global::TelmeTro.UI_Components.SPListSelector.SelectionChangedEventHandler(this.spListSelector1_SelectionChanged);
            // 
            // lblSelectListPrompt
            // 
            this.lblSelectListPrompt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblSelectListPrompt.AutoEllipsis = true;
            this.lblSelectListPrompt.Location = new System.Drawing.Point(28, 14);
            this.lblSelectListPrompt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSelectListPrompt.Name = "lblSelectListPrompt";
            this.lblSelectListPrompt.Size = new System.Drawing.Size(445, 25);
            this.lblSelectListPrompt.TabIndex = 1;
            this.lblSelectListPrompt.Text = "Choose which lists you wish to appear in the map.[]";
            // 
            // StageUISelectLists
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.spListSelector1);
            this.Controls.Add(this.lblSelectListPrompt);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "StageUISelectLists";
            this.Size = new System.Drawing.Size(513, 326);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
