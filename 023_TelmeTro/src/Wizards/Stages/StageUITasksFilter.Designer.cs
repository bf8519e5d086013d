using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelmeTro.Data;
using TelmeTro.Filter_Components;
using OOM = Elnerex.MindManager.Interop;
namespace TelmeTro.Wizards.Stages
{
    /// <summary>
    /// Provides the wizard Userinterface for (Sharepoint) Task filters.
    /// </summary>
    public class StageUITasksFilter : BaseFilterStageUI
    {
        private bool _includeAssignedTo = false;

        private IContainer components;
        private ImageList imageList1;
        private Panel mainPanel;
        private filterUIUser filterAssignedTo;
        private Label lblDuePrompt;
        private filterUIPercentComplete filterUIPercentComplete;
        private filterUIKeywordsSimple filterUIKeywordsSimple;
        private Label lblAssignedTo;
        private filterUIDateAndRange filterDueDate;
        private Label lblPriority;
        private filterUITextSelection filterUITextPriority;
        private Label lblPercentComplete;
        private Label lblCategory;
        private filterUITextSelection filterUICategory;

        /// <summary>
        /// Initializes a new instance of the <see cref="StageUITasksFilter" /> class with the provided data model.
        /// </summary>
        /// <param name="stageModel"></param>
        public StageUITasksFilter(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            InitializeComponent();

            loadResources();

            _listType = DraraVan.Connectors.List.ListTypes.Tasks;

            _retrieveChoicesFromSP = true;
        }

        private void loadResources()
        {
            lblAssignedTo.Text = TelmeTro.Filter_AssignedTo;
            lblDuePrompt.Text = TelmeTro.Filter_Due;
            lblPriority.Text = TelmeTro.FilterPriority_Title;
            lblPercentComplete.Text = TelmeTro.Filter_Complete_Title;
            lblCategory.Text = TelmeTro.Filter_Category;
        }



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [show assigned to filter].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show assigned to filter]; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeAssignedTo
        {
            get
            {
                return _includeAssignedTo;
            }
            set
            {
                _includeAssignedTo = value;
                filterAssignedTo.Enabled = _includeAssignedTo;
                filterAssignedTo.Visible = _includeAssignedTo;
                lblAssignedTo.Visible = _includeAssignedTo;
            }
        }

        #endregion

        #region Overrides

        protected override void modelToUI()
        {
            base.modelToUI();
        }

        protected override void initializeUI()
        {
            base.initializeUI();

            if (!_includeAssignedTo)
            {
                filterAssignedTo.Enabled = false;
                filterAssignedTo.Visible = false;
                mainPanel.Top = -20;
            }
            else
            {
                filterAssignedTo.Enabled = true;
                filterAssignedTo.Visible = true;
                mainPanel.Top = 0;
            }

            _choicesRetriever.ListType = DraraVan.Connectors.List.ListTypes.Tasks;

            filterUITextPriority.NoValueSelection = TelmeTro.Filter_Priority_Any;
            filterUITextPriority.ChoicesRetriever = _choicesRetriever;

            filterUICategory.NoValueSelection = TelmeTro.FilterValue_GeneralAny;
            filterUICategory.ChoicesRetriever = _choicesRetriever;

            _filterControls = new List<IUIFilter>();

            addFilterControl(filterAssignedTo);
            addFilterControl(filterDueDate);
            addFilterControl(filterUITextPriority);
            addFilterControl(filterUIKeywordsSimple);
            addFilterControl(filterUIPercentComplete);
            addFilterControl(filterUICategory);
        }
        #endregion

        private void filterDueDate_Load(object sender, EventArgs e)
        {

        }

        private void lblPriority_Enter(object sender, EventArgs e)
        {
        
        }

        private void lblPriority_ChangeUICues(object sender, UICuesEventArgs e)
        {

        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUITasksFilter));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainPanel = new System.Windows.Forms.Panel();
            this.lblPriority = new System.Windows.Forms.Label();
            this.filterUITextPriority = new global::TelmeTro.Filter_Components.filterUITextSelection();
            this.lblCategory = new System.Windows.Forms.Label();
            this.lblPercentComplete = new System.Windows.Forms.Label();
            this.lblAssignedTo = new System.Windows.Forms.Label();
            this.lblDuePrompt = new System.Windows.Forms.Label();
            this.filterAssignedTo = new global::TelmeTro.Filter_Components.filterUIUser();
            this.filterDueDate = new global::TelmeTro.Filter_Components.filterUIDateAndRange();
            this.filterUIPercentComplete = new global::TelmeTro.Filter_Components.filterUIPercentComplete();
            this.filterUIKeywordsSimple = new global::TelmeTro.Filter_Components.filterUIKeywordsSimple();
            this.filterUICategory = new global::TelmeTro.Filter_Components.filterUITextSelection();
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
            this.mainPanel.Controls.Add(this.lblPriority);
            this.mainPanel.Controls.Add(this.filterUITextPriority);
            this.mainPanel.Controls.Add(this.lblCategory);
            this.mainPanel.Controls.Add(this.lblPercentComplete);
            this.mainPanel.Controls.Add(this.lblAssignedTo);
            this.mainPanel.Controls.Add(this.lblDuePrompt);
            this.mainPanel.Controls.Add(this.filterAssignedTo);
            this.mainPanel.Controls.Add(this.filterDueDate);
            this.mainPanel.Controls.Add(this.filterUIPercentComplete);
            this.mainPanel.Controls.Add(this.filterUIKeywordsSimple);
            this.mainPanel.Controls.Add(this.filterUICategory);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Margin = new System.Windows.Forms.Padding(4);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(415, 420);
            this.mainPanel.TabIndex = 10;
            // 
            // lblPriority
            // 
            this.lblPriority.AutoSize = true;
            this.lblPriority.Location = new System.Drawing.Point(12, 183);
            this.lblPriority.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPriority.Name = "lblPriority";
            this.lblPriority.Size = new System.Drawing.Size(47, 13);
            this.lblPriority.TabIndex = 4;
            this.lblPriority.Text = "Priority:[]";
            this.lblPriority.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPriority.Enter += new System.EventHandler(this.lblPriority_Enter);
            this.lblPriority.ChangeUICues += new System.Windows.Forms.UICuesEventHandler(this.lblPriority_ChangeUICues);
            // 
            // filterUITextPriority
            // 
            this.filterUITextPriority.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUITextPriority.BackColor = System.Drawing.Color.Transparent;
            this.filterUITextPriority.Choices = null;
            this.filterUITextPriority.ChoicesRetriever = null;
            this.filterUITextPriority.Comparison = DraraVan.Connectors.Predicate.Comparisons.Equals;
            this.filterUITextPriority.GetChoicesFromSharePoint = true;
            this.filterUITextPriority.HasMultipleValues = false;
            this.filterUITextPriority.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterUITextPriority.Location = new System.Drawing.Point(9, 207);
            this.filterUITextPriority.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.filterUITextPriority.MaximumSize = new System.Drawing.Size(210, 24);
            this.filterUITextPriority.MultipleValueDelimiter = ",";
            this.filterUITextPriority.Name = "filterUITextPriority";
            this.filterUITextPriority.NoValueSelection = "";
            this.filterUITextPriority.RestrictToList = false;
            this.filterUITextPriority.SharePointField = SPUtils.SPColumnName.Priority;
            this.filterUITextPriority.Size = new System.Drawing.Size(185, 24);
            this.filterUITextPriority.TabIndex = 5;
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new System.Drawing.Point(220, 183);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(58, 13);
            this.lblCategory.TabIndex = 9;
            this.lblCategory.Text = "Category:[]";
            this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPercentComplete
            // 
            this.lblPercentComplete.AutoSize = true;
            this.lblPercentComplete.Location = new System.Drawing.Point(12, 322);
            this.lblPercentComplete.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPercentComplete.Name = "lblPercentComplete";
            this.lblPercentComplete.Size = new System.Drawing.Size(99, 13);
            this.lblPercentComplete.TabIndex = 7;
            this.lblPercentComplete.Text = "Percent complete:[]";
            this.lblPercentComplete.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAssignedTo
            // 
            this.lblAssignedTo.AutoSize = true;
            this.lblAssignedTo.Location = new System.Drawing.Point(12, 5);
            this.lblAssignedTo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 0);
            this.lblAssignedTo.Name = "lblAssignedTo";
            this.lblAssignedTo.Size = new System.Drawing.Size(75, 13);
            this.lblAssignedTo.TabIndex = 0;
            this.lblAssignedTo.Text = "Assigned To:[]";
            this.lblAssignedTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDuePrompt
            // 
            this.lblDuePrompt.AutoSize = true;
            this.lblDuePrompt.Location = new System.Drawing.Point(12, 100);
            this.lblDuePrompt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDuePrompt.Name = "lblDuePrompt";
            this.lblDuePrompt.Size = new System.Drawing.Size(36, 13);
            this.lblDuePrompt.TabIndex = 2;
            this.lblDuePrompt.Text = "Due:[]";
            this.lblDuePrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterAssignedTo
            // 
            this.filterAssignedTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAssignedTo.BackColor = System.Drawing.Color.Transparent;
            this.filterAssignedTo.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterAssignedTo.Location = new System.Drawing.Point(13, 23);
            this.filterAssignedTo.Margin = new System.Windows.Forms.Padding(0);
            this.filterAssignedTo.Name = "filterAssignedTo";
            this.filterAssignedTo.SharePointField = SPUtils.SPColumnName.AssignedTo;
            this.filterAssignedTo.Size = new System.Drawing.Size(387, 75);
            this.filterAssignedTo.TabIndex = 1;
            // 
            // filterDueDate
            // 
            this.filterDueDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDueDate.BackColor = System.Drawing.Color.Transparent;
            this.filterDueDate.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterDueDate.Location = new System.Drawing.Point(13, 118);
            this.filterDueDate.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.filterDueDate.MaximumSize = new System.Drawing.Size(667, 65);
            this.filterDueDate.Name = "filterDueDate";
            this.filterDueDate.SharePointField = SPUtils.SPColumnName.DueDate;
            this.filterDueDate.Size = new System.Drawing.Size(389, 65);
            this.filterDueDate.TabIndex = 3;
            this.filterDueDate.Load += new System.EventHandler(this.filterDueDate_Load);
            // 
            // filterUIPercentComplete
            // 
            this.filterUIPercentComplete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUIPercentComplete.BackColor = System.Drawing.Color.Transparent;
            this.filterUIPercentComplete.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterUIPercentComplete.Location = new System.Drawing.Point(12, 340);
            this.filterUIPercentComplete.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.filterUIPercentComplete.Name = "filterUIPercentComplete";
            this.filterUIPercentComplete.SharePointField = SPUtils.SPColumnName.PercentComplete;
            this.filterUIPercentComplete.Size = new System.Drawing.Size(401, 36);
            this.filterUIPercentComplete.TabIndex = 8;
            // 
            // filterUIKeywordsSimple
            // 
            this.filterUIKeywordsSimple.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUIKeywordsSimple.BackColor = System.Drawing.Color.Transparent;
            this.filterUIKeywordsSimple.Delimiter = Utils.KeyWordDelimiter.KeywordsInQuotes;
            this.filterUIKeywordsSimple.DescriptionColumn = SPUtils.SPColumnName.Body;
            this.filterUIKeywordsSimple.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterUIKeywordsSimple.Location = new System.Drawing.Point(12, 240);
            this.filterUIKeywordsSimple.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.filterUIKeywordsSimple.Name = "filterUIKeywordsSimple";
            this.filterUIKeywordsSimple.SharePointField = SPUtils.SPColumnName.Unknown;
            this.filterUIKeywordsSimple.Size = new System.Drawing.Size(388, 76);
            this.filterUIKeywordsSimple.TabIndex = 6;
            // 
            // filterUICategory
            // 
            this.filterUICategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUICategory.BackColor = System.Drawing.Color.Transparent;
            this.filterUICategory.Choices = null;
            this.filterUICategory.ChoicesRetriever = null;
            this.filterUICategory.Comparison = DraraVan.Connectors.Predicate.Comparisons.Like;
            this.filterUICategory.GetChoicesFromSharePoint = true;
            this.filterUICategory.HasMultipleValues = false;
            this.filterUICategory.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterUICategory.Location = new System.Drawing.Point(220, 207);
            this.filterUICategory.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.filterUICategory.MaximumSize = new System.Drawing.Size(210, 24);
            this.filterUICategory.MultipleValueDelimiter = ",";
            this.filterUICategory.Name = "filterUICategory";
            this.filterUICategory.NoValueSelection = "";
            this.filterUICategory.RestrictToList = false;
            this.filterUICategory.SharePointField = SPUtils.SPColumnName.Categories;
            this.filterUICategory.Size = new System.Drawing.Size(210, 24);
            this.filterUICategory.TabIndex = 10;
            // 
            // StageUITasksFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainPanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "StageUITasksFilter";
            this.Size = new System.Drawing.Size(415, 420);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion



    }
}
