namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
	partial class IconsPage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IconsPage));
			this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_headerLabel = new System.Windows.Forms.Label();
			this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_graphicalIconsExportBox = new System.Windows.Forms.CheckBox();
			this.m_allIconsButton = new System.Windows.Forms.RadioButton();
			this.m_noneIconsButton = new System.Windows.Forms.RadioButton();
			this.m_selectedIconsButton = new System.Windows.Forms.RadioButton();
			this.m_iconsListPanel = new System.Windows.Forms.Panel();
			this.m_iconsListView = new Elnerex.UI.Controls.ListView();
			this.m_iconNameColumn = new System.Windows.Forms.ColumnHeader();
			this.m_headerPanel.SuspendLayout();
			this.m_contentPanel.SuspendLayout();
			this.m_iconsListPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_headerPanel
			// 
			resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
			this.m_headerPanel.Controls.Add(this.m_headerLabel);
			this.m_headerPanel.Name = "m_headerPanel";
			// 
			// m_headerLabel
			// 
			resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
			this.m_headerLabel.Name = "m_headerLabel";
			// 
			// m_contentPanel
			// 
			resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
			this.m_contentPanel.Controls.Add(this.m_graphicalIconsExportBox, 0, 4);
			this.m_contentPanel.Controls.Add(this.m_allIconsButton, 0, 0);
			this.m_contentPanel.Controls.Add(this.m_noneIconsButton, 0, 1);
			this.m_contentPanel.Controls.Add(this.m_selectedIconsButton, 0, 2);
			this.m_contentPanel.Controls.Add(this.m_iconsListPanel, 0, 3);
			this.m_contentPanel.Name = "m_contentPanel";
			// 
			// m_graphicalIconsExportBox
			// 
			resources.ApplyResources(this.m_graphicalIconsExportBox, "m_graphicalIconsExportBox");
			this.m_graphicalIconsExportBox.Name = "m_graphicalIconsExportBox";
			this.m_graphicalIconsExportBox.UseVisualStyleBackColor = true;
			// 
			// m_allIconsButton
			// 
			resources.ApplyResources(this.m_allIconsButton, "m_allIconsButton");
			this.m_allIconsButton.Name = "m_allIconsButton";
			this.m_allIconsButton.TabStop = true;
			this.m_allIconsButton.UseVisualStyleBackColor = true;
			this.m_allIconsButton.CheckedChanged += new System.EventHandler(this.OnIconsIncludedTypeChanged);
			// 
			// m_noneIconsButton
			// 
			resources.ApplyResources(this.m_noneIconsButton, "m_noneIconsButton");
			this.m_noneIconsButton.Name = "m_noneIconsButton";
			this.m_noneIconsButton.TabStop = true;
			this.m_noneIconsButton.UseVisualStyleBackColor = true;
			this.m_noneIconsButton.CheckedChanged += new System.EventHandler(this.OnIconsIncludedTypeChanged);
			// 
			// m_selectedIconsButton
			// 
			resources.ApplyResources(this.m_selectedIconsButton, "m_selectedIconsButton");
			this.m_selectedIconsButton.Name = "m_selectedIconsButton";
			this.m_selectedIconsButton.TabStop = true;
			this.m_selectedIconsButton.UseVisualStyleBackColor = true;
			this.m_selectedIconsButton.CheckedChanged += new System.EventHandler(this.OnIconsIncludedTypeChanged);
			// 
			// m_iconsListPanel
			// 
			this.m_iconsListPanel.Controls.Add(this.m_iconsListView);
			resources.ApplyResources(this.m_iconsListPanel, "m_iconsListPanel");
			this.m_iconsListPanel.Name = "m_iconsListPanel";
			this.m_iconsListPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnIconsListPanelMouseClick);
			// 
			// m_iconsListView
			// 
			this.m_iconsListView.CheckBoxes = true;
			this.m_iconsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.m_iconNameColumn});
			resources.ApplyResources(this.m_iconsListView, "m_iconsListView");
			this.m_iconsListView.FullRowSelect = true;
			this.m_iconsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_iconsListView.MultiSelect = false;
			this.m_iconsListView.Name = "m_iconsListView";
			this.m_iconsListView.UseCompatibleStateImageBehavior = false;
			this.m_iconsListView.View = System.Windows.Forms.View.Details;
			this.m_iconsListView.SelectedIndexChanged += new System.EventHandler(this.OnIconSelected);
			this.m_iconsListView.Resize += new System.EventHandler(this.OnIconsListResized);
			// 
			// m_iconNameColumn
			// 
			resources.ApplyResources(this.m_iconNameColumn, "m_iconNameColumn");
			// 
			// IconsPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_contentPanel);
			this.Controls.Add(this.m_headerPanel);
			this.Name = "IconsPage";
			this.m_headerPanel.ResumeLayout(false);
			this.m_headerPanel.PerformLayout();
			this.m_contentPanel.ResumeLayout(false);
			this.m_contentPanel.PerformLayout();
			this.m_iconsListPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
		private System.Windows.Forms.Label m_headerLabel;
		private System.Windows.Forms.TableLayoutPanel m_contentPanel;
		private System.Windows.Forms.CheckBox m_graphicalIconsExportBox;
		private System.Windows.Forms.RadioButton m_allIconsButton;
		private System.Windows.Forms.RadioButton m_noneIconsButton;
		private System.Windows.Forms.RadioButton m_selectedIconsButton;
		private System.Windows.Forms.Panel m_iconsListPanel;
		private Elnerex.UI.Controls.ListView m_iconsListView;
		private System.Windows.Forms.ColumnHeader m_iconNameColumn;
	}
}
