namespace TelmeTro.Wizards.Stages
{
  partial class StageUIEnterName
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
      this.lblPromptEnterName = new System.Windows.Forms.Label();
      this.txtName = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // lblPromptEnterName
      // 
      this.lblPromptEnterName.AutoSize = true;
      this.lblPromptEnterName.Location = new System.Drawing.Point(10, 36);
      this.lblPromptEnterName.Name = "lblPromptEnterName";
      this.lblPromptEnterName.Size = new System.Drawing.Size(236, 13);
      this.lblPromptEnterName.TabIndex = 0;
      this.lblPromptEnterName.Text = "Please enter a title for this SharePoint map part:[]";
      // 
      // txtName
      // 
      this.txtName.Location = new System.Drawing.Point(11, 51);
      this.txtName.Name = "txtName";
      this.txtName.Size = new System.Drawing.Size(349, 20);
      this.txtName.TabIndex = 1;
      this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
      // 
      // StageUIEnterName
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.txtName);
      this.Controls.Add(this.lblPromptEnterName);
      this.Name = "StageUIEnterName";
      this.Size = new System.Drawing.Size(413, 265);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lblPromptEnterName;
    private System.Windows.Forms.TextBox txtName;




  }
}
