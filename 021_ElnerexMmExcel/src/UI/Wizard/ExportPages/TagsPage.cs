/*
 * Lets the user choose whether an export includes all tag groups, none, or only the groups checked
 * in a list. UpdateData(false) loads the saved include mode into the three radio buttons, fills
 * the list from the map's tag groups and restores the saved checks. UpdateData(true) writes the
 * chosen mode back and, in the "selected" mode, the checked groups too. While the page sets
 * controls itself, the m_updatingData flag makes UpdateControls and the row-click toggle do
 * nothing. UpdateControls enables the list only when the "selected" mode is chosen and at least
 * one tag exists.
 */
using JetBrains.Annotations;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using Elnerex.Shell;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI.Wizard.ExportPages
{
    /// <summary>
    /// Exporting wizard wizard page for exporting tags settings.
    /// </summary>
    public partial class TagsPage : Elnerex.UI.Controls.Wizard.Page
    {
        /// <summary>
        /// When true, UpdateControls and OnTagSelected return at once, so checks made by the code
        /// don't toggle rows or change enabled states.
        /// </summary>
        private bool m_updatingData;
        /// <summary>
        /// Stops OnTagsListResized from running again while it is setting the column width.
        /// </summary>
        private bool m_tagsListResizing;
        /// <summary>
        /// Lets PopulateTagsList fill the list only once. Later loads keep the existing items and
        /// only reapply the saved checks.
        /// </summary>
        private bool m_tagsListFilled;

        public TagsPage()
        {
            // InitializeResources reads m_headerLabel.Font, so it must run after the controls are
            // created.
            InitializeComponent();
            InitializeResources();
        }

        /// <inheritdoc />
        [NotNull]
        public override string Title => Resources.PageTags_Title;

        /// <summary>
        /// Settings for this page.
        /// </summary>
        [CanBeNull]
        internal ExportWizard.SettingsInfo Settings { get; set; }

        /// <summary>
        /// Export format.
        /// </summary>
        internal ExportFormat Format => Settings?.Format ?? ExportFormat.Excel;

        /// <inheritdoc />
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);
            // Settings must be assigned before this is called; both branches read ExportSettings
            // from it.
            var exportSettings = Settings.ExportSettings;
            if (save)
            {
                Settings.Mode = ExportWizardMode.Custom;

                if (m_allTagsButton.Checked)
                    exportSettings.TagsGroups.IncludedInfo = IncludeType.All;
                else if (m_selectedTagsButton.Checked)
                {
                    exportSettings.TagsGroups.IncludedInfo = IncludeType.SelectedOnly;
                    // Each item's Tag holds the MarkersGroup made in PopulateTagsList, so this
                    // collects the checked groups. In the All and None modes the earlier Selected
                    // list is left as it was.
                    exportSettings.TagsGroups.Selected = m_tagsListView.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Tag as ExportSettings.MarkersGroup).ToList();
                }
                else
                    exportSettings.TagsGroups.IncludedInfo = IncludeType.None;
            }
            else
            {
                // Scrolling in the list is turned off while the parent form is being resized and
                // turned back on when resizing ends.
                if (ParentForm != null)
                {
                    ParentForm.ResizeBegin += OnResizeBegin;
                    ParentForm.ResizeEnd += OnResizeEnd;
                }
                // Setting Checked on the radio buttons raises CheckedChanged. The flag makes the
                // UpdateControls calls from those events return early.
                using (new Elnerex.UI.RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);
                    // A value outside these three cases leaves the buttons unchanged.
                    switch (exportSettings.TagsGroups.IncludedInfo)
                    {
                        case IncludeType.All:
                            m_allTagsButton.Checked = true;
                            m_noneTagsButton.Checked = false;
                            m_selectedTagsButton.Checked = false;
                            break;
                        case IncludeType.None:
                            m_allTagsButton.Checked = false;
                            m_noneTagsButton.Checked = true;
                            m_selectedTagsButton.Checked = false;
                            break;
                        case IncludeType.SelectedOnly:
                            m_allTagsButton.Checked = false;
                            m_noneTagsButton.Checked = false;
                            m_selectedTagsButton.Checked = true;
                            break;
                    }

                    // The list must be filled before the saved checks can be applied to its items.
                    PopulateTagsList();
                    // Items are matched to the saved groups by Id. For example, saved ids {2} with
                    // items 1, 2, 3 leaves only item 2 checked. With an empty or null selection,
                    // items keep their current checks, which are all checked after the first fill.
                    if (exportSettings.TagsGroups.Selected?.Any() == true)
                        m_tagsListView.Items.Cast<ListViewItem>().ForEach(i => i.Checked = exportSettings.TagsGroups.Selected?.Any(g => g.Id == (i.Tag as ExportSettings.MarkersGroup).Id) == true);
                }
            }

            // Runs after the guard resets m_updatingData, so the enabled states reflect the values
            // just loaded.
            UpdateControls();
        }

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

        private void OnTagSelected(object sender, EventArgs e)
        {
            if (!m_updatingData)
            {
                using (new Elnerex.UI.RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    // Selecting a row flips its checkbox, then clears its selection and focus, so
                    // clicking anywhere on the row acts like clicking the box. The guard keeps the
                    // item changes made here from toggling the row again.
                    m_tagsListView.SelectedItems.Cast<ListViewItem>().ForEach(i =>
                    {
                        i.Checked = !i.Checked;
                        i.Selected = false;
                        i.Focused = false;
                    });
                }
            }
        }

        private void OnTagsListResized(object sender, EventArgs e)
        {
            if (!m_tagsListResizing)
            {
                using (new Elnerex.UI.RAIIGuard(() => m_tagsListResizing = true, () => m_tagsListResizing = false))
                    UpdateTagsListColumnsSize();
            }
        }

        private void OnTagsListPanelMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // e.Location is in the panel's coordinates, the same ones as the list's Bounds. A
                // left click over the disabled, non-empty list switches to the "selected" mode and
                // enables the list.
                if (m_tagsListView.Bounds.Contains(e.Location) && m_tagsListView.Items.Cast<ListViewItem>().Any() &&
                    !m_tagsListView.Enabled)
                {
                    m_selectedTagsButton.Checked = true;
                    UpdateControls();
                }
            }
        }

        /// <summary>
        /// Initialize controls with needed resources.
        /// </summary>
        private void InitializeResources()
        {
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
        }

        private void PopulateTagsList()
        {
            if (!m_tagsListFilled)
            {
                // Icons are 16x16 scaled by the ribbon scale.
                var iconSize = AssetsManager.GetRibbonScaledSize(new Size(16, 16));
                m_tagsListView.SmallImageList = new ImageList {ColorDepth = ColorDepth.Depth32Bit, ImageSize = iconSize};
                m_tagsListView.LargeImageList = new ImageList {ColorDepth = ColorDepth.Depth32Bit, ImageSize = iconSize};
                // Groups are read only when a reader is present. Otherwise the list stays empty,
                // and the flag below still stops any later fill.
                var tagsGroups = Settings?.Reader != null ? Settings.MapInfo.TagsGroups : null;
                if (tagsGroups?.Any() == true)
                {
                    var tagsImages = AssetsManager.GetTagsImages(iconSize.Height, true);
                    using (new Elnerex.UI.RAIIGuard(() => m_tagsListView.BeginUpdate(), () => m_tagsListView.EndUpdate()))
                    using (var noIcon = tagsImages.Images[0])
                    {
                        // Only one image is added, and every item uses index 0. Each list gets its own copy:
                        // Mono's ImageList keeps and draws the image it is given.
                        m_tagsListView.SmallImageList.Images.Add((Image)noIcon.Clone());
                        m_tagsListView.LargeImageList.Images.Add((Image)noIcon.Clone());
                        tagsGroups.ForEach(g =>
                        {
                            // Every group starts checked. Its Tag is a new MarkersGroup holding
                            // the name and id that UpdateData compares and saves.
                            var item = new ListViewItem {Tag = new ExportSettings.MarkersGroup {Name = g.Name, Id = g.Id}, Text = g.Name, Checked = true, Selected = false, ImageIndex = 0};
                            m_tagsListView.Items.Add(item);
                        });
                        SortTagsList();
                        UpdateTagsListColumnsSize();
                    }
                }

                m_tagsListFilled = true;
            }
        }

        private void SortTagsList()
        {
            // Assigning the sorter sorts the items. Clearing it afterwards stops later changes
            // from re-sorting. StrCmpLogicalW compares digits as numbers, so "Tag 2" comes before
            // "Tag 10".
            m_tagsListView.ListViewItemSorter = new TagsListSorter();
            m_tagsListView.ListViewItemSorter = null;
            m_tagsListView.Sorting = SortOrder.None;
        }

        private void UpdateTagsListColumnsSize()
        {
            // The single column fills the client width minus the list's left and right margins: a
            // client width of 300 with margins of 3 gives 294.
            var clientWidth = m_tagsListView.ClientRectangle.Width - m_tagsListView.Margin.Size.Width;
            m_tagNameColumn.Width = clientWidth;
        }

        private void UpdateControls()
        {
            if (!m_updatingData)
            {
                var showTags = m_selectedTagsButton.Checked;
                bool isAnyTag = m_tagsListView.Items.Cast<ListViewItem>().Any();
                m_tagsListView.Enabled = isAnyTag && showTags;
                // With no items, the "selected" option is disabled as well as the list.
                m_selectedTagsButton.Enabled = isAnyTag;
            }
        }

        private class TagsListSorter : IComparer, IComparer<ListViewItem>
        {
            public int Compare(object o1, object o2) =>
                Compare(o1 as ListViewItem, o2 as ListViewItem);

            public int Compare(ListViewItem i1, ListViewItem i2) =>
                WinShellApi.StrCmpLogicalW(i1.Text, i2.Text);
        }
    }
}
