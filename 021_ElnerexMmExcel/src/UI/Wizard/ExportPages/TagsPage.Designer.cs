using System.ComponentModel;
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    partial class TagsPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TagsPage));
            this.m_headerPanel = new FlowLayoutPanel();
            this.m_headerLabel = new Label();
            this.m_contentPanel = new TableLayoutPanel();
            this.m_allTagsButton = new RadioButton();
            this.m_noneTagsButton = new RadioButton();
            this.m_selectedTagsButton = new RadioButton();
            this.m_iconsListPanel = new Panel();
            this.m_tagsListView = new Elnerex.UI.Controls.ListView();
            this.m_tagNameColumn = new ColumnHeader();
            m_headerPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            m_iconsListPanel.SuspendLayout();
            SuspendLayout();
            resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
            m_headerPanel.Controls.Add(m_headerLabel);
            m_headerPanel.Name = "m_headerPanel";
            resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
            m_headerLabel.Name = "m_headerLabel";
            resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
            m_contentPanel.Controls.Add(this.m_allTagsButton, 0, 0);
            m_contentPanel.Controls.Add(this.m_noneTagsButton, 0, 1);
            m_contentPanel.Controls.Add(this.m_selectedTagsButton, 0, 2);
            m_contentPanel.Controls.Add(this.m_iconsListPanel, 0, 3);
            m_contentPanel.Name = "m_contentPanel";
            resources.ApplyResources(this.m_allTagsButton, "m_allTagsButton");
            m_allTagsButton.Name = "m_allTagsButton";
            m_allTagsButton.TabStop = true;
            m_allTagsButton.UseVisualStyleBackColor = true;
            m_allTagsButton.CheckedChanged += new System.EventHandler(OnTagsIncludedTypeChanged);
            resources.ApplyResources(this.m_noneTagsButton, "m_noneTagsButton");
            m_noneTagsButton.Name = "m_noneTagsButton";
            m_noneTagsButton.TabStop = true;
            m_noneTagsButton.UseVisualStyleBackColor = true;
            m_noneTagsButton.CheckedChanged += new System.EventHandler(OnTagsIncludedTypeChanged);
            resources.ApplyResources(this.m_selectedTagsButton, "m_selectedTagsButton");
            m_selectedTagsButton.Name = "m_selectedTagsButton";
            m_selectedTagsButton.TabStop = true;
            m_selectedTagsButton.UseVisualStyleBackColor = true;
            m_selectedTagsButton.CheckedChanged += new System.EventHandler(OnTagsIncludedTypeChanged);
            m_iconsListPanel.Controls.Add(this.m_tagsListView);
            resources.ApplyResources(this.m_iconsListPanel, "m_iconsListPanel");
            m_iconsListPanel.Name = "m_iconsListPanel";
            m_iconsListPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(OnTagsListPanelMouseClick);
            this.m_tagsListView.CheckBoxes = true;
            this.m_tagsListView.Columns.AddRange(new ColumnHeader[] {
                this.m_tagNameColumn
            });
            resources.ApplyResources(this.m_tagsListView, "m_tagsListView");
            this.m_tagsListView.FullRowSelect = true;
            this.m_tagsListView.HeaderStyle = ColumnHeaderStyle.None;
            this.m_tagsListView.MultiSelect = false;
            this.m_tagsListView.Name = "m_tagsListView";
            this.m_tagsListView.UseCompatibleStateImageBehavior = false;
            this.m_tagsListView.View = View.Details;
            this.m_tagsListView.SelectedIndexChanged += new System.EventHandler(OnTagSelected);
            this.m_tagsListView.Resize += new System.EventHandler(OnTagsListResized);
            resources.ApplyResources(this.m_tagNameColumn, "m_tagNameColumn");
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(this.m_contentPanel);
            Controls.Add(this.m_headerPanel);
            Name = "TagsPage";
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            m_iconsListPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private FlowLayoutPanel m_headerPanel;
        private Label m_headerLabel;
        private TableLayoutPanel m_contentPanel;
        private RadioButton m_allTagsButton;
        private RadioButton m_noneTagsButton;
        private RadioButton m_selectedTagsButton;
        private Panel m_iconsListPanel;
        private Elnerex.UI.Controls.ListView m_tagsListView;
        private ColumnHeader m_tagNameColumn;
    }
}
