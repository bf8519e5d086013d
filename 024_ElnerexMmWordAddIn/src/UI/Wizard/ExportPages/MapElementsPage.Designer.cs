namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    partial class MapElementsPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapElementsPage));
            this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_headerLabel = new System.Windows.Forms.Label();
            this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_allMapElementsButton = new System.Windows.Forms.RadioButton();
            this.m_noneMapElementsButton = new System.Windows.Forms.RadioButton();
            this.m_selectedMapElementsButton = new System.Windows.Forms.RadioButton();
            this.m_mapElementsPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_floatingTopicsBox = new System.Windows.Forms.CheckBox();
            this.m_calloutsBox = new System.Windows.Forms.CheckBox();
            this.m_relationshipsBox = new System.Windows.Forms.CheckBox();
            this.m_notesBox = new System.Windows.Forms.CheckBox();
            this.m_linksBox = new System.Windows.Forms.CheckBox();
            this.m_commentsBox = new System.Windows.Forms.CheckBox();
            this.m_imagesBox = new System.Windows.Forms.CheckBox();
            this.m_headerPanel.SuspendLayout();
            this.m_contentPanel.SuspendLayout();
            this.m_mapElementsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
            this.m_headerPanel.Controls.Add(this.m_headerLabel);
            this.m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
            this.m_headerLabel.Name = "m_headerLabel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
            this.m_contentPanel.Controls.Add(this.m_allMapElementsButton, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_noneMapElementsButton, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_selectedMapElementsButton, 0, 2);
            this.m_contentPanel.Controls.Add(this.m_mapElementsPanel, 0, 3);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // m_allMapElementsButton
            // 
            resources.ApplyResources(this.m_allMapElementsButton, "m_allMapElementsButton");
            this.m_allMapElementsButton.Name = "m_allMapElementsButton";
            this.m_allMapElementsButton.TabStop = true;
            this.m_allMapElementsButton.UseVisualStyleBackColor = true;
            this.m_allMapElementsButton.CheckedChanged += new System.EventHandler(this.OnMapElementsIncludedTypeChanged);
            // 
            // m_noneMapElementsButton
            // 
            resources.ApplyResources(this.m_noneMapElementsButton, "m_noneMapElementsButton");
            this.m_noneMapElementsButton.Name = "m_noneMapElementsButton";
            this.m_noneMapElementsButton.TabStop = true;
            this.m_noneMapElementsButton.UseVisualStyleBackColor = true;
            this.m_noneMapElementsButton.CheckedChanged += new System.EventHandler(this.OnMapElementsIncludedTypeChanged);
            // 
            // m_selectedMapElementsButton
            // 
            resources.ApplyResources(this.m_selectedMapElementsButton, "m_selectedMapElementsButton");
            this.m_selectedMapElementsButton.Name = "m_selectedMapElementsButton";
            this.m_selectedMapElementsButton.TabStop = true;
            this.m_selectedMapElementsButton.UseVisualStyleBackColor = true;
            this.m_selectedMapElementsButton.CheckedChanged += new System.EventHandler(this.OnMapElementsIncludedTypeChanged);
            // 
            // m_mapElementsPanel
            // 
            resources.ApplyResources(this.m_mapElementsPanel, "m_mapElementsPanel");
            this.m_mapElementsPanel.Controls.Add(this.m_floatingTopicsBox, 0, 0);
            this.m_mapElementsPanel.Controls.Add(this.m_calloutsBox, 0, 1);
            this.m_mapElementsPanel.Controls.Add(this.m_relationshipsBox, 0, 2);
            this.m_mapElementsPanel.Controls.Add(this.m_linksBox, 2, 1);
            this.m_mapElementsPanel.Controls.Add(this.m_commentsBox, 2, 2);
            this.m_mapElementsPanel.Controls.Add(this.m_imagesBox, 2, 3);
            this.m_mapElementsPanel.Controls.Add(this.m_notesBox, 2, 0);
            this.m_mapElementsPanel.Name = "m_mapElementsPanel";
            this.m_mapElementsPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMapElementsPanelMouseClick);
            // 
            // m_floatingTopicsBox
            // 
            resources.ApplyResources(this.m_floatingTopicsBox, "m_floatingTopicsBox");
            this.m_floatingTopicsBox.Name = "m_floatingTopicsBox";
            this.m_floatingTopicsBox.UseVisualStyleBackColor = true;
            // 
            // m_calloutsBox
            // 
            resources.ApplyResources(this.m_calloutsBox, "m_calloutsBox");
            this.m_calloutsBox.Name = "m_calloutsBox";
            this.m_calloutsBox.UseVisualStyleBackColor = true;
            // 
            // m_relationshipsBox
            // 
            resources.ApplyResources(this.m_relationshipsBox, "m_relationshipsBox");
            this.m_relationshipsBox.Name = "m_relationshipsBox";
            this.m_relationshipsBox.UseVisualStyleBackColor = true;
            // 
            // m_notesBox
            // 
            resources.ApplyResources(this.m_notesBox, "m_notesBox");
            this.m_notesBox.Name = "m_notesBox";
            this.m_notesBox.UseVisualStyleBackColor = true;
            // 
            // m_linksBox
            // 
            resources.ApplyResources(this.m_linksBox, "m_linksBox");
            this.m_linksBox.Name = "m_linksBox";
            this.m_linksBox.UseVisualStyleBackColor = true;
            // 
            // m_commentsBox
            // 
            resources.ApplyResources(this.m_commentsBox, "m_commentsBox");
            this.m_commentsBox.Name = "m_commentsBox";
            this.m_commentsBox.UseVisualStyleBackColor = true;
            // 
            // m_imagesBox
            // 
            resources.ApplyResources(this.m_imagesBox, "m_imagesBox");
            this.m_imagesBox.Name = "m_imagesBox";
            this.m_imagesBox.UseVisualStyleBackColor = true;
            // 
            // MapElementsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Controls.Add(this.m_headerPanel);
            this.Name = "MapElementsPage";
            this.m_headerPanel.ResumeLayout(false);
            this.m_headerPanel.PerformLayout();
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            this.m_mapElementsPanel.ResumeLayout(false);
            this.m_mapElementsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
        private System.Windows.Forms.Label m_headerLabel;
        private System.Windows.Forms.TableLayoutPanel m_contentPanel;
        private System.Windows.Forms.RadioButton m_allMapElementsButton;
        private System.Windows.Forms.RadioButton m_noneMapElementsButton;
        private System.Windows.Forms.RadioButton m_selectedMapElementsButton;
        private System.Windows.Forms.TableLayoutPanel m_mapElementsPanel;
        private System.Windows.Forms.CheckBox m_floatingTopicsBox;
        private System.Windows.Forms.CheckBox m_calloutsBox;
        private System.Windows.Forms.CheckBox m_relationshipsBox;
        private System.Windows.Forms.CheckBox m_notesBox;
        private System.Windows.Forms.CheckBox m_linksBox;
        private System.Windows.Forms.CheckBox m_commentsBox;
        private System.Windows.Forms.CheckBox m_imagesBox;
    }
}
