/*
 * Lays out a links filter page whose URL, created-on, modified-on and simple keyword filter
 * controls are registered with the base filter stage, which turns them into query predicates and
 * fills them back from the saved query. The constructor builds the designer controls and then
 * replaces the placeholder label texts; initializeUI registers the controls once the base setup
 * has run.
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
    public class StageUILinksFilter : BaseFilterStageUI
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Label lblURL;
        private filterUIDate filterCreatedOn;
        private filterUIText filterUrl;
        private filterUIDate filterModifiedOn;
        private System.Windows.Forms.Label lblModifiedOnPrompt;
        private System.Windows.Forms.Label lblCreatedOnPrompt;
        private filterUIKeywordsSimple filterUIKeywordsSimple;

        public StageUILinksFilter(BaseSyncDefStage stageModel)
            : base(stageModel)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Runs after InitializeComponent because the labels it writes to exist only once that
            // method has created them.
            loadResources();
        }

        private void loadResources()
        {
            lblURL.Text = TelmeTro.Filter_URL;
            lblCreatedOnPrompt.Text = TelmeTro.Filter_CreatedOn;
            lblModifiedOnPrompt.Text = TelmeTro.Filter_ModifiedOn;
        }

        // Sets up initial UI state.
        protected override void initializeUI()
        {
            // Base setup runs first so the choices retriever exists, when one is wanted, before
            // any control is registered.
            base.initializeUI();

            // Link to UI Filters
            _filterControls = new List<IUIFilter>();
            // The fresh list keeps a repeated initializeUI from registering a control twice, and
            // the order here is the order in which predicates are saved into the query and the
            // saved query is loaded back.
            addFilterControl(filterUrl);
            addFilterControl(filterCreatedOn);
            addFilterControl(filterModifiedOn);
            addFilterControl(filterUIKeywordsSimple);
           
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUILinksFilter));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainPanel = new System.Windows.Forms.Panel();
            this.filterModifiedOn = new global::TelmeTro.Filter_Components.filterUIDate();
            this.filterCreatedOn = new global::TelmeTro.Filter_Components.filterUIDate();
            this.filterUrl = new global::TelmeTro.Filter_Components.filterUIText();
            this.filterUIKeywordsSimple = new global::TelmeTro.Filter_Components.filterUIKeywordsSimple();
            this.lblModifiedOnPrompt = new System.Windows.Forms.Label();
            this.lblCreatedOnPrompt = new System.Windows.Forms.Label();
            this.lblURL = new System.Windows.Forms.Label();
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
            this.mainPanel.Controls.Add(this.filterModifiedOn);
            this.mainPanel.Controls.Add(this.filterCreatedOn);
            this.mainPanel.Controls.Add(this.filterUrl);
            this.mainPanel.Controls.Add(this.filterUIKeywordsSimple);
            this.mainPanel.Controls.Add(this.lblModifiedOnPrompt);
            this.mainPanel.Controls.Add(this.lblCreatedOnPrompt);
            this.mainPanel.Controls.Add(this.lblURL);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(359, 265);
            this.mainPanel.TabIndex = 10;
            // 
            // filterModifiedOn
            // 
            this.filterModifiedOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterModifiedOn.BackColor = System.Drawing.Color.Transparent;
            this.filterModifiedOn.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterModifiedOn.IsNull = true;
            this.filterModifiedOn.Location = new System.Drawing.Point(9, 65);
            this.filterModifiedOn.MaximumSize = new System.Drawing.Size(325, 25);
            this.filterModifiedOn.Name = "filterModifiedOn";
            this.filterModifiedOn.SharePointField = SPUtils.SPColumnName.Modified;
            this.filterModifiedOn.Size = new System.Drawing.Size(325, 25);
            this.filterModifiedOn.TabIndex = 5;
            // 
            // filterCreatedOn
            // 
            this.filterCreatedOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterCreatedOn.BackColor = System.Drawing.Color.Transparent;
            this.filterCreatedOn.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterCreatedOn.IsNull = true;
            this.filterCreatedOn.Location = new System.Drawing.Point(9, 19);
            this.filterCreatedOn.MaximumSize = new System.Drawing.Size(325, 25);
            this.filterCreatedOn.Name = "filterCreatedOn";
            this.filterCreatedOn.SharePointField = SPUtils.SPColumnName.Created;
            this.filterCreatedOn.Size = new System.Drawing.Size(325, 25);
            this.filterCreatedOn.TabIndex = 3;
            // 
            // filterUrl
            // 
            this.filterUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUrl.BackColor = System.Drawing.Color.Transparent;
            this.filterUrl.DefaultComparison = DraraVan.Connectors.Predicate.Comparisons.BeginsWith;
            this.filterUrl.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterUrl.Location = new System.Drawing.Point(44, 235);
            this.filterUrl.Name = "filterUrl";
            this.filterUrl.SharePointField = SPUtils.SPColumnName.URL;
            this.filterUrl.Size = new System.Drawing.Size(253, 24);
            this.filterUrl.TabIndex = 1;
            this.filterUrl.Visible = false;
            // 
            // filterUIKeywordsSimple
            // 
            this.filterUIKeywordsSimple.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUIKeywordsSimple.BackColor = System.Drawing.Color.Transparent;
            this.filterUIKeywordsSimple.Delimiter = Utils.KeyWordDelimiter.KeywordsInQuotes;
            this.filterUIKeywordsSimple.DescriptionColumn = SPUtils.SPColumnName.Body;
            this.filterUIKeywordsSimple.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterUIKeywordsSimple.Location = new System.Drawing.Point(9, 98);
            this.filterUIKeywordsSimple.Name = "filterUIKeywordsSimple";
            this.filterUIKeywordsSimple.SharePointField = SPUtils.SPColumnName.Unknown;
            this.filterUIKeywordsSimple.Size = new System.Drawing.Size(328, 77);
            this.filterUIKeywordsSimple.TabIndex = 6;
            // 
            // lblModifiedOnPrompt
            // 
            this.lblModifiedOnPrompt.AutoSize = true;
            this.lblModifiedOnPrompt.Location = new System.Drawing.Point(9, 49);
            this.lblModifiedOnPrompt.Name = "lblModifiedOnPrompt";
            this.lblModifiedOnPrompt.Size = new System.Drawing.Size(68, 13);
            this.lblModifiedOnPrompt.TabIndex = 4;
            this.lblModifiedOnPrompt.Text = "Modified on[]";
            this.lblModifiedOnPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCreatedOnPrompt
            // 
            this.lblCreatedOnPrompt.AutoSize = true;
            this.lblCreatedOnPrompt.Location = new System.Drawing.Point(9, 4);
            this.lblCreatedOnPrompt.Name = "lblCreatedOnPrompt";
            this.lblCreatedOnPrompt.Size = new System.Drawing.Size(65, 13);
            this.lblCreatedOnPrompt.TabIndex = 2;
            this.lblCreatedOnPrompt.Text = "Created on[]";
            this.lblCreatedOnPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblURL
            // 
            this.lblURL.AutoSize = true;
            this.lblURL.Location = new System.Drawing.Point(13, 240);
            this.lblURL.Name = "lblURL";
            this.lblURL.Size = new System.Drawing.Size(35, 13);
            this.lblURL.TabIndex = 0;
            this.lblURL.Text = "URL[]";
            this.lblURL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblURL.Visible = false;
            // 
            // StageUILinksFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainPanel);
            this.Name = "StageUILinksFilter";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(359, 265);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
