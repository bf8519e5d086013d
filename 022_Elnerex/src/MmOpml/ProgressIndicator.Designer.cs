namespace Elnerex.MmOpml
{
  partial class ProgressIndicator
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

    private void InitializeComponent()
    {
      this._progressCaption = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // _progressCaption
      // 
      this._progressCaption.Location = new System.Drawing.Point(28, 19);
      this._progressCaption.Margin = new System.Windows.Forms.Padding(10);
      this._progressCaption.Name = "_progressCaption";
      this._progressCaption.Size = new System.Drawing.Size(258, 20);
      this._progressCaption.TabIndex = 0;
      this._progressCaption.Text = "caption";
      this._progressCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // ProgressIndicator
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(315, 59);
      this.Controls.Add(this._progressCaption);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Name = "ProgressIndicator";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "ProgressIndicator";
      this.Load += new System.EventHandler(this.ProgressIndicator_Load);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Label _progressCaption;
  }
}
