/*
 * Wizard page where the user chooses which topic properties an export includes: all of them, none,
 * or only those checked in a list view. UpdateData(false) fills the list once from
 * Settings.MapInfo and copies the saved choice into the radio buttons and checkboxes.
 * UpdateData(true) writes the choice back into Settings.ExportSettings. The m_updatingData flag
 * marks programmatic updates, so the CheckedChanged and SelectedIndexChanged handlers leave the
 * controls alone during a load, and UpdateControls runs once at the end. UpdateControls ties the
 * list's enabled state to the "selected" radio button and to whether any properties exist.
 */
namespace Elnerex.MmWordAddIn.UI.Wizard.ExportPages
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Core;
    using Data;
    using Font = System.Drawing.Font;
    using static Elnerex.AddInLibrary.Data.TopicData;
    using Elnerex.Shell;
    using Elnerex.UI.Controls.Wizard;
    using UI;
    using Property = Data.ExportSettings.Property;

    public partial class PropertiesPage : Page
    {
        /// <summary>
        /// Orders list items by natural string order of their property group ids, so "P2" comes
        /// before "P10".
        /// </summary>
        class PropertiesListSorter : IComparer, IComparer<ListViewItem>
        {
            public int Compare(object o1, object o2)
            {
                // Non-generic entry used by ListView.ListViewItemSorter; it forwards to the typed
                // overload.
                return Compare(o1 as ListViewItem, o2 as ListViewItem);
            }

            public int Compare(ListViewItem i1, ListViewItem i2)
            {
                var result = 0;
                var p1 = i1.Tag as AddInLibrary.Data.TopicData.Property;
                var p2 = i2.Tag as AddInLibrary.Data.TopicData.Property;
                // Items whose Tag is not a TopicData.Property sort before those that are; two such
                // items compare equal.
                if (p1 != null && p2 != null)
                {
                    result = WinShellApi.StrCmpLogicalW(p1.GetPropertyGroupId(), p2.GetPropertyGroupId());
                }
                else if (p1 != null && p2 == null)
                {
                    result = 1;
                }
                else if (p1 == null && p2 != null)
                {
                    result = -1;
                }

                return result;
            }
        }

        /// <summary>
        /// True while code, not the user, changes the controls; checked by UpdateControls and
        /// OnPropertySelected.
        /// </summary>
        private bool m_updatingData;
        /// <summary>
        /// Re-entrancy flag for OnPropertiesListResized while it resizes the columns.
        /// </summary>
        private bool m_propertiesListResizing;

        /// <summary>
        /// Set after the first PopulatePropertiesList call, even when there was nothing to add, so
        /// the list is built only once per page.
        /// </summary>
        private bool m_propertiesListFilled;

        public PropertiesPage()
        {
            InitializeComponent();
            InitializeResources();
        }

        public override string Title => Properties.Resources.PageProperties_Title;

        internal ExportWizard.SettingsInfo Settings { get; set; }

        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            var exportSettings = Settings.ExportSettings;
            if (save)
            {
                // Any save from this page switches the wizard to custom mode.
                Settings.Mode = ExportWizardMode.Custom;

                // Properties
                if (m_allPropertiesButton.Checked)
                {
                    // In All mode the Selected list is left as it was.
                    exportSettings.Properties.IncludedInfo = IncludeType.All;
                }
                else if (m_selectedPropertiesButton.Checked)
                {
                    exportSettings.Properties.IncludedInfo = IncludeType.SelectedOnly;
                    // Only checked rows are stored, each as a new Property copying the Name and
                    // Format of the Tag object.
                    exportSettings.Properties.Selected =
                        m_propertiesListView
                        .Items
                        .Cast<ListViewItem>()
                        .Where(i => i.Checked).Select(i =>
                            new Property
                            {
                                Name = (i.Tag as AddInLibrary.Data.TopicData.Property).Name,
                                Format = (i.Tag as AddInLibrary.Data.TopicData.Property).Format
                            })
                        .ToList();
                }
                else
                {
                    // Reached when neither All nor Selected is checked, which includes the None
                    // button.
                    exportSettings.Properties.IncludedInfo = IncludeType.None;
                }
            }
            else
            {
                if (ParentForm != null)
                {
                    // To avoid strange inter-controls effects during resizing
                    ParentForm.ResizeBegin += OnResizeBegin;
                    ParentForm.ResizeEnd += OnResizeEnd;
                }

                // The guard sets m_updatingData for the whole block and clears it on dispose, so
                // the CheckedChanged events raised below do not run UpdateControls halfway
                // through.
                using (var guard = new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    ParentWizard.SetNavigationButtonsVisible(true);

                    // Properties
                    switch (exportSettings.Properties.IncludedInfo)
                    {
                        // An unknown IncludedInfo value leaves all three buttons unchanged.
                        case IncludeType.All:
                            m_allPropertiesButton.Checked = true;
                            m_nonePropertiesButton.Checked = false;
                            m_selectedPropertiesButton.Checked = false;
                            break;
                        case IncludeType.None:
                            m_allPropertiesButton.Checked = false;
                            m_nonePropertiesButton.Checked = true;
                            m_selectedPropertiesButton.Checked = false;
                            break;
                        case IncludeType.SelectedOnly:
                            m_allPropertiesButton.Checked = false;
                            m_nonePropertiesButton.Checked = false;
                            m_selectedPropertiesButton.Checked = true;
                            break;
                    }

                    // Must run before restoring checks, since there are no items to check until
                    // the list is filled.
                    PopulatePropertiesList();
                    // With no saved selection, rows keep the Checked = true given by
                    // PopulatePropertiesList. Otherwise a row is checked only if a saved entry's
                    // Id equals its group id.
                    if (exportSettings.Properties.Selected?.Any() == true)
                    {
                        m_propertiesListView.Items.Cast<ListViewItem>().ForEach(i =>
                        {
                            i.Checked = exportSettings.Properties.Selected?.Any(p => p.Id == (i.Tag as AddInLibrary.Data.TopicData.Property).GetPropertyGroupId()) ?? false;
                        });
                    }
                }
            }

            // Runs after the guard is disposed, so it is not skipped.
            UpdateControls();
        }

        private void OnResizeBegin(object sender, EventArgs e)
        {
            m_propertiesListView.Scrollable = false;
        }

        private void OnResizeEnd(object sender, EventArgs e)
        {
            m_propertiesListView.Scrollable = true;
        }

        private void OnPropertiesIncludedTypeChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void OnPropertySelected(object sender, EventArgs e)
        {
            // Clicking a row toggles its checkbox instead of leaving it selected. Clearing
            // Selected raises SelectedIndexChanged again, and the flag stops that second event
            // from toggling the row back.
            if (!m_updatingData)
            {
                using (var guard = new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    m_propertiesListView.SelectedItems.Cast<ListViewItem>().ForEach(i =>
                    {
                        i.Checked = !i.Checked;
                        i.Selected = false;
                        i.Focused = false;
                    });
                }
            }
        }

        private void OnPropertiesListResized(object sender, EventArgs e)
        {
            if (!m_propertiesListResizing)
            {
                using (new RAIIGuard(() => m_propertiesListResizing = true, () => m_propertiesListResizing = false))
                {
                    UpdatePropertiesListColumnsSize();
                }
            }
        }

        /// <summary>
        /// Lets a click on the disabled list switch to "selected" mode. Bounds and e.Location are
        /// both in panel coordinates.
        /// </summary>
        private void OnPropertiesListPanelMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (m_propertiesListView.Bounds.Contains(e.Location) &&
                    m_propertiesListView.Items.Cast<ListViewItem>().Any() &&
                    !m_propertiesListView.Enabled)
                {
                    m_selectedPropertiesButton.Checked = true;
                    UpdateControls();
                }
            }
        }

        private void InitializeResources()
        {
            // Keeps the designer font size but swaps in the system caption font family.
            m_headerLabel.Font = new Font(SystemFonts.CaptionFont.FontFamily, m_headerLabel.Font.Size);
        }

        private void PopulatePropertiesList()
        {
            if (m_propertiesListFilled)
            {
                return;
            }

            // Both image lists use the same scaled size, and they are set up before the early
            // returns so the list view always has them.
            var smallImageSize = AssetsManager.GetRibbonScaledSize(new Size(16, 16));
            m_propertiesListView.SmallImageList = new ImageList
                {ColorDepth = ColorDepth.Depth32Bit, ImageSize = smallImageSize};
            m_propertiesListView.LargeImageList = new ImageList
                { ColorDepth = ColorDepth.Depth32Bit, ImageSize = smallImageSize };

            // With no Reader, or no properties, the list stays empty; UpdateControls then disables
            // the Selected button.
            if (Settings?.Reader == null)
            {
                m_propertiesListFilled = true;
                return;
            }

            var properties = Settings.MapInfo.Properties;
            if (!properties.Any())
            {
                m_propertiesListFilled = true;
                return;
            }

            var propertyIcons = ImageAssetsManager.GetImages(ImageType.Properties, smallImageSize.Height, true);
            using (new RAIIGuard(() => m_propertiesListView.BeginUpdate(), () => m_propertiesListView.EndUpdate()))
            {
                // Every item uses image index 0, the first icon of the properties image set.
                using (var image = propertyIcons.Images[0])
                {
                    m_propertiesListView.SmallImageList.Images.Add(image);
                    m_propertiesListView.LargeImageList.Images.Add(image);

                    properties.ForEach(p =>
                    {
                        var itemObject = new ListViewItem
                        {
                            Tag = p,
                            Text = p.Name,
                            Checked = true,
                            Selected = false,
                            ImageIndex = 0
                        };
                        // The second column shows a display title for the property's format.
                        itemObject.SubItems.Add(WizardUtils.GetPropertyFormatTitle(p.Format));
                        m_propertiesListView.Items.Add(itemObject);
                    });

                    SortPropertiesList();
                    UpdatePropertiesListColumnsSize(true);
                }
            }

            m_propertiesListFilled = true;
        }

        private void SortPropertiesList()
        {
            // Assigning the sorter sorts the current items with it. Clearing it afterwards and
            // setting Sorting to None keeps that order without sorting again later.
            m_propertiesListView.ListViewItemSorter = new PropertiesListSorter();
            m_propertiesListView.ListViewItemSorter = null;
            m_propertiesListView.Sorting = SortOrder.None;
        }

        private void UpdatePropertiesListColumnsSize(bool resizeAllColumns = false)
        {
            if (resizeAllColumns)
            {
                // Only the full resize after filling fits the name column to its content; window
                // resizes keep its width.
                m_propertiesListView.AutoResizeColumn(m_propertyNameColumn.Index,
                    ColumnHeaderAutoResizeStyle.ColumnContent);
            }

            // The format column takes the rest of the client width less the list's horizontal
            // margin. For example, width 400, name column 150 and margins 3+3 give 244.
            if (m_propertiesListView.ClientRectangle.Width > m_propertyNameColumn.Width)
            {
                var columnWidth = m_propertiesListView.ClientRectangle.Width - m_propertyNameColumn.Width -
                                  m_propertiesListView.Margin.Size.Width;
                m_propertyFormatColumn.Width = columnWidth;
            }
            else
            {
                // When the name column already fills the client area, the format column is sized
                // to its own content.
                m_propertiesListView.AutoResizeColumn(m_propertyFormatColumn.Index,
                    ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        private void UpdateControls()
        {
            if (m_updatingData)
            {
                return;
            }

            bool selectedPropsType = m_selectedPropertiesButton.Checked;
            bool hasProps = m_propertiesListView.Items.Cast<ListViewItem>().Any();
            // The list is usable only in "selected" mode and only when it has rows. The Selected
            // button is disabled when the list is empty.
            m_propertiesListView.Enabled = hasProps && selectedPropsType;
            m_selectedPropertiesButton.Enabled = hasProps;
        }
    }
}
