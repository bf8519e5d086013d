namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  partial class ExportTypePage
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportTypePage));
      this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.m_headerLabel = new System.Windows.Forms.Label();
      this.m_descriptionLabel = new System.Windows.Forms.Label();
      this.m_quickExportButton = new System.Windows.Forms.RadioButton();
      this.m_customExportButton = new System.Windows.Forms.RadioButton();
      this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_headerPanel.SuspendLayout();
      this.m_contentPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_headerPanel
      // 
      resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
      this.m_headerPanel.Controls.Add(this.m_headerLabel);
      this.m_headerPanel.Controls.Add(this.m_descriptionLabel);
      this.m_headerPanel.Name = "m_headerPanel";
      // 
      // m_headerLabel
      // 
      resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
      this.m_headerLabel.Name = "m_headerLabel";
      // 
      // m_descriptionLabel
      // 
      resources.ApplyResources(this.m_descriptionLabel, "m_descriptionLabel");
      this.m_descriptionLabel.Name = "m_descriptionLabel";
      // 
      // m_quickExportButton
      // 
      resources.ApplyResources(this.m_quickExportButton, "m_quickExportButton");
      this.m_quickExportButton.Name = "m_quickExportButton";
      this.m_quickExportButton.TabStop = true;
      this.m_quickExportButton.UseVisualStyleBackColor = true;
      this.m_quickExportButton.CheckedChanged += new System.EventHandler(this.OnExportTypeChanged);
      // 
      // m_customExportButton
      // 
      resources.ApplyResources(this.m_customExportButton, "m_customExportButton");
      this.m_customExportButton.Name = "m_customExportButton";
      this.m_customExportButton.TabStop = true;
      this.m_customExportButton.UseVisualStyleBackColor = true;
      // 
      // m_contentPanel
      // 
      resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
      this.m_contentPanel.Controls.Add(this.m_customExportButton, 0, 1);
      this.m_contentPanel.Controls.Add(this.m_quickExportButton, 0, 0);
      this.m_contentPanel.Name = "m_contentPanel";
      // 
      // ExportTypePage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_contentPanel);
      this.Controls.Add(this.m_headerPanel);
      this.Name = "ExportTypePage";
      this.m_headerPanel.ResumeLayout(false);
      this.m_headerPanel.PerformLayout();
      this.m_contentPanel.ResumeLayout(false);
      this.m_contentPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
    private System.Windows.Forms.Label m_headerLabel;
    private System.Windows.Forms.Label m_descriptionLabel;
    private System.Windows.Forms.RadioButton m_quickExportButton;
    private System.Windows.Forms.RadioButton m_customExportButton;
    private System.Windows.Forms.TableLayoutPanel m_contentPanel;
  }
}
