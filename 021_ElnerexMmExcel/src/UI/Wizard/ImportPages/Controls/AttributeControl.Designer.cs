namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    partial class AttributeControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AttributeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AttributeControl";
            this.ResumeLayout(false);
        }
    }
}
