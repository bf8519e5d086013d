namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
  partial class ContentOrderPage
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContentOrderPage));
      this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.m_headerLabel = new System.Windows.Forms.Label();
      this.m_descriptionLabel = new System.Windows.Forms.Label();
      this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
      this.m_resetOrderButton = new System.Windows.Forms.Button();
      this.m_listItems = new Elnerex.UI.Controls.ScrollableDnDListView();
      this.m_listItemName = new System.Windows.Forms.ColumnHeader();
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
      // m_contentPanel
      // 
      resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
      this.m_contentPanel.Controls.Add(this.m_resetOrderButton, 0, 1);
      this.m_contentPanel.Controls.Add(this.m_listItems, 0, 0);
      this.m_contentPanel.Name = "m_contentPanel";
      // 
      // m_resetOrderButton
      // 
      resources.ApplyResources(this.m_resetOrderButton, "m_resetOrderButton");
      this.m_resetOrderButton.Name = "m_resetOrderButton";
      this.m_resetOrderButton.UseVisualStyleBackColor = true;
      this.m_resetOrderButton.Click += new System.EventHandler(this.OnResetSortingOrder);
      // 
      // m_listItems
      // 
      this.m_listItems.AllowDrop = true;
      this.m_listItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_listItemName});
      resources.ApplyResources(this.m_listItems, "m_listItems");
      this.m_listItems.FullRowSelect = true;
      this.m_listItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.m_listItems.InsertionLineColor = System.Drawing.SystemColors.ControlDark;
      this.m_listItems.MultiSelect = false;
      this.m_listItems.Name = "m_listItems";
      this.m_listItems.UseCompatibleStateImageBehavior = false;
      this.m_listItems.View = System.Windows.Forms.View.Details;
      this.m_listItems.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnItemDrag);
      this.m_listItems.Resize += new System.EventHandler(this.OnIconsListResized);
      // 
      // ContentOrderPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_contentPanel);
      this.Controls.Add(this.m_headerPanel);
      this.Name = "ContentOrderPage";
      this.m_headerPanel.ResumeLayout(false);
      this.m_headerPanel.PerformLayout();
      this.m_contentPanel.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
    private System.Windows.Forms.Label m_headerLabel;
    private System.Windows.Forms.Label m_descriptionLabel;
    private System.Windows.Forms.TableLayoutPanel m_contentPanel;
    private System.Windows.Forms.Button m_resetOrderButton;
    private Elnerex.UI.Controls.ScrollableDnDListView m_listItems;
    private System.Windows.Forms.ColumnHeader m_listItemName;
  }
}
