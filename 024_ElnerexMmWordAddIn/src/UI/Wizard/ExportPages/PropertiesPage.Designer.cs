namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    partial class PropertiesPage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel m_headerPanel;
        private System.Windows.Forms.Label m_headerLabel;
        private System.Windows.Forms.TableLayoutPanel m_contentPanel;
        private System.Windows.Forms.RadioButton m_allPropertiesButton;
        private System.Windows.Forms.RadioButton m_nonePropertiesButton;
        private System.Windows.Forms.RadioButton m_selectedPropertiesButton;
        private System.Windows.Forms.Panel m_propertiesListPanel;
        private Elnerex.UI.Controls.ListView m_propertiesListView;
        private System.Windows.Forms.ColumnHeader m_propertyNameColumn;
        private System.Windows.Forms.ColumnHeader m_propertyFormatColumn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesPage));
            m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_headerLabel = new System.Windows.Forms.Label();
            m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            m_allPropertiesButton = new System.Windows.Forms.RadioButton();
            m_nonePropertiesButton = new System.Windows.Forms.RadioButton();
            m_selectedPropertiesButton = new System.Windows.Forms.RadioButton();
            m_propertiesListPanel = new System.Windows.Forms.Panel();
            m_propertiesListView = new Elnerex.UI.Controls.ListView();
            m_propertyNameColumn = new System.Windows.Forms.ColumnHeader();
            m_propertyFormatColumn = new System.Windows.Forms.ColumnHeader();
            m_headerPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            m_propertiesListPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_headerPanel
            // 
            resources.ApplyResources(m_headerPanel, "m_headerPanel");
            m_headerPanel.Controls.Add(m_headerLabel);
            m_headerPanel.Name = "m_headerPanel";
            // 
            // m_headerLabel
            // 
            resources.ApplyResources(m_headerLabel, "m_headerLabel");
            m_headerLabel.Name = "m_headerLabel";
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(m_contentPanel, "m_contentPanel");
            m_contentPanel.Controls.Add(m_allPropertiesButton, 0, 0);
            m_contentPanel.Controls.Add(m_nonePropertiesButton, 0, 1);
            m_contentPanel.Controls.Add(m_selectedPropertiesButton, 0, 2);
            m_contentPanel.Controls.Add(m_propertiesListPanel, 0, 3);
            m_contentPanel.Name = "m_contentPanel";
            // 
            // m_allPropertiesButton
            // 
            resources.ApplyResources(m_allPropertiesButton, "m_allPropertiesButton");
            m_allPropertiesButton.Name = "m_allPropertiesButton";
            m_allPropertiesButton.TabStop = true;
            m_allPropertiesButton.UseVisualStyleBackColor = true;
            m_allPropertiesButton.CheckedChanged += OnPropertiesIncludedTypeChanged;
            // 
            // m_nonePropertiesButton
            // 
            resources.ApplyResources(m_nonePropertiesButton, "m_nonePropertiesButton");
            m_nonePropertiesButton.Name = "m_nonePropertiesButton";
            m_nonePropertiesButton.TabStop = true;
            m_nonePropertiesButton.UseVisualStyleBackColor = true;
            m_nonePropertiesButton.CheckedChanged += OnPropertiesIncludedTypeChanged;
            // 
            // m_selectedPropertiesButton
            // 
            resources.ApplyResources(m_selectedPropertiesButton, "m_selectedPropertiesButton");
            m_selectedPropertiesButton.Name = "m_selectedPropertiesButton";
            m_selectedPropertiesButton.TabStop = true;
            m_selectedPropertiesButton.UseVisualStyleBackColor = true;
            m_selectedPropertiesButton.CheckedChanged += OnPropertiesIncludedTypeChanged;
            // 
            // m_propertiesListPanel
            // 
            m_propertiesListPanel.Controls.Add(m_propertiesListView);
            resources.ApplyResources(m_propertiesListPanel, "m_propertiesListPanel");
            m_propertiesListPanel.Name = "m_propertiesListPanel";
            m_propertiesListPanel.MouseClick += OnPropertiesListPanelMouseClick;
            // 
            // m_propertiesListView
            // 
            m_propertiesListView.CheckBoxes = true;
            m_propertiesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
            {
                m_propertyNameColumn,
                m_propertyFormatColumn
            });
            resources.ApplyResources(m_propertiesListView, "m_propertiesListView");
            m_propertiesListView.FullRowSelect = true;
            m_propertiesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            m_propertiesListView.MultiSelect = false;
            m_propertiesListView.Name = "m_propertiesListView";
            m_propertiesListView.UseCompatibleStateImageBehavior = false;
            m_propertiesListView.View = System.Windows.Forms.View.Details;
            m_propertiesListView.SelectedIndexChanged += OnPropertySelected;
            m_propertiesListView.Resize += OnPropertiesListResized;
            // 
            // m_propertyNameColumn
            // 
            resources.ApplyResources(m_propertyNameColumn, "m_propertyNameColumn");
            // 
            // m_propertyFormatColumn
            // 
            resources.ApplyResources(m_propertyFormatColumn, "m_propertyFormatColumn");
            // 
            // PropertiesPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_contentPanel);
            Controls.Add(m_headerPanel);
            Name = "PropertiesPage";
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            m_propertiesListPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
