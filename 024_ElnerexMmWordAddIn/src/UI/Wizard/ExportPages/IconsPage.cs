/*
 * Lets the user choose which icon groups an export includes: all of them, none, or only the
 * checked ones in a list. UpdateData(false) copies Settings.ExportSettings into the radio buttons,
 * the list and the group-name checkbox, and builds the list once from Settings.Reader and
 * Settings.MapInfo. UpdateData(true) writes the choices back and sets Settings.Mode to Custom.
 * While the page sets controls itself, m_updatingData keeps UpdateControls and row toggling from
 * reacting to the events that raises. Settings must be assigned before UpdateData runs, since it
 * is read without a null check.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Data;
using Font = System.Drawing.Font;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.Shell;
using Elnerex.UI.Controls.Wizard;
using ListView = Elnerex.UI.Controls.ListView;

#endregion

namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    public partial class IconsPage : Page
    {
        /// <summary>
        /// True while UpdateData(false) sets control state or OnIconSelected toggles rows;
        /// UpdateControls and OnIconSelected return early while it is set, so the CheckedChanged
        /// and SelectedIndexChanged events raised by those assignments do nothing.
        /// </summary>
        private bool m_updatingData;
        /// <summary>
        /// Makes OnIconsListResized ignore any Resize event raised while the column width is being
        /// updated.
        /// </summary>
        private bool m_iconsListResizing;
        /// <summary>
        /// Set after the first PopulateIconsList call even when no reader was available, so the
        /// list is built at most once per page instance.
        /// </summary>
        private bool m_iconsListFilled;

        /// <summary>
        /// Orders rows by text with the shell's logical comparison, where digit runs compare by
        /// numeric value, so "Group 2" sorts before "Group 10".
        /// </summary>
        private class IconsListSorter : IComparer, IComparer<ListViewItem>
        {
            public int Compare(object o1, object o2)
            {
                return Compare(o1 as ListViewItem, o2 as ListViewItem);
            }

            public int Compare(ListViewItem i1, ListViewItem i2)
            {
                return WinShellApi.StrCmpLogicalW(i1.Text, i2.Text);
            }
        }

        public IconsPage()
        {
            InitializeComponent();
            InitializeResources();
        }

        public override string Title
        {
            get { return Resources.PageIcons_Title; }
        }

        internal ExportWizard.SettingsInfo Settings { get; set; }

        /// <summary>
        /// The base call runs first; UpdateControls runs last, outside the guard, so it sees the
        /// final control state.
        /// </summary>
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            ExportSettings settings = Settings.ExportSettings;

            if (save)
            {
                // Saving any choice on this page marks the wizard as customised.
                Settings.Mode = ExportWizardMode.Custom;

                if (m_allIconsButton.Checked)
                {
                    settings.IconsGroups.IncludedInfo = IncludeType.All;
                }
                else if (m_selectedIconsButton.Checked)
                {
                    settings.IconsGroups.IncludedInfo = IncludeType.SelectedOnly;
                    // The saved list holds the MarkersGroup objects kept in each checked row's
                    // Tag; it is only replaced in this branch, so choosing All or None keeps the
                    // previous selection.
                    settings.IconsGroups.Selected =
                        m_iconsListView.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(
                            i => i.Tag as ExportSettings.MarkersGroup).ToList();
                }
                else
                {
                    settings.IconsGroups.IncludedInfo = IncludeType.None;
                }

                settings.IconsGroups.IncludeGroupName = m_includeIconGroupName.Checked;
            }
            else
            {
                // The list's scrollbars are hidden while the host form is being resized and
                // restored when resizing ends.
                if (ParentForm != null)
                {
                    ParentForm.ResizeBegin += OnResizeBegin;
                    ParentForm.ResizeEnd += OnResizeEnd;
                }

                using (
                    new RAIIGuard(
                        () => { m_updatingData = true; },
                        () => { m_updatingData = false; }))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);

                    // An IncludedInfo value outside these three cases leaves the radio buttons as
                    // they were.
                    switch (settings.IconsGroups.IncludedInfo)
                    {
                        case IncludeType.All:
                            m_allIconsButton.Checked = true;
                            m_noneIconsButton.Checked = false;
                            m_selectedIconsButton.Checked = false;
                            break;
                        case IncludeType.None:
                            m_allIconsButton.Checked = false;
                            m_noneIconsButton.Checked = true;
                            m_selectedIconsButton.Checked = false;
                            break;
                        case IncludeType.SelectedOnly:
                            m_allIconsButton.Checked = false;
                            m_noneIconsButton.Checked = false;
                            m_selectedIconsButton.Checked = true;
                            break;
                    }

                    PopulateIconsList();
                    // Rows are matched to the saved selection by Id. Saved Ids 3 and 7 with rows
                    // 3, 5 and 7 leave row 5 unchecked. With no saved selection the rows keep
                    // their current state, which after the first fill is all checked.
                    if (settings.IconsGroups.Selected?.Any() == true)
                    {
                        m_iconsListView.Items.Cast<ListViewItem>().ForEach(
                            i =>
                            {
                                bool check = settings.IconsGroups.Selected?.Any(g => g.Id == (i.Tag as ExportSettings.MarkersGroup).Id) ==
                                             true;
                                i.Checked = check;
                            });
                    }

                    m_includeIconGroupName.Checked = settings.IconsGroups.IncludeGroupName;
                }
            }

            // Runs after the guard has reset m_updatingData, so the enabled state follows the
            // values just loaded.
            UpdateControls();
        }

        private void OnResizeBegin(object sender, EventArgs e)
        {
            m_iconsListView.Scrollable = false;
        }

        private void OnResizeEnd(object sender, EventArgs e)
        {
            m_iconsListView.Scrollable = true;
        }

        private void OnIconsIncludedTypeChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Clicking a row toggles its checkbox. Selection and focus are then cleared so no row
        /// stays highlighted. The guard keeps the SelectedIndexChanged raised by clearing Selected
        /// from toggling the row a second time.
        /// </summary>
        private void OnIconSelected(object sender, EventArgs e)
        {
            if (!m_updatingData)
            {
                using (
                    new RAIIGuard(
                        () => { m_updatingData = true; },
                        () => { m_updatingData = false; }))
                {
                    m_iconsListView.SelectedItems.Cast<ListViewItem>().ForEach(
                        i =>
                        {
                            i.Checked = !i.Checked;
                            i.Selected = false;
                            i.Focused = false;
                        });
                }
            }
        }

        private void OnIconsListResized(object sender, EventArgs e)
        {
            if (!m_iconsListResizing)
            {
                using (
                    new RAIIGuard(
                        () => { m_iconsListResizing = true; },
                        () => { m_iconsListResizing = false; }))
                {
                    UpdateIconsListColumnsSize();
                }
            }
        }

        /// <summary>
        /// A left click inside the list's bounds, while the list is disabled but has rows, switches
        /// to the selected-only option and enables the list. The list's Bounds and e.Location are
        /// both in panel coordinates.
        /// </summary>
        private void OnIconsListPanelMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (m_iconsListView.Bounds.Contains(e.Location) &&
                    m_iconsListView.Items.Cast<ListViewItem>().Any() && !m_iconsListView.Enabled)
                {
                    m_selectedIconsButton.Checked = true;
                    UpdateControls();
                }
            }
        }

        private void InitializeResources()
        {
            // Keeps the designer's font size but uses the system caption font family.
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
        }

        private void PopulateIconsList()
        {
            if (!m_iconsListFilled)
            {
                if (Settings?.Reader != null)
                {
                    // The 16x16 base size is scaled to match the ribbon's scaling.
                    Size iconSize = AssetsManager.GetRibbonScaledSize(new Size(16, 16));

                    // Both image lists get the same size and receive images in the same order, so
                    // a row's ImageIndex points to the same picture in either view.
                    m_iconsListView.SmallImageList = new ImageList
                                                         {
                                                             ColorDepth = ColorDepth.Depth32Bit,
                                                             ImageSize = iconSize
                                                         };
                    m_iconsListView.LargeImageList = new ImageList
                                                         {
                                                             ColorDepth = ColorDepth.Depth32Bit,
                                                             ImageSize = iconSize
                                                         };

                    IMapReader reader = Settings.Reader;
                    List<MarkersGroup> groups = Settings.MapInfo.IconsGroups;
                    if (groups.Any())
                    {
                        // BeginUpdate/EndUpdate wrap the adds, the sort and the column sizing, so
                        // the list redraws once at the end.
                        using (
                            new RAIIGuard(
                                () => m_iconsListView.BeginUpdate(),
                                () => m_iconsListView.EndUpdate()))
                        {
                            // Each group is opened through the reader. Its row gets a new
                            // MarkersGroup carrying only Name and Id, and starts checked.
                            groups.ForEach(
                                g =>
                                    {
                            using (IGroupReader gr = reader.GetIconsGroup(g.Id))
                            {
                                ListViewItem item = new ListViewItem
                                                        {
                                                            Tag =
                                                                new ExportSettings.MarkersGroup
                                                                    {
                                                                        Name = g.Name,
                                                                        Id = g.Id
                                                                    },
                                                            Text = g.Name,
                                                            Checked = true,
                                                            Selected = false
                                                        };

                                // The group's first marker supplies the row icon. If that marker
                                // is not an IconMarker or no image stream is returned, the row
                                // keeps its default image index.
                                if (gr.Markers.FirstOrDefault() is IconMarker iconMarker)
                                {
                                    using (Stream stream = reader.GetGroupIconImage(g.Id,
                                        iconMarker.Signature))
                                    {
                                        if (stream != null)
                                        {
                                            using (Image iconImage = Image.FromStream(stream))
                                            {
                                                using (Image scaledIconImage =
                                                    AssetsManager.GetScaledImage(iconImage, iconSize))
                                                {
                                                    m_iconsListView.SmallImageList.Images.Add(scaledIconImage);
                                                    m_iconsListView.LargeImageList.Images.Add(scaledIconImage);
                                                    // Index of the image just appended, valid in both
                                                    // lists because each image is added to both.
                                                    item.ImageIndex =
                                                        m_iconsListView.SmallImageList.Images.Count - 1;
                                                }
                                            }
                                        }
                                    }
                                }

                                m_iconsListView.Items.Add(item);
                            }
                                });

                            SortIconsList();
                            UpdateIconsListColumnsSize();
                        }
                    }
                }

                m_iconsListFilled = true;
            }
        }

        private void SortIconsList()
        {
            // Assigning a sorter sorts the current rows once. Clearing it and setting Sorting to
            // None then keeps the list from re-sorting later.
            m_iconsListView.ListViewItemSorter = new IconsListSorter();
            m_iconsListView.ListViewItemSorter = null;
            m_iconsListView.Sorting = SortOrder.None;
        }

        private void UpdateIconsListColumnsSize()
        {
            // The single column fills the client width minus the horizontal margin. For example, a
            // client width of 300 with margins of 3 on each side gives 294.
            int listViewItemsAreaWidth = m_iconsListView.ClientRectangle.Width - m_iconsListView.Margin.Size.Width;
            m_iconNameColumn.Width = listViewItemsAreaWidth;
        }

        /// <summary>
        /// Rules applied: the list is enabled only when it has rows and selected-only is chosen;
        /// the selected-only button is disabled when the list is empty; the group-name checkbox is
        /// enabled under All, or under selected-only with rows. Nothing changes while
        /// m_updatingData is set.
        /// </summary>
        private void UpdateControls()
        {
            if (!m_updatingData)
            {
                bool checkAll = m_allIconsButton.Checked;
                bool checkSelectedOnly = m_selectedIconsButton.Checked;
                bool hasItems = m_iconsListView.Items.Cast<ListViewItem>().Any();

                m_iconsListView.Enabled = hasItems && checkSelectedOnly;

                m_selectedIconsButton.Enabled = hasItems;
                // && binds tighter than ||, so this reads checkAll || (hasItems &&
                // checkSelectedOnly).
                m_includeIconGroupName.Enabled = checkAll || hasItems && checkSelectedOnly;
            }
        }
    }

    public partial class IconsPage
    {
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only when disposing explicitly is the designer container released; base disposal
            // follows in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IconsPage));
            m_headerPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_headerLabel = new System.Windows.Forms.Label();
            m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            m_includeIconGroupName = new System.Windows.Forms.CheckBox();
            m_allIconsButton = new System.Windows.Forms.RadioButton();
            m_noneIconsButton = new System.Windows.Forms.RadioButton();
            m_selectedIconsButton = new System.Windows.Forms.RadioButton();
            m_iconsListPanel = new System.Windows.Forms.Panel();
            m_iconsListView = new Elnerex.UI.Controls.ListView();
            m_iconNameColumn = new System.Windows.Forms.ColumnHeader();
            m_headerPanel.SuspendLayout();
            m_contentPanel.SuspendLayout();
            m_iconsListPanel.SuspendLayout();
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
            this.m_contentPanel.Controls.Add(this.m_includeIconGroupName, 0, 4);
            this.m_contentPanel.Controls.Add(this.m_allIconsButton, 0, 0);
            this.m_contentPanel.Controls.Add(this.m_noneIconsButton, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_selectedIconsButton, 0, 2);
            this.m_contentPanel.Controls.Add(this.m_iconsListPanel, 0, 3);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // m_includeIconGroupName
            // 
            resources.ApplyResources(this.m_includeIconGroupName, "m_includeIconGroupName");
            this.m_includeIconGroupName.Name = "m_includeIconGroupName";
            this.m_includeIconGroupName.UseVisualStyleBackColor = true;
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
            m_headerPanel.ResumeLayout(false);
            m_headerPanel.PerformLayout();
            m_contentPanel.ResumeLayout(false);
            m_contentPanel.PerformLayout();
            m_iconsListPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FlowLayoutPanel m_headerPanel;
        private Label m_headerLabel;
        private TableLayoutPanel m_contentPanel;
        private CheckBox m_includeIconGroupName;
        private RadioButton m_allIconsButton;
        private RadioButton m_noneIconsButton;
        private RadioButton m_selectedIconsButton;
        private Panel m_iconsListPanel;
        /// <summary>
        /// Declared with the ListView alias, so this is the add-in's own list control rather than
        /// the Windows Forms one.
        /// </summary>
        private ListView m_iconsListView;
        private ColumnHeader m_iconNameColumn;
    }
}
