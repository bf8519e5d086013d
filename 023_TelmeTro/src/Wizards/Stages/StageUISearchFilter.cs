/*
 * Lays out a search filter page with title, created-on, modified-on and include/exclude keyword
 * filter controls, registered with the base filter stage that saves them into and loads them from
 * the query. Edits to the title or include keywords recheck whether any enabled control holds a
 * filter and push that flag to the owning StageDefineFilter through FilterDefined. The exclude
 * keywords box follows the include box: it is enabled only while the include text is non-blank and
 * is emptied when that text becomes blank.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static DraraVan.Connectors.List;
using static DraraVan.Connectors.Query;
using static DraraVan.Connectors.Predicate;

using TelmeTro.Filter_Components;
using TelmeTro.Wizards.Stages;

namespace TelmeTro.Wizards.Stages
{
    public class StageUISearchFilter : BaseFilterStageUI
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Label lblTitle;
        private filterUIDate filterCreatedOn;
        private filterUIText filterTitle;
        private filterUIDate filterModifiedOn;
        private System.Windows.Forms.Label lblModifiedOnPrompt;
        private System.Windows.Forms.Label lblCreatedOnPrompt;
        private System.Windows.Forms.Label lblExcludeKeywords;
        private System.Windows.Forms.Label lblIncludeKeywords;
        /// <summary>
        /// Starts disabled from the designer code; only the include keywords handler turns it on.
        /// </summary>
        private filterUIKeywordFreeForm filterExcludeKeywords;
        private filterUIKeywordFreeForm filterIncludeKeywords;
        private System.Windows.Forms.Label lblKeywordInstructions;


        public StageUISearchFilter(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();


            // Must follow InitializeComponent, which creates the labels whose placeholder texts
            // are replaced here.
            loadResources();
        }

        private void loadResources()
        {
            lblTitle.Text = TelmeTro.Filter_Title;
            lblModifiedOnPrompt.Text = TelmeTro.Filter_ModifiedOn;
            lblCreatedOnPrompt.Text = TelmeTro.Filter_CreatedOn;

            lblIncludeKeywords.Text = TelmeTro.Filter_IncludeKeywords;
            lblExcludeKeywords.Text = TelmeTro.Filter_ExcludeKeywords;
            lblKeywordInstructions.Text = TelmeTro.Wiz_ContentSearch_KeywordInstructions;
        }




        // Sets up initial UI state.
        protected override void initializeUI()
        {
            // Base setup runs first so any choices retriever is created before controls are
            // registered.
            base.initializeUI();

            // Link to UI Elements
            _filterControls = new List<IUIFilter>();
            // Handlers are attached here rather than in the designer code, so they fire only once
            // initializeUI has run.
            filterTitle.TextValChanged += filterTitle_TextValChanged;
            // Title matching becomes BeginsWith, replacing the Equals comparison that
            // InitializeComponent assigns.
            filterTitle.DefaultComparison = Comparisons.BeginsWith;
            addFilterControl(filterTitle);
            addFilterControl(filterCreatedOn);
            addFilterControl(filterModifiedOn);

            filterIncludeKeywords.TextValChanged += filterIncludeKeywords_TextValChanged;
            addFilterControl(filterIncludeKeywords);
            addFilterControl(filterExcludeKeywords);
           
        }

        void filterTitle_TextValChanged(object sender, EventArgs e, string currentVal)
        {
            checkForFilter();

        }

        void filterIncludeKeywords_TextValChanged(object sender, EventArgs e, string currentVal)
        {
            // Whitespace counts as blank: an include value of "  " trims to empty, so en is false
            // and the exclude box is cleared and disabled.
            bool en = !Utils.IsBlank(currentVal.Trim());
            lblExcludeKeywords.Enabled = en;
            if (!en)
            {
                // Clears the exclude keywords first so none remain once the include keywords are
                // gone.
                filterExcludeKeywords.TextValue = "";
            }
            filterExcludeKeywords.Enabled = en;
            // Rechecked after the exclude box changes so hasFilter sees its new state.
            checkForFilter();
           
        }

        /// <summary>
        /// Called when something in this UI gets changed that might result 
        /// in a filter.  Notifies our owning stage.
        /// </summary>
        private void checkForFilter()
        {
            // Update our ctrl to let it know that something's changed.
            (StageModel as StageDefineFilter).FilterDefined = hasFilter();
        }

        /// <summary>
        /// Determines if this UI has any Filter UI elements that have data.
        /// </summary>
        /// <returns>true if the UI for this stage has any widgets in use.</returns>
        private bool hasFilter()
        {
            // Uses the same IsEnabled and HasFilter test as the base applyFilterControlsToQuery
            // and stops at the first match; with no registered controls the result is false.
            bool filter = false;

            // Check our Filter Controls to see if they have something.
            foreach (IUIFilter ctrl in _filterControls)
            {
                if (ctrl.IsEnabled && ctrl.HasFilter)
                {
                    filter = true;
                    break;
                }
            }
            return filter;
        }

        /// <summary>
        /// These empty handlers are wired in InitializeComponent, so removing one means removing
        /// its event hookup there too.
        /// </summary>
        private void lblTitle_Click(object sender, EventArgs e)
        {

        }

        private void lblKeywordInstructions_Click(object sender, EventArgs e)
        {

        }

        private void filterIncludeKeywords_Load(object sender, EventArgs e)
        {

        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUISearchFilter));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainPanel = new System.Windows.Forms.Panel();
            this.lblKeywordInstructions = new System.Windows.Forms.Label();
            this.filterExcludeKeywords = new global::TelmeTro.Filter_Components.filterUIKeywordFreeForm();
            this.filterIncludeKeywords = new global::TelmeTro.Filter_Components.filterUIKeywordFreeForm();
            this.lblExcludeKeywords = new System.Windows.Forms.Label();
            this.lblIncludeKeywords = new System.Windows.Forms.Label();
            this.filterModifiedOn = new global::TelmeTro.Filter_Components.filterUIDate();
            this.filterCreatedOn = new global::TelmeTro.Filter_Components.filterUIDate();
            this.filterTitle = new global::TelmeTro.Filter_Components.filterUIText();
            this.lblModifiedOnPrompt = new System.Windows.Forms.Label();
            this.lblCreatedOnPrompt = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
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
            this.mainPanel.Controls.Add(this.lblKeywordInstructions);
            this.mainPanel.Controls.Add(this.filterExcludeKeywords);
            this.mainPanel.Controls.Add(this.filterIncludeKeywords);
            this.mainPanel.Controls.Add(this.lblExcludeKeywords);
            this.mainPanel.Controls.Add(this.lblIncludeKeywords);
            this.mainPanel.Controls.Add(this.filterModifiedOn);
            this.mainPanel.Controls.Add(this.filterCreatedOn);
            this.mainPanel.Controls.Add(this.filterTitle);
            this.mainPanel.Controls.Add(this.lblModifiedOnPrompt);
            this.mainPanel.Controls.Add(this.lblCreatedOnPrompt);
            this.mainPanel.Controls.Add(this.lblTitle);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(394, 265);
            this.mainPanel.TabIndex = 10;
            // 
            // lblKeywordInstructions
            // 
            this.lblKeywordInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblKeywordInstructions.Location = new System.Drawing.Point(9, 133);
            this.lblKeywordInstructions.Name = "lblKeywordInstructions";
            this.lblKeywordInstructions.Size = new System.Drawing.Size(357, 48);
            this.lblKeywordInstructions.TabIndex = 11;
            this.lblKeywordInstructions.Text = "<Placeholder for keyword instructions>[]";
            this.lblKeywordInstructions.Click += new System.EventHandler(this.lblKeywordInstructions_Click);
            // 
            // filterExcludeKeywords
            // 
            this.filterExcludeKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterExcludeKeywords.BackColor = System.Drawing.Color.Transparent;
            this.filterExcludeKeywords.Delimiter = Utils.KeyWordDelimiter.KeywordsInQuotes;
            this.filterExcludeKeywords.Enabled = false;
            this.filterExcludeKeywords.ExcludeKeywords = true;
            this.filterExcludeKeywords.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterExcludeKeywords.Location = new System.Drawing.Point(9, 108);
            this.filterExcludeKeywords.Name = "filterExcludeKeywords";
            this.filterExcludeKeywords.SharePointField = SPUtils.SPColumnName.Unknown;
            this.filterExcludeKeywords.Size = new System.Drawing.Size(358, 23);
            this.filterExcludeKeywords.TabIndex = 10;
            this.filterExcludeKeywords.TextValue = "";
            // 
            // filterIncludeKeywords
            // 
            this.filterIncludeKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterIncludeKeywords.BackColor = System.Drawing.Color.Transparent;
            this.filterIncludeKeywords.Delimiter = Utils.KeyWordDelimiter.KeywordsInQuotes;
            this.filterIncludeKeywords.ExcludeKeywords = false;
            this.filterIncludeKeywords.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterIncludeKeywords.Location = new System.Drawing.Point(9, 66);
            this.filterIncludeKeywords.Name = "filterIncludeKeywords";
            this.filterIncludeKeywords.SharePointField = SPUtils.SPColumnName.Unknown;
            this.filterIncludeKeywords.Size = new System.Drawing.Size(358, 23);
            this.filterIncludeKeywords.TabIndex = 9;
            this.filterIncludeKeywords.TextValue = "";
            this.filterIncludeKeywords.Load += new System.EventHandler(this.filterIncludeKeywords_Load);
            // 
            // lblExcludeKeywords
            // 
            this.lblExcludeKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExcludeKeywords.AutoSize = true;
            this.lblExcludeKeywords.Location = new System.Drawing.Point(9, 92);
            this.lblExcludeKeywords.Name = "lblExcludeKeywords";
            this.lblExcludeKeywords.Size = new System.Drawing.Size(59, 13);
            this.lblExcludeKeywords.TabIndex = 8;
            this.lblExcludeKeywords.Text = "Excludes[]:";
            this.lblExcludeKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblIncludeKeywords
            // 
            this.lblIncludeKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblIncludeKeywords.AutoSize = true;
            this.lblIncludeKeywords.Location = new System.Drawing.Point(9, 48);
            this.lblIncludeKeywords.Name = "lblIncludeKeywords";
            this.lblIncludeKeywords.Size = new System.Drawing.Size(56, 13);
            this.lblIncludeKeywords.TabIndex = 6;
            this.lblIncludeKeywords.Text = "Includes:[]";
            this.lblIncludeKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterModifiedOn
            // 
            this.filterModifiedOn.BackColor = System.Drawing.Color.Transparent;
            this.filterModifiedOn.Enabled = false;
            this.filterModifiedOn.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterModifiedOn.IsNull = true;
            this.filterModifiedOn.Location = new System.Drawing.Point(81, 250);
            this.filterModifiedOn.Name = "filterModifiedOn";
            this.filterModifiedOn.SharePointField = SPUtils.SPColumnName.Modified;
            this.filterModifiedOn.Size = new System.Drawing.Size(288, 25);
            this.filterModifiedOn.TabIndex = 5;
            this.filterModifiedOn.Visible = false;
            // 
            // filterCreatedOn
            // 
            this.filterCreatedOn.BackColor = System.Drawing.Color.Transparent;
            this.filterCreatedOn.Enabled = false;
            this.filterCreatedOn.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterCreatedOn.IsNull = true;
            this.filterCreatedOn.Location = new System.Drawing.Point(81, 219);
            this.filterCreatedOn.Name = "filterCreatedOn";
            this.filterCreatedOn.SharePointField = SPUtils.SPColumnName.Created;
            this.filterCreatedOn.Size = new System.Drawing.Size(288, 25);
            this.filterCreatedOn.TabIndex = 3;
            this.filterCreatedOn.Visible = false;
            // 
            // filterTitle
            // 
            this.filterTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterTitle.BackColor = System.Drawing.Color.Transparent;
            this.filterTitle.DefaultComparison = DraraVan.Connectors.Predicate.Comparisons.Equals;
            this.filterTitle.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterTitle.Location = new System.Drawing.Point(8, 18);
            this.filterTitle.Name = "filterTitle";
            this.filterTitle.SharePointField = SPUtils.SPColumnName.Title;
            this.filterTitle.Size = new System.Drawing.Size(361, 24);
            this.filterTitle.TabIndex = 1;
            // 
            // lblModifiedOnPrompt
            // 
            this.lblModifiedOnPrompt.Enabled = false;
            this.lblModifiedOnPrompt.Location = new System.Drawing.Point(9, 255);
            this.lblModifiedOnPrompt.Name = "lblModifiedOnPrompt";
            this.lblModifiedOnPrompt.Size = new System.Drawing.Size(72, 13);
            this.lblModifiedOnPrompt.TabIndex = 4;
            this.lblModifiedOnPrompt.Text = "Modified on[]";
            this.lblModifiedOnPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblModifiedOnPrompt.Visible = false;
            // 
            // lblCreatedOnPrompt
            // 
            this.lblCreatedOnPrompt.Enabled = false;
            this.lblCreatedOnPrompt.Location = new System.Drawing.Point(9, 223);
            this.lblCreatedOnPrompt.Name = "lblCreatedOnPrompt";
            this.lblCreatedOnPrompt.Size = new System.Drawing.Size(72, 13);
            this.lblCreatedOnPrompt.TabIndex = 2;
            this.lblCreatedOnPrompt.Text = "Created on[]";
            this.lblCreatedOnPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblCreatedOnPrompt.Visible = false;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(9, 4);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(33, 13);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Title[]";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.Click += new System.EventHandler(this.lblTitle_Click);
            // 
            // StageUISearchFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainPanel);
            this.Name = "StageUISearchFilter";
            this.Size = new System.Drawing.Size(394, 265);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
