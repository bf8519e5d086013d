namespace TelmeTro.Wizards.Stages
{
  partial class StageUIEnterSiteURL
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
      this.txtSiteURL = new System.Windows.Forms.TextBox();
      this.lblPromptEnterSiteURL = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // txtSiteURL
      // 
      this.txtSiteURL.Location = new System.Drawing.Point(11, 51);
      this.txtSiteURL.Name = "txtSiteURL";
      this.txtSiteURL.Size = new System.Drawing.Size(365, 20);
      this.txtSiteURL.TabIndex = 3;
      this.txtSiteURL.TextChanged += new System.EventHandler(this.txtSiteURL_TextChanged);
      // 
      // lblPromptEnterSiteURL
      // 
      this.lblPromptEnterSiteURL.AutoSize = true;
      this.lblPromptEnterSiteURL.Location = new System.Drawing.Point(10, 37);
      this.lblPromptEnterSiteURL.Name = "lblPromptEnterSiteURL";
      this.lblPromptEnterSiteURL.Size = new System.Drawing.Size(172, 13);
      this.lblPromptEnterSiteURL.TabIndex = 2;
      this.lblPromptEnterSiteURL.Text = "Enter URL for the SharePoint Site[]";
      // 
      // StageUIEnterSiteURL
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.txtSiteURL);
      this.Controls.Add(this.lblPromptEnterSiteURL);
      this.Name = "StageUIEnterSiteURL";
      this.Size = new System.Drawing.Size(413, 265);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TextBox txtSiteURL;
    private System.Windows.Forms.Label lblPromptEnterSiteURL;
  }
}
