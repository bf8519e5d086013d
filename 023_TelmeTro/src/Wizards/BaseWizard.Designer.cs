namespace TelmeTro.Wizards
{
    partial class BaseWizard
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.wizzardNavigator1 = new global::TelmeTro.Wizards.Navigator.Navigator();
            this.SuspendLayout();
            // 
            // wizzardNavigator1
            // 
            this.wizzardNavigator1.BackColor = System.Drawing.Color.White;
            this.wizzardNavigator1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizzardNavigator1.Location = new System.Drawing.Point(0, 0);
            this.wizzardNavigator1.Margin = new System.Windows.Forms.Padding(4);
            this.wizzardNavigator1.Name = "wizzardNavigator1";
            this.wizzardNavigator1.Size = new System.Drawing.Size(659, 414);
            this.wizzardNavigator1.TabIndex = 1;
            // 
            // BaseWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizzardNavigator1);
            this.Name = "BaseWizard";
            this.Size = new System.Drawing.Size(659, 414);
            this.ResumeLayout(false);
        }

        #endregion

        private global::TelmeTro.Wizards.Navigator.Navigator wizzardNavigator1;
    }
}
