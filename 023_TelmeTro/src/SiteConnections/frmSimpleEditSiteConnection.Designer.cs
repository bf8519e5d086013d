namespace TelmeTro.SiteConnections
{
    partial class frmSimpleEditSiteConnection
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private SPSiteConnection _siteConnection;
        private SPSiteConnections _siteConnections;
        private System.Windows.Forms.IWin32Window _currentAppWindow;

        /// <summary>
        ///  Clean up any resources being used.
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

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDisplayNamePrompt = new System.Windows.Forms.Label();
            this.txtSiteName = new System.Windows.Forms.TextBox();
            this.txtSiteURL = new System.Windows.Forms.TextBox();
            this.lblUrlPrompt = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpSiteConnectionInfo = new System.Windows.Forms.GroupBox();
            this.chkTryWindowsCredentials = new System.Windows.Forms.CheckBox();
            this.grpSiteConnectionInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDisplayNamePrompt
            // 
            this.lblDisplayNamePrompt.AutoSize = true;
            this.lblDisplayNamePrompt.Location = new System.Drawing.Point(10, 23);
            this.lblDisplayNamePrompt.Name = "lblDisplayNamePrompt";
            this.lblDisplayNamePrompt.Size = new System.Drawing.Size(78, 13);
            this.lblDisplayNamePrompt.TabIndex = 1;
            this.lblDisplayNamePrompt.Text = "Display Name[]";
            // 
            // txtSiteName
            // 
            this.txtSiteName.Location = new System.Drawing.Point(10, 39);
            this.txtSiteName.Name = "txtSiteName";
            this.txtSiteName.Size = new System.Drawing.Size(346, 20);
            this.txtSiteName.TabIndex = 2;
            // 
            // txtSiteURL
            // 
            this.txtSiteURL.Location = new System.Drawing.Point(10, 80);
            this.txtSiteURL.Name = "txtSiteURL";
            this.txtSiteURL.Size = new System.Drawing.Size(346, 20);
            this.txtSiteURL.TabIndex = 3;
            // 
            // lblUrlPrompt
            // 
            this.lblUrlPrompt.AutoSize = true;
            this.lblUrlPrompt.Location = new System.Drawing.Point(10, 64);
            this.lblUrlPrompt.Name = "lblUrlPrompt";
            this.lblUrlPrompt.Size = new System.Drawing.Size(35, 13);
            this.lblUrlPrompt.TabIndex = 3;
            this.lblUrlPrompt.Text = "URL[]";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.Location = new System.Drawing.Point(89, 164);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK[]";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(225, 164);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel[]";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // grpSiteConnectionInfo
            // 
            this.grpSiteConnectionInfo.Controls.Add(this.chkTryWindowsCredentials);
            this.grpSiteConnectionInfo.Controls.Add(this.txtSiteName);
            this.grpSiteConnectionInfo.Controls.Add(this.txtSiteURL);
            this.grpSiteConnectionInfo.Controls.Add(this.lblDisplayNamePrompt);
            this.grpSiteConnectionInfo.Controls.Add(this.lblUrlPrompt);
            this.grpSiteConnectionInfo.Location = new System.Drawing.Point(12, 14);
            this.grpSiteConnectionInfo.Name = "grpSiteConnectionInfo";
            this.grpSiteConnectionInfo.Size = new System.Drawing.Size(369, 140);
            this.grpSiteConnectionInfo.TabIndex = 1;
            this.grpSiteConnectionInfo.TabStop = false;
            this.grpSiteConnectionInfo.Text = "Site Connection Information[]";
            // 
            // chkTryWindowsCredentials
            // 
            this.chkTryWindowsCredentials.Checked = true;
            this.chkTryWindowsCredentials.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTryWindowsCredentials.Location = new System.Drawing.Point(10, 103);
            this.chkTryWindowsCredentials.Name = "chkTryWindowsCredentials";
            this.chkTryWindowsCredentials.Size = new System.Drawing.Size(346, 32);
            this.chkTryWindowsCredentials.TabIndex = 4;
            this.chkTryWindowsCredentials.Text = "Try your current Windows credentials[]";
            this.chkTryWindowsCredentials.UseVisualStyleBackColor = true;
            // 
            // frmSimpleEditSiteConnection
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(393, 201);
            this.Controls.Add(this.grpSiteConnectionInfo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSimpleEditSiteConnection";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MindManager for SharePoint";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.onClosed);
            this.Load += new System.EventHandler(this.onLoad);
            this.grpSiteConnectionInfo.ResumeLayout(false);
            this.grpSiteConnectionInfo.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblDisplayNamePrompt;
        private System.Windows.Forms.TextBox txtSiteName;
        private System.Windows.Forms.TextBox txtSiteURL;
        private System.Windows.Forms.Label lblUrlPrompt;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpSiteConnectionInfo;
        private System.Windows.Forms.CheckBox chkTryWindowsCredentials;
    }
}
