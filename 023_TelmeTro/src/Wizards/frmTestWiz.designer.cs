namespace TelmeTro.Wizards
{
  partial class frmTestWiz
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTestWiz));
      this.baseWizard1 = new global::TelmeTro.Wizards.BaseWizard();
      this.SuspendLayout();
      // 
      // baseWizard1
      // 
      this.baseWizard1.Location = new System.Drawing.Point(12, 12);
      this.baseWizard1.Name = "baseWizard1";
      this.baseWizard1.Size = new System.Drawing.Size(659, 374);
      this.baseWizard1.TabIndex = 0;
      // 
      // frmTestWiz
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(696, 405);
      this.Controls.Add(this.baseWizard1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "frmTestWiz";
      this.Text = "frmTestWiz";
      this.ResumeLayout(false);

    }

    #endregion

    private BaseWizard baseWizard1;
  }
}
