namespace TelmeTro.Wizards.Stages
{
    partial class StageUIGeneralFilter
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
// PROTECTED REGION ID(Stage_General_Filter_UI_1) ENABLED START
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StageUIGeneralFilter));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainPanel = new System.Windows.Forms.Panel();
            this.filterModifiedOn = new global::TelmeTro.Filter_Components.filterUIDate();
            this.filterCreatedOn = new global::TelmeTro.Filter_Components.filterUIDate();
            this.filterTitle = new global::TelmeTro.Filter_Components.filterUIText();
            this.filterUIKeywordsSimple = new global::TelmeTro.Filter_Components.filterUIKeywordsSimple();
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
            this.mainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mainPanel.Controls.Add(this.filterModifiedOn);
            this.mainPanel.Controls.Add(this.filterCreatedOn);
            this.mainPanel.Controls.Add(this.filterTitle);
            this.mainPanel.Controls.Add(this.filterUIKeywordsSimple);
            this.mainPanel.Controls.Add(this.lblModifiedOnPrompt);
            this.mainPanel.Controls.Add(this.lblCreatedOnPrompt);
            this.mainPanel.Controls.Add(this.lblTitle);
            this.mainPanel.Location = new System.Drawing.Point(4, 3);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(349, 289);
            this.mainPanel.TabIndex = 10;
            // 
            // filterModifiedOn
            // 
            this.filterModifiedOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterModifiedOn.BackColor = System.Drawing.Color.Transparent;
            this.filterModifiedOn.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterModifiedOn.IsNull = true;
            this.filterModifiedOn.Location = new System.Drawing.Point(9, 101);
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
            this.filterCreatedOn.Location = new System.Drawing.Point(9, 60);
            this.filterCreatedOn.Name = "filterCreatedOn";
            this.filterCreatedOn.SharePointField = SPUtils.SPColumnName.Created;
            this.filterCreatedOn.Size = new System.Drawing.Size(325, 25);
            this.filterCreatedOn.TabIndex = 3;
            // 
            // filterTitle
            // 
            this.filterTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterTitle.BackColor = System.Drawing.Color.Transparent;
            this.filterTitle.DefaultComparison = DraraVan.Connectors.Predicate.Comparisons.Like;
            this.filterTitle.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterTitle.Location = new System.Drawing.Point(9, 19);
            this.filterTitle.Name = "filterTitle";
            this.filterTitle.SharePointField = SPUtils.SPColumnName.Title;
            this.filterTitle.Size = new System.Drawing.Size(326, 24);
            this.filterTitle.TabIndex = 1;
            // 
            // filterUIKeywordsSimple
            // 
            this.filterUIKeywordsSimple.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterUIKeywordsSimple.BackColor = System.Drawing.Color.Transparent;
            this.filterUIKeywordsSimple.Delimiter = Utils.KeyWordDelimiter.KeywordsInQuotes;
            this.filterUIKeywordsSimple.DescriptionColumn = SPUtils.SPColumnName.Body;
            this.filterUIKeywordsSimple.InitialConjunction = DraraVan.Connectors.Query.Conjunctions.And;
            this.filterUIKeywordsSimple.Location = new System.Drawing.Point(9, 132);
            this.filterUIKeywordsSimple.Name = "filterUIKeywordsSimple";
            this.filterUIKeywordsSimple.SharePointField = SPUtils.SPColumnName.Unknown;
            this.filterUIKeywordsSimple.Size = new System.Drawing.Size(328, 79);
            this.filterUIKeywordsSimple.TabIndex = 6;
            // 
            // lblModifiedOnPrompt
            // 
            this.lblModifiedOnPrompt.AutoSize = true;
            this.lblModifiedOnPrompt.Location = new System.Drawing.Point(9, 86);
            this.lblModifiedOnPrompt.Name = "lblModifiedOnPrompt";
            this.lblModifiedOnPrompt.Size = new System.Drawing.Size(68, 13);
            this.lblModifiedOnPrompt.TabIndex = 4;
            this.lblModifiedOnPrompt.Text = "Modified on[]";
            this.lblModifiedOnPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCreatedOnPrompt
            // 
            this.lblCreatedOnPrompt.AutoSize = true;
            this.lblCreatedOnPrompt.Location = new System.Drawing.Point(9, 45);
            this.lblCreatedOnPrompt.Name = "lblCreatedOnPrompt";
            this.lblCreatedOnPrompt.Size = new System.Drawing.Size(65, 13);
            this.lblCreatedOnPrompt.TabIndex = 2;
            this.lblCreatedOnPrompt.Text = "Created on[]";
            this.lblCreatedOnPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCreatedOnPrompt.Click += new System.EventHandler(this.lblCreatedOnPrompt_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(9, 4);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(33, 13);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Title[]";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StageUIGeneralFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mainPanel);
            this.Name = "StageUIGeneralFilter";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(391, 265);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);

// PROTECTED REGION END

        }


        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Label lblTitle;
        private global::TelmeTro.Filter_Components.filterUIDate filterCreatedOn;
        private global::TelmeTro.Filter_Components.filterUIText filterTitle;
        private global::TelmeTro.Filter_Components.filterUIDate filterModifiedOn;
        private System.Windows.Forms.Label lblModifiedOnPrompt;
        private System.Windows.Forms.Label lblCreatedOnPrompt;
        private global::TelmeTro.Filter_Components.filterUIKeywordsSimple filterUIKeywordsSimple;
    }
}
