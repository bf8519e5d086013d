namespace TelmeTro.Wizards
{
    partial class frmSyncDefinitionWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSyncDefinitionWizard));
            this.syncDefWizard = new global::TelmeTro.Wizards.WizardSyncDef();
            this.SuspendLayout();
            // 
            // syncDefWizard
            // 
            this.syncDefWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syncDefWizard.Location = new System.Drawing.Point(0, 0);
            this.syncDefWizard.MapPartDefinition = null;
            this.syncDefWizard.Margin = new System.Windows.Forms.Padding(0);
            this.syncDefWizard.Name = "syncDefWizard";
            this.syncDefWizard.Size = new System.Drawing.Size(652, 470);
            this.syncDefWizard.SyncDefType = global::TelmeTro.Data.SyncDefinitionType.None;
            this.syncDefWizard.TabIndex = 0;
            // 
            // frmSyncDefinitionWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(652, 470);
            this.Controls.Add(this.syncDefWizard);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "frmSyncDefinitionWizard";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SharePoint Connector";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSyncDefWizard_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSyncDefWizard_FormClosed);
            this.Load += new System.EventHandler(this.frmSyncDefWizard_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private global::TelmeTro.Wizards.WizardSyncDef syncDefWizard;
    }
}
