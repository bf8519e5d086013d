namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  partial class TopicsPage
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopicsPage));
      this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.m_headerLabel = new System.Windows.Forms.Label();
      this.m_descriptionLabel = new System.Windows.Forms.Label();
      this.m_labelFilteredDescription = new System.Windows.Forms.Label();
      this.m_filteredTopicsButton = new System.Windows.Forms.RadioButton();
      this.m_allTopicsButton = new System.Windows.Forms.RadioButton();
      this.m_contentPanel = new System.Windows.Forms.Panel();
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
      // m_labelFilteredDescription
      // 
      resources.ApplyResources(this.m_labelFilteredDescription, "m_labelFilteredDescription");
      this.m_labelFilteredDescription.Name = "m_labelFilteredDescription";
      // 
      // m_filteredTopicsButton
      // 
      resources.ApplyResources(this.m_filteredTopicsButton, "m_filteredTopicsButton");
      this.m_filteredTopicsButton.Name = "m_filteredTopicsButton";
      this.m_filteredTopicsButton.TabStop = true;
      this.m_filteredTopicsButton.UseVisualStyleBackColor = false;
      // 
      // m_allTopicsButton
      // 
      resources.ApplyResources(this.m_allTopicsButton, "m_allTopicsButton");
      this.m_allTopicsButton.Name = "m_allTopicsButton";
      this.m_allTopicsButton.TabStop = true;
      this.m_allTopicsButton.UseVisualStyleBackColor = false;
      // 
      // m_contentPanel
      // 
      this.m_contentPanel.Controls.Add(this.m_labelFilteredDescription);
      this.m_contentPanel.Controls.Add(this.m_filteredTopicsButton);
      this.m_contentPanel.Controls.Add(this.m_allTopicsButton);
      resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
      this.m_contentPanel.Name = "m_contentPanel";
      // 
      // TopicsPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_contentPanel);
      this.Controls.Add(this.m_headerPanel);
      this.Name = "TopicsPage";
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
    private System.Windows.Forms.Label m_labelFilteredDescription;
    private System.Windows.Forms.RadioButton m_filteredTopicsButton;
    private System.Windows.Forms.RadioButton m_allTopicsButton;
    private System.Windows.Forms.Panel m_contentPanel;
  }
}
