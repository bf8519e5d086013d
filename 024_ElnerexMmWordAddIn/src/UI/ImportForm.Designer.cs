namespace Elnerex.MmWordAddIn.UI
{
    partial class ImportForm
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
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportForm));
            this.m_messageLabel = new System.Windows.Forms.Label();
            this.m_tablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_tablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_messageLabel
            // 
            resources.ApplyResources(this.m_messageLabel, "m_messageLabel");
            this.m_messageLabel.Name = "m_messageLabel";
            // 
            // m_tablePanel
            // 
            resources.ApplyResources(this.m_tablePanel, "m_tablePanel");
            this.m_tablePanel.Controls.Add(this.m_messageLabel, 0, 0);
            this.m_tablePanel.Controls.Add(this.m_cancelButton, 1, 1);
            this.m_tablePanel.Controls.Add(this.m_progressBar, 0, 1);
            this.m_tablePanel.Name = "m_tablePanel";
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // m_progressBar
            // 
            resources.ApplyResources(this.m_progressBar, "m_progressBar");
            this.m_progressBar.Name = "m_progressBar";
            // 
            // ImportForm
            // 
            this.AcceptButton = this.m_cancelButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this.m_tablePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.m_tablePanel.ResumeLayout(false);
            this.m_tablePanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Label m_messageLabel;
        private System.Windows.Forms.TableLayoutPanel m_tablePanel;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.ProgressBar m_progressBar;
    }
}
