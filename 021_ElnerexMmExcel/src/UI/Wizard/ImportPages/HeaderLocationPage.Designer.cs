namespace Elnerex.MmExcel.UI.Wizard.ImportPages
{
    partial class HeaderLocationPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderLocationPage));
            this.m_headerPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_orientationComboBox = new Elnerex.UI.Controls.ComboBox();
            this.m_headerLabel = new Elnerex.MmExcel.UI.Wizard.ImportPages.Controls.HeaderLabel();
            this.m_headerItemsPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_showMoreLabel = new System.Windows.Forms.LinkLabel();
            this.m_scrollPanel = new System.Windows.Forms.Panel();
            this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_filePanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_pathHeaderLabel = new Elnerex.MmExcel.UI.Wizard.ImportPages.Controls.HeaderLabel();
            this.m_sourcePathLabel = new System.Windows.Forms.Label();
            this.m_headerPanel.SuspendLayout();
            this.m_headerItemsPanel.SuspendLayout();
            this.m_scrollPanel.SuspendLayout();
            this.m_contentPanel.SuspendLayout();
            this.m_filePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
            this.m_headerPanel.Controls.Add(this.m_orientationComboBox, 0, 1);
            this.m_headerPanel.Controls.Add(this.m_headerLabel, 0, 0);
            this.m_headerPanel.Name = "m_headerPanel";
            // 
            // m_orientationComboBox
            // 
            resources.ApplyResources(this.m_orientationComboBox, "m_orientationComboBox");
            this.m_orientationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_orientationComboBox.FormattingEnabled = true;
            this.m_orientationComboBox.Name = "m_orientationComboBox";
            this.m_orientationComboBox.SelectedIndexChanged += new System.EventHandler(this.OnOrientationChanged);
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
            this.m_headerLabel.Name = "m_headerLabel";
            this.m_headerLabel.TooltipBoxVisible = true;
            // 
            // m_headerItemsPanel
            // 
            resources.ApplyResources(this.m_headerItemsPanel, "m_headerItemsPanel");
            this.m_headerItemsPanel.Controls.Add(this.m_showMoreLabel, 0, 0);
            this.m_headerItemsPanel.Name = "m_headerItemsPanel";
            // 
            // m_showMoreLabel
            // 
            resources.ApplyResources(this.m_showMoreLabel, "m_showMoreLabel");
            this.m_showMoreLabel.Name = "m_showMoreLabel";
            this.m_showMoreLabel.TabStop = true;
            this.m_showMoreLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnShowMore);
            // 
            // m_scrollPanel
            // 
            resources.ApplyResources(this.m_scrollPanel, "m_scrollPanel");
            this.m_scrollPanel.Controls.Add(this.m_headerItemsPanel);
            this.m_scrollPanel.Name = "m_scrollPanel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
            this.m_contentPanel.Controls.Add(this.m_filePanel, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_headerPanel, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_scrollPanel, 0, 2);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // m_filePanel
            // 
            resources.ApplyResources(this.m_filePanel, "m_filePanel");
            this.m_filePanel.Controls.Add(this.m_pathHeaderLabel, 0, 0);
            this.m_filePanel.Controls.Add(this.m_sourcePathLabel, 0, 2);
            this.m_filePanel.Name = "m_filePanel";
            // 
            // m_pathHeaderLabel
            // 
            resources.ApplyResources(this.m_pathHeaderLabel, "m_pathHeaderLabel");
            this.m_pathHeaderLabel.Name = "m_pathHeaderLabel";
            // 
            // m_sourcePathLabel
            // 
            resources.ApplyResources(this.m_sourcePathLabel, "m_sourcePathLabel");
            this.m_sourcePathLabel.Name = "m_sourcePathLabel";
            // 
            // HeaderLocationPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Name = "HeaderLocationPage";
            this.m_headerPanel.ResumeLayout(false);
            this.m_headerPanel.PerformLayout();
            this.m_headerItemsPanel.ResumeLayout(false);
            this.m_headerItemsPanel.PerformLayout();
            this.m_scrollPanel.ResumeLayout(false);
            this.m_scrollPanel.PerformLayout();
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            this.m_filePanel.ResumeLayout(false);
            this.m_filePanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Elnerex.UI.Controls.ComboBox m_orientationComboBox;
        private System.Windows.Forms.TableLayoutPanel m_headerPanel;
        private Controls.HeaderLabel m_headerLabel;
        private System.Windows.Forms.TableLayoutPanel m_headerItemsPanel;
        private System.Windows.Forms.LinkLabel m_showMoreLabel;
        private System.Windows.Forms.Panel m_scrollPanel;
        private System.Windows.Forms.TableLayoutPanel m_contentPanel;
        private System.Windows.Forms.TableLayoutPanel m_filePanel;
        private Controls.HeaderLabel m_pathHeaderLabel;
        private System.Windows.Forms.Label m_sourcePathLabel;
    }
}
