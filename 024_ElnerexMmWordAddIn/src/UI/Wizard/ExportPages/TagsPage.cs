/*
 * Wizard page that lets the user choose which tag groups an export includes: all of them, none, or
 * a checked subset from a list. UpdateData moves values both ways between the shared Settings
 * object and the controls. Loading sets the radio buttons, fills the list once from the map info,
 * and restores checks by group Id. Saving writes the choice back and switches the wizard mode to
 * custom. The m_updatingData flag blocks UpdateControls and the row-toggle handler while values
 * are set from code; UpdateControls then enables the list and the group-name checkbox to match the
 * radio choice.
 */
namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Drawing;
    using global::System.Linq;
    using global::System.Windows.Forms;
    using Elnerex.UI.Controls.Wizard;

    using Core;
    using Properties;
    using Elnerex.Shell;
    using Elnerex.UI.Controls;
    using RadioButton = System.Windows.Forms.RadioButton; using CheckBox = System.Windows.Forms.CheckBox;

    public class TagsPage : Page
    {
        public TagsPage() : base()
        {
            InitializeComponent();
            InitializeResources();
        }

        public override string Title => Resources.PageTags_Title;

        #region Data

        /// <summary>
        /// Must be assigned before UpdateData runs, which reads it without a null check;
        /// PopulateTagsList tolerates null only through Settings?.Reader.
        /// </summary>
        internal ExportWizard.SettingsInfo Settings { get; set; }

        #endregion Data

        #region UpdateData

        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            var exportSettings = Settings.ExportSettings;

            if (save)
            {
                // Every save from this page marks the wizard mode as Custom, even when nothing on
                // the page was changed.
                Settings.Mode = ExportWizardMode.Custom;

                if (m_allTagsButton.Checked)
                {
                    exportSettings.TagsGroups.IncludedInfo = Data.IncludeType.All;
                }
                else if (m_selectedTagsButton.Checked)
                {
                    exportSettings.TagsGroups.IncludedInfo = Data.IncludeType.SelectedOnly;
                    // Stores the Tag objects of checked rows, which are the MarkersGroup copies
                    // built in PopulateTagsList; with no rows checked this is an empty list, not
                    // null.
                    exportSettings.TagsGroups.Selected = m_tagsListView.Items.Cast<ListViewItem>()
                        .Where(i => i.Checked)
                        .Select(i => i.Tag as Data.ExportSettings.MarkersGroup)
                        .ToList()
                        ;

                }
                else
                {
                    // Reached when the none button is checked, and also when no radio button is
                    // checked at all.
                    exportSettings.TagsGroups.IncludedInfo = Data.IncludeType.None;
                }

                exportSettings.TagsGroups.IncludeGroupName = m_includeTagGroupName.Checked;
            }
            else
            {
                if (ParentForm != null)
                {
                    ParentForm.ResizeBegin += OnResizeBegin;
                    ParentForm.ResizeEnd += OnResizeEnd;
                }

                // While the guard holds, the CheckedChanged events raised by the assignments below
                // do not reach UpdateControls. The guard is released at the end of this block,
                // before the final UpdateControls call.
                using var raii = new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false);

                ParentWizard.SetNavigationButtonsVisible(true);

                // Any IncludeType value other than these three leaves the buttons as they were.
                switch (exportSettings.TagsGroups.IncludedInfo)
                {
                    case Data.IncludeType.All: m_allTagsButton.Checked = true; m_noneTagsButton.Checked = false; m_selectedTagsButton.Checked = false; break;
                    case Data.IncludeType.None: m_allTagsButton.Checked = false; m_noneTagsButton.Checked = true; m_selectedTagsButton.Checked = false; break;
                    case Data.IncludeType.SelectedOnly: m_allTagsButton.Checked = false; m_noneTagsButton.Checked = false; m_selectedTagsButton.Checked = true; break;
                }

                PopulateTagsList();

                // Matching is by Id, so checks are restored even if a group's name has changed.
                // Rows whose Id is absent from Selected become unchecked; when Selected is null or
                // empty, rows keep the checked default from PopulateTagsList.
                if (exportSettings.TagsGroups.Selected?.Any() == true)
                {
                    m_tagsListView.Items.Cast<ListViewItem>().ForEach(i =>
                    {
                        var c = exportSettings.TagsGroups.Selected?.Any(g =>
                        {
                            return g.Id == (i.Tag as Data.ExportSettings.MarkersGroup).Id;
                        }) == true
                        ;
                        i.Checked = c;
                    });
                }

                m_includeTagGroupName.Checked = exportSettings.TagsGroups.IncludeGroupName;
            }

            UpdateControls();
        }

        #endregion UpdateData

        #region Event Handlers

        /// <summary>
        /// Scrolling is switched off while the parent form is being resized and switched back on
        /// when the resize ends.
        /// </summary>
        private void OnResizeBegin(object sender, EventArgs e)
        {
            m_tagsListView.Scrollable = false;
        }

        private void OnResizeEnd(object sender, EventArgs e)
        {
            m_tagsListView.Scrollable = true;
        }

        private void OnTagsIncludedTypeChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Clicking a row toggles its checkbox instead of leaving it selected; selection and focus
        /// are then cleared so no highlight remains. The guard stops the SelectedIndexChanged
        /// raised by clearing Selected from toggling the row back.
        /// </summary>
        private void OnTagSelected(object sender, EventArgs e)
        {
            if (m_updatingData) return;

            using var raii = new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false);

            m_tagsListView.SelectedItems.Cast<ListViewItem>().ForEach(i =>
            {
                i.Checked = !i.Checked;
                i.Selected = false;
                i.Focused = false;
            });
        }

        private void OnTagsListResized(object sender, EventArgs e)
        {
            // Prevents re-entry if setting the column width resizes the list again.
            if (m_tagsListResizing) return;

            using var raii = new RAIIGuard(() => m_tagsListResizing = true, () => m_tagsListResizing = false);

            UpdateTagsListColumnsSize();
        }

        /// <summary>
        /// A disabled list does not receive clicks, so the surrounding panel handles them. A left
        /// click inside the list bounds, while the list has rows, switches to selected-tags mode
        /// and enables the list.
        /// </summary>
        private void OnTagsListPanelMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (m_tagsListView.Bounds.Contains(e.Location) &&
                    m_tagsListView.Items.Cast<ListViewItem>().Any() &&
                    !m_tagsListView.Enabled
                   )
                {
                    m_selectedTagsButton.Checked = true;
                    UpdateControls();
                }
            }
        }

        #endregion Event Handlers

        #region Utility
        private bool m_updatingData;
        private bool m_tagsListResizing;
        private bool m_tagsListFilled;

        private void InitializeResources()
        {
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
        }

        private void PopulateTagsList()
        {
            // Runs once per page instance; later loads keep the existing rows and only reapply
            // their checks.
            if (m_tagsListFilled) return;

            // One size, scaled from 16x16, is used for both image lists and for fetching the tag
            // icon, so the icon fits both lists.
            Size k = AssetsManager.GetRibbonScaledSize(new Size(16, 16));

            m_tagsListView.SmallImageList = new ImageList
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = k
            };

            m_tagsListView.LargeImageList = new ImageList
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = k
            };

            var reader = Settings?.Reader;

            if (reader != null)
            {
                MapInfo mapInfo = Settings.MapInfo;

                List<AddInLibrary.Data.MarkersGroup> groups = mapInfo.TagsGroups;

                if (groups.Any())
                {
                    // Only the first image is used, and every row points to index 0.
                    ImageList images = ImageAssetsManager.GetImages(ImageType.Tags, k.Height, true);

                    using var raii = new RAIIGuard(() => m_tagsListView.BeginUpdate(), () => m_tagsListView.EndUpdate());

                    using (var image = images.Images[0])
                    {
                        m_tagsListView.SmallImageList.Images.Add(image);
                        m_tagsListView.LargeImageList.Images.Add(image);

                        groups.ForEach(g =>
                        {
                            // New rows start checked, so if there is no saved selection, every
                            // group is included.
                            var item = new ListViewItem
                            {
                                Tag = new Data.ExportSettings.MarkersGroup { Name = g.Name, Id = g.Id },
                                Text = g.Name,
                                Checked = true,
                                Selected = false,
                                ImageIndex = 0
                            };

                            m_tagsListView.Items.Add(item);
                        });

                        SortTagsList();

                        UpdateTagsListColumnsSize();
                    }
                }
            }

            m_tagsListFilled = true;
        }

        /// <summary>
        /// Orders rows by their text using the shell's logical comparison, so digit runs compare by
        /// value: "Tag 2" sorts before "Tag 10".
        /// </summary>
        private class TagsListSorter : IComparer<ListViewItem>, IComparer
        {
            public int Compare(object o1, object o2) => Compare(o1 as ListViewItem, o2 as ListViewItem);

            public int Compare(ListViewItem i1, ListViewItem i2) => WinShellApi.StrCmpLogicalW(i1.Text, i2.Text);
        }

        /// <summary>
        /// Assigning a sorter sorts the items at that moment. The sorter is then removed and
        /// Sorting set to None so later changes are not re-sorted automatically.
        /// </summary>
        private void SortTagsList()
        {
            m_tagsListView.ListViewItemSorter = new TagsListSorter();
            m_tagsListView.ListViewItemSorter = null;
            m_tagsListView.Sorting = SortOrder.None;
        }

        private void UpdateTagsListColumnsSize()
        {
            // The single column spans the client width minus the left and right margins; for
            // example, a width of 300 with margins of 3 and 3 gives 294.
            var sz = m_tagsListView.ClientRectangle.Width - m_tagsListView.Margin.Size.Width;

            m_tagNameColumn.Width = sz;
        }

        /// <summary>
        /// Skipped while m_updatingData is set; UpdateData calls it once more after its guard ends.
        /// </summary>
        private void UpdateControls()
        {
            if (m_updatingData) return;

            var all = m_allTagsButton.Checked;
            var sel = m_selectedTagsButton.Checked;
            var any = m_tagsListView.Items.Cast<ListViewItem>().Any();

            // Examples: with rows present and the selected button checked, all three controls are
            // enabled. With All checked and no rows, the list and the selected button are
            // disabled, but the group-name checkbox stays enabled. With None checked, the
            // group-name checkbox is disabled.
            m_tagsListView.Enabled = any && sel;
            m_selectedTagsButton.Enabled = any;
            m_includeTagGroupName.Enabled = all || any && sel;
        }
        #endregion Utility

        #region Win Form Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three radio buttons share OnTagsIncludedTypeChanged. The list's SelectedIndexChanged
        /// and Resize events drive the row toggling and column sizing above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagsPage));
            this.m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_headerLabel = new System.Windows.Forms.Label();
            this.m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_includeTagGroupName = new System.Windows.Forms.CheckBox();
            this.m_allTagsButton = new System.Windows.Forms.RadioButton();
            this.m_noneTagsButton = new System.Windows.Forms.RadioButton();
            this.m_selectedTagsButton = new System.Windows.Forms.RadioButton();
            this.m_iconsListPanel = new System.Windows.Forms.Panel();
            this.m_tagsListView = new Elnerex.UI.Controls.ListView();
            this.m_tagNameColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_headerPanel.SuspendLayout();
            this.m_contentPanel.SuspendLayout();
            this.m_iconsListPanel.SuspendLayout();
            this.SuspendLayout();
            // m_headerPanel
            resources.ApplyResources(this.m_headerPanel, "m_headerPanel");
            this.m_headerPanel.Controls.Add(this.m_headerLabel);
            this.m_headerPanel.Name = "m_headerPanel";
            // m_headerLabel
            resources.ApplyResources(this.m_headerLabel, "m_headerLabel");
            this.m_headerLabel.Name = "m_headerLabel";
            // m_contentPanel
            resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
            this.m_contentPanel.Controls.Add(this.m_includeTagGroupName, 0, 4);
            this.m_contentPanel.Controls.Add(this.m_allTagsButton, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_noneTagsButton, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_selectedTagsButton, 0, 2);
            this.m_contentPanel.Controls.Add(this.m_iconsListPanel, 0, 3);
            this.m_contentPanel.Name = "m_contentPanel";
            // m_includeTagGroupName
            resources.ApplyResources(this.m_includeTagGroupName, "m_includeTagGroupName");
            this.m_includeTagGroupName.Name = "m_includeTagGroupName";
            this.m_includeTagGroupName.UseVisualStyleBackColor = true;
            // m_allTagsButton
            resources.ApplyResources(this.m_allTagsButton, "m_allTagsButton");
            this.m_allTagsButton.Name = "m_allTagsButton";
            this.m_allTagsButton.TabStop = true;
            this.m_allTagsButton.UseVisualStyleBackColor = true;
            this.m_allTagsButton.CheckedChanged += new System.EventHandler(this.OnTagsIncludedTypeChanged);
            // m_noneTagsButton
            resources.ApplyResources(this.m_noneTagsButton, "m_noneTagsButton");
            this.m_noneTagsButton.Name = "m_noneTagsButton";
            this.m_noneTagsButton.TabStop = true;
            this.m_noneTagsButton.UseVisualStyleBackColor = true;
            this.m_noneTagsButton.CheckedChanged += new System.EventHandler(this.OnTagsIncludedTypeChanged);
            // m_selectedTagsButton
            resources.ApplyResources(this.m_selectedTagsButton, "m_selectedTagsButton");
            this.m_selectedTagsButton.Name = "m_selectedTagsButton";
            this.m_selectedTagsButton.TabStop = true;
            this.m_selectedTagsButton.UseVisualStyleBackColor = true;
            this.m_selectedTagsButton.CheckedChanged += new System.EventHandler(this.OnTagsIncludedTypeChanged);
            // m_iconsListPanel
            this.m_iconsListPanel.Controls.Add(this.m_tagsListView);
            resources.ApplyResources(this.m_iconsListPanel, "m_iconsListPanel");
            this.m_iconsListPanel.Name = "m_iconsListPanel";
            this.m_iconsListPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnTagsListPanelMouseClick);
            // m_tagsListView
            this.m_tagsListView.CheckBoxes = true;
            this.m_tagsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_tagNameColumn});
            resources.ApplyResources(this.m_tagsListView, "m_tagsListView");
            this.m_tagsListView.FullRowSelect = true;
            this.m_tagsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_tagsListView.MultiSelect = false;
            this.m_tagsListView.Name = "m_tagsListView";
            this.m_tagsListView.UseCompatibleStateImageBehavior = false;
            this.m_tagsListView.View = System.Windows.Forms.View.Details;
            this.m_tagsListView.SelectedIndexChanged += new System.EventHandler(this.OnTagSelected);
            this.m_tagsListView.Resize += new System.EventHandler(this.OnTagsListResized);
            // m_tagNameColumn
            resources.ApplyResources(this.m_tagNameColumn, "m_tagNameColumn");
            // TagsPage
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Controls.Add(this.m_headerPanel);
            this.Name = "TagsPage";
            this.m_headerPanel.ResumeLayout(false);
            this.m_headerPanel.PerformLayout();
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            this.m_iconsListPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private FlowLayoutPanel m_headerPanel;
        private Label m_headerLabel;
        private TableLayoutPanel m_contentPanel;
        private RadioButton m_allTagsButton;
        private RadioButton m_noneTagsButton;
        private RadioButton m_selectedTagsButton;
        private Panel m_iconsListPanel;
        private Elnerex.UI.Controls.ListView m_tagsListView;
        private ColumnHeader m_tagNameColumn;
        private CheckBox m_includeTagGroupName;
        #endregion Win Form Designer
    }
}
