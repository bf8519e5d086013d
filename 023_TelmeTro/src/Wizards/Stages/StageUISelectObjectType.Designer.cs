using System;

namespace TelmeTro.Wizards.Stages
{
    public class StageUISelectObjectType : BaseSyncDefStageUI
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.RadioButton rbtTasks;
        private System.Windows.Forms.RadioButton rbtnCalendar;
        private System.Windows.Forms.RadioButton rbtnIssues;
        private System.Windows.Forms.RadioButton rbntAnnouncements;
        private System.Windows.Forms.RadioButton rbtnLinks;
        private System.Windows.Forms.RadioButton rbtnDocuments;
        private System.Windows.Forms.RadioButton rbtnImages;
        private System.Windows.Forms.RadioButton rbtnCustom;

        public StageUISelectObjectType(BaseSyncDefStage stageModel) : base(stageModel)
        {
            InitializeComponent();
            loadResources();
        }

        private void loadResources()
        {
            rbtnDocuments.Text = TelmeTro.Wiz_SelectListType_Docs;
            rbtTasks.Text = TelmeTro.Wiz_SelectListType_Tasks;
            rbtnCalendar.Text = TelmeTro.Wiz_SelectListType_Calendar;
            rbtnIssues.Text = TelmeTro.Wiz_SelectListType_Issues;
            rbntAnnouncements.Text = TelmeTro.Wiz_SelectListType_Announcements;
            rbtnLinks.Text = TelmeTro.Wiz_SelectListType_Links;
            rbtnImages.Text = TelmeTro.Wiz_SelectListType_Images;
            rbtnCustom.Text = TelmeTro.Wiz_SelectListType_Custom;
        }




        private void rbtTasks_CheckedChanged(object sender, EventArgs e)
        {
            handleDataEntry();
        }

        private void rbtnCalendar_CheckedChanged(object sender, EventArgs e)
        {
            handleDataEntry();
        }

        private void rbtnIssues_CheckedChanged(object sender, EventArgs e)
        {
            handleDataEntry();
        }

        private void rbntAnnouncements_CheckedChanged(object sender, EventArgs e)
        {
            handleDataEntry();
        }

        private void rbtnLinks_CheckedChanged(object sender, EventArgs e)
        {
            handleDataEntry();
        }

        private void rbtnDocuments_CheckedChanged(object sender, EventArgs e)
        {
            handleDataEntry();
        }

        private void rbtnImages_CheckedChanged(object sender, EventArgs e)
        {
            handleDataEntry();
        }

        private void rbtnCustom_CheckedChanged(object sender, EventArgs e)
        {
            handleDataEntry();
        }
        protected override void modelToUI()
        {
            StageSelectObjectTypes stage = _stageModel as StageSelectObjectTypes;

            DraraVan.Connectors.List.ListTypes type = DraraVan.Connectors.List.ListTypes.Unknown;
            if (stage.SyncDefinition.ObjectTypes.Count > 0)
            {
                type = stage.SyncDefinition.ObjectTypes[0];
                selectType(type);
            }
        }

        private void selectType(DraraVan.Connectors.List.ListTypes type)
        {
            switch (type)
            {
                case DraraVan.Connectors.List.ListTypes.Announcements:
                    rbntAnnouncements.Checked = true;
                    break;
                case DraraVan.Connectors.List.ListTypes.Calendar:
                    rbtnCalendar.Checked = true;
                    break;
                case DraraVan.Connectors.List.ListTypes.Documents:
                    rbtnDocuments.Checked = true;
                    break;
                case DraraVan.Connectors.List.ListTypes.Hyperlinks:
                    rbtnLinks.Checked = true;
                    break;
                case DraraVan.Connectors.List.ListTypes.Issues:
                    rbtnIssues.Checked = true;
                    break;
                case DraraVan.Connectors.List.ListTypes.Tasks:
                    rbtTasks.Checked = true;
                    break;
                case DraraVan.Connectors.List.ListTypes.Images:
                    rbtnImages.Checked = true;
                    break;
                case DraraVan.Connectors.List.ListTypes.Generic:
                case DraraVan.Connectors.List.ListTypes.Custom:
                    rbtnCustom.Checked = true;
                    break;
                default:
                    break;
            }
        }

        protected override bool uiToModel()
        {
            DraraVan.Connectors.List.ListTypes type = DraraVan.Connectors.List.ListTypes.Unknown;
            StageSelectObjectTypes stage = _stageModel as StageSelectObjectTypes;

            if (rbntAnnouncements.Checked)
            {
                type = DraraVan.Connectors.List.ListTypes.Announcements;
            }
            else if (rbtnCalendar.Checked)
            {
                type = DraraVan.Connectors.List.ListTypes.Calendar;
            }
            else if (rbtnIssues.Checked)
            {
                type = DraraVan.Connectors.List.ListTypes.Issues;
            }
            else if (rbtnLinks.Checked)
            {
                type = DraraVan.Connectors.List.ListTypes.Hyperlinks;
            }
            else if (rbtTasks.Checked)
            {
                type = DraraVan.Connectors.List.ListTypes.Tasks;
            }
            else if (rbtnDocuments.Checked)
            {
                type = DraraVan.Connectors.List.ListTypes.Documents;
            }
            else if (rbtnImages.Checked)
            {
                type = DraraVan.Connectors.List.ListTypes.Images;
            }
            else if (rbtnCustom.Checked)
            {
                type = DraraVan.Connectors.List.ListTypes.Custom;
            }
            else
            {
                type = DraraVan.Connectors.List.ListTypes.Unknown;
            }

            if (!stage.IsObjectTypeSelected(type))
            {
                stage.ClearObjectTypes();
                stage.AddObjectType(type);
            }

            return true;
        }

        private void StageUISelectObjectType_Load(object sender, EventArgs e)
        {

        }

        public override void initializeFromSyncDef(global::TelmeTro.Data.SyncDefinition mapPartDefinition)
        {
            base.initializeFromSyncDef(mapPartDefinition);
            if (mapPartDefinition != null)
            {
                foreach (DraraVan.Connectors.List.ListTypes type in mapPartDefinition.ObjectTypes)
                {
                    selectType(type);
                }
            }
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
            this.rbtTasks = new System.Windows.Forms.RadioButton();
            this.rbtnCalendar = new System.Windows.Forms.RadioButton();
            this.rbtnIssues = new System.Windows.Forms.RadioButton();
            this.rbntAnnouncements = new System.Windows.Forms.RadioButton();
            this.rbtnLinks = new System.Windows.Forms.RadioButton();
            this.rbtnDocuments = new System.Windows.Forms.RadioButton();
            this.rbtnImages = new System.Windows.Forms.RadioButton();
            this.rbtnCustom = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // rbtTasks
            // 
            this.rbtTasks.AutoSize = true;
            this.rbtTasks.Location = new System.Drawing.Point(27, 48);
            this.rbtTasks.Name = "rbtTasks";
            this.rbtTasks.Size = new System.Drawing.Size(60, 17);
            this.rbtTasks.TabIndex = 1;
            this.rbtTasks.TabStop = true;
            this.rbtTasks.Text = "Tasks[]";
            this.rbtTasks.UseVisualStyleBackColor = true;
            this.rbtTasks.CheckedChanged += new System.EventHandler(this.rbtTasks_CheckedChanged);
            // 
            // rbtnCalendar
            // 
            this.rbtnCalendar.AutoSize = true;
            this.rbtnCalendar.Location = new System.Drawing.Point(27, 80);
            this.rbtnCalendar.Name = "rbtnCalendar";
            this.rbtnCalendar.Size = new System.Drawing.Size(101, 17);
            this.rbtnCalendar.TabIndex = 2;
            this.rbtnCalendar.TabStop = true;
            this.rbtnCalendar.Text = "Calendar Items[]";
            this.rbtnCalendar.UseVisualStyleBackColor = true;
            this.rbtnCalendar.CheckedChanged += new System.EventHandler(this.rbtnCalendar_CheckedChanged);
            // 
            // rbtnIssues
            // 
            this.rbtnIssues.AutoSize = true;
            this.rbtnIssues.Location = new System.Drawing.Point(27, 112);
            this.rbtnIssues.Name = "rbtnIssues";
            this.rbtnIssues.Size = new System.Drawing.Size(61, 17);
            this.rbtnIssues.TabIndex = 3;
            this.rbtnIssues.TabStop = true;
            this.rbtnIssues.Text = "Issues[]";
            this.rbtnIssues.UseVisualStyleBackColor = true;
            this.rbtnIssues.CheckedChanged += new System.EventHandler(this.rbtnIssues_CheckedChanged);
            // 
            // rbntAnnouncements
            // 
            this.rbntAnnouncements.AutoSize = true;
            this.rbntAnnouncements.Location = new System.Drawing.Point(27, 144);
            this.rbntAnnouncements.Name = "rbntAnnouncements";
            this.rbntAnnouncements.Size = new System.Drawing.Size(108, 17);
            this.rbntAnnouncements.TabIndex = 4;
            this.rbntAnnouncements.TabStop = true;
            this.rbntAnnouncements.Text = "Announcements[]";
            this.rbntAnnouncements.UseVisualStyleBackColor = true;
            this.rbntAnnouncements.CheckedChanged += new System.EventHandler(this.rbntAnnouncements_CheckedChanged);
            // 
            // rbtnLinks
            // 
            this.rbtnLinks.AutoSize = true;
            this.rbtnLinks.Location = new System.Drawing.Point(27, 176);
            this.rbtnLinks.Name = "rbtnLinks";
            this.rbtnLinks.Size = new System.Drawing.Size(56, 17);
            this.rbtnLinks.TabIndex = 5;
            this.rbtnLinks.TabStop = true;
            this.rbtnLinks.Text = "Links[]";
            this.rbtnLinks.UseVisualStyleBackColor = true;
            this.rbtnLinks.CheckedChanged += new System.EventHandler(this.rbtnLinks_CheckedChanged);
            // 
            // rbtnDocuments
            // 
            this.rbtnDocuments.AutoSize = true;
            this.rbtnDocuments.Location = new System.Drawing.Point(27, 208);
            this.rbtnDocuments.Name = "rbtnDocuments";
            this.rbtnDocuments.Size = new System.Drawing.Size(85, 17);
            this.rbtnDocuments.TabIndex = 6;
            this.rbtnDocuments.TabStop = true;
            this.rbtnDocuments.Text = "Documents[]";
            this.rbtnDocuments.UseVisualStyleBackColor = true;
            this.rbtnDocuments.CheckedChanged += new System.EventHandler(this.rbtnDocuments_CheckedChanged);
            // 
            // rbtnImages
            // 
            this.rbtnImages.AutoSize = true;
            this.rbtnImages.Location = new System.Drawing.Point(27, 245);
            this.rbtnImages.Name = "rbtnImages";
            this.rbtnImages.Size = new System.Drawing.Size(65, 17);
            this.rbtnImages.TabIndex = 7;
            this.rbtnImages.TabStop = true;
            this.rbtnImages.Text = "Images[]";
            this.rbtnImages.UseVisualStyleBackColor = true;
            this.rbtnImages.CheckedChanged += new System.EventHandler(this.rbtnImages_CheckedChanged);
            // 
            // rbtnCustom
            // 
            this.rbtnCustom.AutoSize = true;
            this.rbtnCustom.Location = new System.Drawing.Point(27, 16);
            this.rbtnCustom.Name = "rbtnCustom";
            this.rbtnCustom.Size = new System.Drawing.Size(57, 17);
            this.rbtnCustom.TabIndex = 0;
            this.rbtnCustom.TabStop = true;
            this.rbtnCustom.Text = "Custom[]";
            this.rbtnCustom.UseVisualStyleBackColor = true;
            this.rbtnCustom.CheckedChanged += new System.EventHandler(this.rbtnCustom_CheckedChanged);
            // 
            // StageUISelectObjectType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbtnCustom);
            this.Controls.Add(this.rbtnImages);
            this.Controls.Add(this.rbtnDocuments);
            this.Controls.Add(this.rbtnLinks);
            this.Controls.Add(this.rbntAnnouncements);
            this.Controls.Add(this.rbtnIssues);
            this.Controls.Add(this.rbtnCalendar);
            this.Controls.Add(this.rbtTasks);
            this.Name = "StageUISelectObjectType";
            this.Size = new System.Drawing.Size(413, 265);
            this.Load += new System.EventHandler(this.StageUISelectObjectType_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
