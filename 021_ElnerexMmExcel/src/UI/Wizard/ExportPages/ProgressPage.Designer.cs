namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    partial class ProgressPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressPage));
            this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_headerLabel = new System.Windows.Forms.Label();
            this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_progressLabel = new System.Windows.Forms.Label();
            this.m_buttonsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_startOverButton = new System.Windows.Forms.Button();
            this.m_cancelCloseExportButton = new System.Windows.Forms.Button();
            this.m_openFolderButton = new System.Windows.Forms.Button();
            this.m_openFileButton = new System.Windows.Forms.Button();
            this.m_headerPanel.SuspendLayout();
            this.m_contentPanel.SuspendLayout();
            this.m_buttonsPanel.SuspendLayout();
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
            this.m_contentPanel.Controls.Add(this.m_progressBar, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_progressLabel, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_buttonsPanel, 0, 2);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // m_progressBar
            // 
            resources.ApplyResources(this.m_progressBar, "m_progressBar");
            this.m_progressBar.Name = "m_progressBar";
            // 
            // m_progressLabel
            // 
            resources.ApplyResources(this.m_progressLabel, "m_progressLabel");
            this.m_progressLabel.Name = "m_progressLabel";
            // 
            // m_buttonsPanel
            // 
            this.m_buttonsPanel.Controls.Add(this.m_startOverButton);
            this.m_buttonsPanel.Controls.Add(this.m_cancelCloseExportButton);
            this.m_buttonsPanel.Controls.Add(this.m_openFolderButton);
            this.m_buttonsPanel.Controls.Add(this.m_openFileButton);
            resources.ApplyResources(this.m_buttonsPanel, "m_buttonsPanel");
            this.m_buttonsPanel.Name = "m_buttonsPanel";
            // 
            // m_startOverButton
            // 
            resources.ApplyResources(this.m_startOverButton, "m_startOverButton");
            this.m_startOverButton.Name = "m_startOverButton";
            this.m_startOverButton.UseVisualStyleBackColor = true;
            this.m_startOverButton.Click += new System.EventHandler(this.OnStartOverButton);
            // 
            // m_cancelCloseExportButton
            // 
            resources.ApplyResources(this.m_cancelCloseExportButton, "m_cancelCloseExportButton");
            this.m_cancelCloseExportButton.Name = "m_cancelCloseExportButton";
            this.m_cancelCloseExportButton.UseVisualStyleBackColor = true;
            this.m_cancelCloseExportButton.Click += new System.EventHandler(this.OnCancelCloseExport);
            // 
            // m_openFolderButton
            // 
            resources.ApplyResources(this.m_openFolderButton, "m_openFolderButton");
            this.m_openFolderButton.Name = "m_openFolderButton";
            this.m_openFolderButton.UseVisualStyleBackColor = true;
            this.m_openFolderButton.Click += new System.EventHandler(this.OnOpenFolder);
            // 
            // m_openFileButton
            // 
            resources.ApplyResources(this.m_openFileButton, "m_openFileButton");
            this.m_openFileButton.Name = "m_openFileButton";
            this.m_openFileButton.UseVisualStyleBackColor = true;
            this.m_openFileButton.Click += new System.EventHandler(this.OnOpenFile);
            // 
            // ProgressPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Controls.Add(this.m_headerPanel);
            this.Name = "ProgressPage";
            this.m_headerPanel.ResumeLayout(false);
            this.m_headerPanel.PerformLayout();
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            this.m_buttonsPanel.ResumeLayout(false);
            this.m_buttonsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Panel with controls.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel m_headerPanel;

        /// <summary>
        /// Page's header control.
        /// </summary>
        private System.Windows.Forms.Label m_headerLabel;

        /// <summary>
        /// Panel with controls.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel m_contentPanel;

        /// <summary>
        /// Progress bar of export process.
        /// </summary>
        private System.Windows.Forms.ProgressBar m_progressBar;

        /// <summary>
        /// Section of export process.
        /// </summary>
        private System.Windows.Forms.Label m_progressLabel;

        /// <summary>
        /// Button to start the export over.
        /// </summary>
        private System.Windows.Forms.Button m_startOverButton;

        /// <summary>
        /// Panel with button.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel m_buttonsPanel;

        /// <summary>
        /// Button to cancel export process.
        /// </summary>
        private System.Windows.Forms.Button m_cancelCloseExportButton;
        private System.Windows.Forms.Button m_openFolderButton;
        private System.Windows.Forms.Button m_openFileButton;
    }
}
