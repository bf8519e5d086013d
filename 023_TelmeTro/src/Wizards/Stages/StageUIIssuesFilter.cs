/*
 * Builds the filter panel for issues and tasks, with status, priority and category selections, an
 * assigned-to user picker, a due-date range and keywords. The constructor localizes the labels and
 * marks choices as coming from SharePoint. IncludeAssignedTo, set from outside, shows or hides the
 * assigned-to filter. initializeUI reapplies that flag, shifts mainPanel to match and gives the
 * three selection controls the shared _choicesRetriever. It then registers all six filter controls
 * with addFilterControl. No change handlers are wired here.
 */
using TelmeTro.Filter_Components;
using static DraraVan.Connectors.List;
using static DraraVan.Connectors.Predicate;
using static DraraVan.Connectors.Query;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelmeTro.Wizards.Stages {
    /// <summary>
    /// This UI lets the user set filter options for retrieving Issues and Tasks.
    /// </summary>
    public class StageUIIssuesFilter : BaseFilterStageUI {
        /// <summary>
        /// Defaults to false, so the assigned-to filter is hidden unless the setter is called with
        /// true.
        /// </summary>
        private bool    _includeAssignedTo;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel mainPanel;
        private global::TelmeTro.Filter_Components.filterUIUser filterAssignedTo;
        private System.Windows.Forms.Label lblDuePrompt;
        private global::TelmeTro.Filter_Components.filterUIKeywordsSimple filterUIKeywordsSimple;
        private System.Windows.Forms.Label lblAssignedTo;
        private global::TelmeTro.Filter_Components.filterUIDateAndRange filterDueDate;
        private System.Windows.Forms.Label lblStatus;
        private global::TelmeTro.Filter_Components.filterUITextSelection filterUITextStatus;
        private System.Windows.Forms.Label lblPriority;
        private global::TelmeTro.Filter_Components.filterUITextSelection filterUITextPriority;
        private System.Windows.Forms.Label lblCategory;
        private global::TelmeTro.Filter_Components.filterUITextSelection filterUICategory;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="stageModel"></param>
        public StageUIIssuesFilter(BaseSyncDefStage stageModel) : base(stageModel) {
            this.InitializeComponent();
            loadResources();
            _listType = ListTypes.Issues;
            // Status, priority and category lists are filled through _choicesRetriever, which
            // initializeUI hands to each of those controls.
            _retrieveChoicesFromSP = true;
        }

        /// <summary>
        /// Sets the localized strings for this UI.
        /// </summary>
        private void loadResources() {
            this.lblAssignedTo.Text = TelmeTro.Filter_AssignedTo;
            this.lblDuePrompt.Text  = TelmeTro.Filter_Due;
            this.lblStatus.Text     = TelmeTro.Filter_Status;
            this.lblPriority.Text   = TelmeTro.FilterPriority_Title;
            this.lblCategory.Text   = TelmeTro.Filter_Category;
        }

        /// <summary>
        /// Adds nothing to the base behaviour; it only delegates.
        /// </summary>
        protected override void modelToUI() {
            base.modelToUI();
        }

        /// <summary>
        /// Flag indicating whether to include assigned to filter. Note this is currently set
        /// by the host so that it is visibile if the download is a "to MindManager" sync definition
        /// and is not visible otherwise. The Assigned to filter is only visible for issues and tasks
        /// and it represents the SharePoint user the tasks/issues are assigned to. Filtering by that
        /// wouldn't make sense when downloading to SharePoint (you wouldn't download tasks and/or 
        /// issues assigned to one user and upload them as tasks and issues assigned to another user).
        /// </summary>
        public bool IncludeAssignedTo {
            get { return _includeAssignedTo; }
            // Takes effect at once on the control and its label. initializeUI reads the same field
            // again later.
            set { 
                _includeAssignedTo        = value;
                this.filterAssignedTo.Enabled = this._includeAssignedTo;
                this.filterAssignedTo.Visible = this._includeAssignedTo;
                this.lblAssignedTo.Visible    = this._includeAssignedTo;
            }
        }

        protected override void initializeUI() {
            base.initializeUI();

            // Without assigned-to, the panel moves up 20 px. For example, filterDueDate at y=95
            // then shows at y=75.
            if (_includeAssignedTo == false) {
                this.filterAssignedTo.Enabled = false;
                this.filterAssignedTo.Visible = false;
                // adjust the Y position so the first filter that shows (status dropdown) is in the same position as when the assigned to is visible.
                this.mainPanel.Top = -20;
            } else {
                this.filterAssignedTo.Enabled = true;
                this.filterAssignedTo.Visible = true;
                // Make sure the panel is at the default Y position.
                this.mainPanel.Top = 0;
            }

            // Starts a new registration list so repeated initializeUI calls do not accumulate
            // controls.
            _filterControls = new List<IUIFilter>();

            this.filterUITextStatus.NoValueSelection = TelmeTro.FilterValue_GeneralAny;
            // InitializeComponent left ChoicesRetriever null, so the selection controls get their
            // retriever only from this point on.
            this.filterUITextStatus.ChoicesRetriever = _choicesRetriever;

            this.filterUICategory.NoValueSelection = TelmeTro.FilterValue_GeneralAny;
            this.filterUICategory.ChoicesRetriever = _choicesRetriever;

            this.filterUITextPriority.NoValueSelection = TelmeTro.Filter_Priority_Any;
            this.filterUITextPriority.ChoicesRetriever = _choicesRetriever;

            // The three selection controls share this one retriever object, so this ListType
            // applies to all of them.
            _choicesRetriever.ListType = ListTypes.Issues;

            addFilterControl(this.filterUITextStatus);
            // Registered whatever IncludeAssignedTo is. When hidden, the control stays in the list
            // but is disabled.
            addFilterControl(this.filterAssignedTo);
            addFilterControl(this.filterDueDate);
            addFilterControl(this.filterUITextPriority);
            addFilterControl(this.filterUICategory);
            addFilterControl(this.filterUIKeywordsSimple);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The components container owns imageList1, so it is released only on an explicit
            // dispose.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Choices lists are loaded from resources, ChoicesRetriever stays null until
        /// initializeUI, and the bracketed label texts are overwritten by loadResources.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUIIssuesFilter));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainPanel = new System.Windows.Forms.Panel();
            this.filterUITextPriority = new global::TelmeTro.Filter_Components.filterUITextSelection();
            this.filterUICategory = new global::TelmeTro.Filter_Components.filterUITextSelection();
            this.filterUITextStatus = new global::TelmeTro.Filter_Components.filterUITextSelection();
            this.lblAssignedTo = new System.Windows.Forms.Label();
            this.lblPriority = new System.Windows.Forms.Label();
            this.lblCategory = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.filterAssignedTo = new global::TelmeTro.Filter_Components.filterUIUser();
            this.filterDueDate = new global::TelmeTro.Filter_Components.filterUIDateAndRange();
            this.filterUIKeywordsSimple = new global::TelmeTro.Filter_Components.filterUIKeywordsSimple();
            this.lblDuePrompt = new System.Windows.Forms.Label();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "MMPriority1.bmp");
            this.imageList1.Images.SetKeyName(1, "MMPriority2.bmp");
            this.imageList1.Images.SetKeyName(2, "MMPriority3.bmp");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.filterUITextPriority);
            this.mainPanel.Controls.Add(this.filterUICategory);
            this.mainPanel.Controls.Add(this.filterUITextStatus);
            this.mainPanel.Controls.Add(this.lblAssignedTo);
            this.mainPanel.Controls.Add(this.lblPriority);
            this.mainPanel.Controls.Add(this.lblCategory);
            this.mainPanel.Controls.Add(this.lblStatus);
            this.mainPanel.Controls.Add(this.filterAssignedTo);
            this.mainPanel.Controls.Add(this.filterDueDate);
            this.mainPanel.Controls.Add(this.filterUIKeywordsSimple);
            this.mainPanel.Controls.Add(this.lblDuePrompt);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(423, 373);
            this.mainPanel.TabIndex = 10;
            // 
            // filterUITextPriority
            // 
            this.filterUITextPriority.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUITextPriority.BackColor = System.Drawing.Color.Transparent;
            this.filterUITextPriority.Choices = ((System.Collections.Generic.List<string>)(resources.GetObject("filterUITextPriority.Choices")));
            this.filterUITextPriority.ChoicesRetriever = null;
            this.filterUITextPriority.Comparison = DraraVan.Connectors.Predicate.Comparisons.Equals;
            this.filterUITextPriority.GetChoicesFromSharePoint = true;
            this.filterUITextPriority.HasMultipleValues = false;
            this.filterUITextPriority.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterUITextPriority.Location = new System.Drawing.Point(9, 169);
            this.filterUITextPriority.MaximumSize = new System.Drawing.Size(210, 24);
            this.filterUITextPriority.MultipleValueDelimiter = ",";
            this.filterUITextPriority.Name = "filterUITextPriority";
            this.filterUITextPriority.NoValueSelection = "";
            this.filterUITextPriority.RestrictToList = false;
            this.filterUITextPriority.SharePointField = SPUtils.SPColumnName.Priority;
            this.filterUITextPriority.Size = new System.Drawing.Size(210, 24);
            this.filterUITextPriority.TabIndex = 5;
            // 
            // filterUICategory
            // 
            this.filterUICategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUICategory.BackColor = System.Drawing.Color.Transparent;
            this.filterUICategory.Choices = ((System.Collections.Generic.List<string>)(resources.GetObject("filterUICategory.Choices")));
            this.filterUICategory.ChoicesRetriever = null;
            this.filterUICategory.Comparison = DraraVan.Connectors.Predicate.Comparisons.Like;
            this.filterUICategory.GetChoicesFromSharePoint = true;
            this.filterUICategory.HasMultipleValues = false;
            this.filterUICategory.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterUICategory.Location = new System.Drawing.Point(9, 334);
            this.filterUICategory.MaximumSize = new System.Drawing.Size(210, 24);
            this.filterUICategory.MultipleValueDelimiter = ",";
            this.filterUICategory.Name = "filterUICategory";
            this.filterUICategory.NoValueSelection = "";
            this.filterUICategory.RestrictToList = false;
            this.filterUICategory.SharePointField = SPUtils.SPColumnName.Category;
            this.filterUICategory.Size = new System.Drawing.Size(210, 24);
            this.filterUICategory.TabIndex = 10;
            // 
            // filterUITextStatus
            // 
            this.filterUITextStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUITextStatus.BackColor = System.Drawing.Color.Transparent;
            this.filterUITextStatus.Choices = ((System.Collections.Generic.List<string>)(resources.GetObject("filterUITextStatus.Choices")));
            this.filterUITextStatus.ChoicesRetriever = null;
            this.filterUITextStatus.Comparison = DraraVan.Connectors.Predicate.Comparisons.Equals;
            this.filterUITextStatus.GetChoicesFromSharePoint = true;
            this.filterUITextStatus.HasMultipleValues = false;
            this.filterUITextStatus.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterUITextStatus.Location = new System.Drawing.Point(9, 293);
            this.filterUITextStatus.MaximumSize = new System.Drawing.Size(210, 24);
            this.filterUITextStatus.MultipleValueDelimiter = ",";
            this.filterUITextStatus.Name = "filterUITextStatus";
            this.filterUITextStatus.NoValueSelection = "";
            this.filterUITextStatus.RestrictToList = false;
            this.filterUITextStatus.SharePointField = SPUtils.SPColumnName.Status;
            this.filterUITextStatus.Size = new System.Drawing.Size(210, 24);
            this.filterUITextStatus.TabIndex = 8;
            // 
            // lblAssignedTo
            // 
            this.lblAssignedTo.AutoSize = true;
            this.lblAssignedTo.Location = new System.Drawing.Point(9, 4);
            this.lblAssignedTo.Name = "lblAssignedTo";
            this.lblAssignedTo.Size = new System.Drawing.Size(75, 13);
            this.lblAssignedTo.TabIndex = 0;
            this.lblAssignedTo.Text = "Assigned To:[]";
            this.lblAssignedTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPriority
            // 
            this.lblPriority.AutoSize = true;
            this.lblPriority.Location = new System.Drawing.Point(9, 151);
            this.lblPriority.Name = "lblPriority";
            this.lblPriority.Size = new System.Drawing.Size(47, 13);
            this.lblPriority.TabIndex = 4;
            this.lblPriority.Text = "Priority:[]";
            this.lblPriority.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new System.Drawing.Point(9, 318);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(58, 13);
            this.lblCategory.TabIndex = 9;
            this.lblCategory.Text = "Category:[]";
            this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(9, 276);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(46, 13);
            this.lblStatus.TabIndex = 7;
            this.lblStatus.Text = "Status:[]";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterAssignedTo
            // 
            this.filterAssignedTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAssignedTo.BackColor = System.Drawing.Color.Transparent;
            this.filterAssignedTo.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterAssignedTo.Location = new System.Drawing.Point(10, 19);
            this.filterAssignedTo.Margin = new System.Windows.Forms.Padding(0);
            this.filterAssignedTo.Name = "filterAssignedTo";
            this.filterAssignedTo.SharePointField = SPUtils.SPColumnName.AssignedTo;
            this.filterAssignedTo.Size = new System.Drawing.Size(400, 63);
            this.filterAssignedTo.TabIndex = 1;
            // 
            // filterDueDate
            // 
            this.filterDueDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDueDate.BackColor = System.Drawing.Color.Transparent;
            this.filterDueDate.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterDueDate.Location = new System.Drawing.Point(10, 95);
            this.filterDueDate.MaximumSize = new System.Drawing.Size(400, 53);
            this.filterDueDate.Name = "filterDueDate";
            this.filterDueDate.SharePointField = SPUtils.SPColumnName.DueDate;
            this.filterDueDate.Size = new System.Drawing.Size(400, 53);
            this.filterDueDate.TabIndex = 3;
            // 
            // filterUIKeywordsSimple
            // 
            this.filterUIKeywordsSimple.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUIKeywordsSimple.BackColor = System.Drawing.Color.Transparent;
            this.filterUIKeywordsSimple.Delimiter = Utils.KeyWordDelimiter.KeywordsInQuotes;
            this.filterUIKeywordsSimple.DescriptionColumn = SPUtils.SPColumnName.Body;
            this.filterUIKeywordsSimple.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.Begin;
            this.filterUIKeywordsSimple.Location = new System.Drawing.Point(9, 194);
            this.filterUIKeywordsSimple.Name = "filterUIKeywordsSimple";
            this.filterUIKeywordsSimple.SharePointField = SPUtils.SPColumnName.Unknown;
            this.filterUIKeywordsSimple.Size = new System.Drawing.Size(398, 78);
            this.filterUIKeywordsSimple.TabIndex = 6;
            // 
            // lblDuePrompt
            // 
            this.lblDuePrompt.AutoSize = true;
            this.lblDuePrompt.Location = new System.Drawing.Point(9, 80);
            this.lblDuePrompt.Name = "lblDuePrompt";
            this.lblDuePrompt.Size = new System.Drawing.Size(36, 13);
            this.lblDuePrompt.TabIndex = 2;
            this.lblDuePrompt.Text = "Due:[]";
            this.lblDuePrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StageUIIssuesFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainPanel);
            this.Name = "StageUIIssuesFilter";
            this.Size = new System.Drawing.Size(423, 373);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
