using System.Windows.Forms;

namespace TelmeTro.UI_Components
{
    partial class frmProgressDialog
    {
        System.ComponentModel.IContainer components = null;
        ProgressBar m_progressBar;
        Label m_lblProgressText;
        Label m_lblCurrentTaskName;
        Button m_btnStop;
        Panel m_pnlProgress;
        Panel m_pnlSummary;
        Button m_btnClose;
        Label m_lblSummaryText;
        private Panel m_panel;
        private Panel m_pnlSummaryLabels;
        private Label m_lblErrSummary;
        private FlowLayoutPanel m_contentPanel;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                DisposeMembers();
                if(components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_lblProgressText = new System.Windows.Forms.Label();
            this.m_lblCurrentTaskName = new System.Windows.Forms.Label();
            this.m_btnStop = new System.Windows.Forms.Button();
            this.m_pnlProgress = new System.Windows.Forms.Panel();
            this.m_pnlSummary = new System.Windows.Forms.Panel();
            this.m_pnlSummaryLabels = new System.Windows.Forms.Panel();
            this.m_lblErrSummary = new System.Windows.Forms.Label();
            this.m_lblSummaryText = new System.Windows.Forms.Label();
            this.m_panel = new System.Windows.Forms.Panel();
            this.m_btnClose = new System.Windows.Forms.Button();
            this.m_contentPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_pnlProgress.SuspendLayout();
            this.m_pnlSummary.SuspendLayout();
            this.m_pnlSummaryLabels.SuspendLayout();
            this.m_panel.SuspendLayout();
            this.m_contentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_progressBar
            // 
            this.m_progressBar.Location = new System.Drawing.Point(10, 54);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(326, 23);
            this.m_progressBar.TabIndex = 0;
            // 
            // m_lblProgressText
            // 
            this.m_lblProgressText.AutoSize = true;
            this.m_lblProgressText.Location = new System.Drawing.Point(8, 14);
            this.m_lblProgressText.Name = "m_lblProgressText";
            this.m_lblProgressText.Size = new System.Drawing.Size(103, 13);
            this.m_lblProgressText.TabIndex = 1;
            this.m_lblProgressText.Text = "Sending N tasks ...[]";
            // 
            // m_lblCurrentTaskName
            // 
            this.m_lblCurrentTaskName.AutoSize = true;
            this.m_lblCurrentTaskName.Location = new System.Drawing.Point(8, 32);
            this.m_lblCurrentTaskName.Name = "m_lblCurrentTaskName";
            this.m_lblCurrentTaskName.Size = new System.Drawing.Size(111, 13);
            this.m_lblCurrentTaskName.TabIndex = 2;
            this.m_lblCurrentTaskName.Text = "<Current Task Name>";
            // 
            // m_btnStop
            // 
            this.m_btnStop.AutoSize = true;
            this.m_btnStop.Location = new System.Drawing.Point(346, 54);
            this.m_btnStop.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
            this.m_btnStop.Name = "m_btnStop";
            this.m_btnStop.Size = new System.Drawing.Size(75, 23);
            this.m_btnStop.TabIndex = 0;
            this.m_btnStop.Text = "Stop[]";
            this.m_btnStop.UseVisualStyleBackColor = true;
            this.m_btnStop.Click += new System.EventHandler(this.OnBtnStopClick);
            // 
            // m_pnlProgress
            // 
            this.m_pnlProgress.AutoSize = true;
            this.m_pnlProgress.Controls.Add(this.m_lblProgressText);
            this.m_pnlProgress.Controls.Add(this.m_btnStop);
            this.m_pnlProgress.Controls.Add(this.m_progressBar);
            this.m_pnlProgress.Controls.Add(this.m_lblCurrentTaskName);
            this.m_pnlProgress.Location = new System.Drawing.Point(3, 3);
            this.m_pnlProgress.MinimumSize = new System.Drawing.Size(430, 80);
            this.m_pnlProgress.Name = "m_pnlProgress";
            this.m_pnlProgress.Size = new System.Drawing.Size(430, 87);
            this.m_pnlProgress.TabIndex = 4;
            // 
            // m_pnlSummary
            // 
            this.m_pnlSummary.AutoSize = true;
            this.m_pnlSummary.Controls.Add(this.m_pnlSummaryLabels);
            this.m_pnlSummary.Controls.Add(this.m_panel);
            this.m_pnlSummary.Location = new System.Drawing.Point(3, 96);
            this.m_pnlSummary.MinimumSize = new System.Drawing.Size(430, 80);
            this.m_pnlSummary.Name = "m_pnlSummary";
            this.m_pnlSummary.Size = new System.Drawing.Size(434, 118);
            this.m_pnlSummary.TabIndex = 5;
            // 
            // m_pnlSummaryLabels
            // 
            this.m_pnlSummaryLabels.AutoSize = true;
            this.m_pnlSummaryLabels.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_pnlSummaryLabels.Controls.Add(this.m_lblErrSummary);
            this.m_pnlSummaryLabels.Controls.Add(this.m_lblSummaryText);
            this.m_pnlSummaryLabels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlSummaryLabels.Location = new System.Drawing.Point(0, 0);
            this.m_pnlSummaryLabels.Name = "m_pnlSummaryLabels";
            this.m_pnlSummaryLabels.Size = new System.Drawing.Size(434, 79);
            this.m_pnlSummaryLabels.TabIndex = 6;
            // 
            // m_lblErrSummary
            // 
            this.m_lblErrSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblErrSummary.AutoSize = true;
            this.m_lblErrSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblErrSummary.Location = new System.Drawing.Point(12, 50);
            this.m_lblErrSummary.Name = "m_lblErrSummary";
            this.m_lblErrSummary.Size = new System.Drawing.Size(296, 13);
            this.m_lblErrSummary.TabIndex = 1;
            this.m_lblErrSummary.Text = "N Tasks were created in SharePoint for the specified topics.[]";
            // 
            // m_lblSummaryText
            // 
            this.m_lblSummaryText.AutoSize = true;
            this.m_lblSummaryText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblSummaryText.Location = new System.Drawing.Point(12, 18);
            this.m_lblSummaryText.Name = "m_lblSummaryText";
            this.m_lblSummaryText.Size = new System.Drawing.Size(358, 13);
            this.m_lblSummaryText.TabIndex = 0;
            this.m_lblSummaryText.Text = "N Tasks were created in SharePoint for the specified topics.[]";
            // 
            // m_panel
            // 
            this.m_panel.AutoSize = true;
            this.m_panel.Controls.Add(this.m_btnClose);
            this.m_panel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_panel.Location = new System.Drawing.Point(0, 79);
            this.m_panel.Name = "m_panel";
            this.m_panel.Size = new System.Drawing.Size(434, 39);
            this.m_panel.TabIndex = 2;
            // 
            // m_btnClose
            // 
            this.m_btnClose.AutoSize = true;
            this.m_btnClose.Location = new System.Drawing.Point(346, 6);
            this.m_btnClose.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.Size = new System.Drawing.Size(75, 23);
            this.m_btnClose.TabIndex = 0;
            this.m_btnClose.Text = "Close[]";
            this.m_btnClose.UseVisualStyleBackColor = true;
            this.m_btnClose.Click += new System.EventHandler(this.OnBtnCloseClick);
            // 
            // m_contentPanel
            // 
            this.m_contentPanel.AutoSize = true;
            this.m_contentPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_contentPanel.Controls.Add(this.m_pnlProgress);
            this.m_contentPanel.Controls.Add(this.m_pnlSummary);
            this.m_contentPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_contentPanel.Location = new System.Drawing.Point(0, 0);
            this.m_contentPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_contentPanel.Name = "m_contentPanel";
            this.m_contentPanel.Size = new System.Drawing.Size(440, 217);
            this.m_contentPanel.TabIndex = 6;
            this.m_contentPanel.WrapContents = false;
            // 
            // frmProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(464, 243);
            this.ControlBox = false;
            this.Controls.Add(this.m_contentPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmProgressDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Send Tasks To SharePoint []";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnFormProgressDialogLoad);
            this.Shown += new System.EventHandler(this.OnFormProgressDialogShown);
            this.m_pnlProgress.ResumeLayout(false);
            this.m_pnlProgress.PerformLayout();
            this.m_pnlSummary.ResumeLayout(false);
            this.m_pnlSummary.PerformLayout();
            this.m_pnlSummaryLabels.ResumeLayout(false);
            this.m_pnlSummaryLabels.PerformLayout();
            this.m_panel.ResumeLayout(false);
            this.m_panel.PerformLayout();
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
