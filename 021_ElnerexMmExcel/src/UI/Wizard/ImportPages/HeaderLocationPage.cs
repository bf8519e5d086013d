/*
 * Lets the user choose whether the imported header data runs vertically or horizontally, and which
 * grid line holds the headers. Each candidate line appears as a radio button that previews its
 * first cells. UpdateData(false) loads the saved orientation, selection and shown count into the
 * controls under the m_updatingData guard, and UpdateData(true) writes them back. Changing the
 * orientation rebuilds the buttons from grid index 0 and keeps the selection, while the show-more
 * link appends another chunk after the last item. Each item's list position equals its GridIndex
 * and its table row.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using Elnerex.MmExcel.UI.Wizard.ImportPages.Controls;
using Elnerex.MmExcel.Properties;
using Elnerex.MmExcel.Core.Commands;
using Elnerex.MmExcel.Core;
using Elnerex.IO.Grid;
using static Elnerex.MmExcel.Core.ImportLayout;
using static Elnerex.MmExcel.Core.ImportSource;
using Elnerex.AddInLibrary;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages
{
    /// <summary>
    /// Wizard page for choosing the orientation and location of the headers of the imported data
    /// </summary>
    public partial class HeaderLocationPage : ImportBasePage
    {
        /// <summary>
        /// Number of header items shown per chunk in the list
        /// </summary>
        internal const int c_headersChunk = 3;

        /// <summary>
        /// Maximum number of cell titles shown for each header item
        /// </summary>
        internal const int c_headerItemsCountChunk = 3;

        /// <summary>
        /// Combo box entry that pairs a display title with its orientation; ToString gives the text
        /// the combo box shows.
        /// </summary>
        private class OrientatinItem
        {
            internal string Name { get; set; } = string.Empty;

            internal GridOrientation Orientation { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// One candidate header line: the grid index it stands for, its preview text, and the radio
        /// button that shows it in m_headerItemsPanel.
        /// </summary>
        private class HeaderItem
        {
            internal string Description { get; set; } = string.Empty;

            internal int GridIndex { get; set; }

            internal Elnerex.UI.Controls.RadioButton Button { get; set; }

            public override string ToString()
            {
                return Description;
            }
        }

        /// <summary>
        /// Application-state event subscribed in RegisterEvents and released in UnregisterEvents;
        /// it stays null while no subscription is held or when the application cannot build such an
        /// event.
        /// </summary>
        private IUIEvent m_uiApplicationStateEvent;
        /// <summary>
        /// Items are kept in grid-index order from 0, so an item's list position equals its
        /// GridIndex; CurrentHeaderGridIndex and the table rows rely on this.
        /// </summary>
        private List<HeaderItem> m_headerItems = new List<HeaderItem>();
        /// <summary>
        /// True while UpdateData loads the controls, so the combo box and link handlers do not
        /// rebuild the list in the middle of loading.
        /// </summary>
        private bool m_updatingData;

        /// <summary>
        /// constructor
        /// </summary>
        public HeaderLocationPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it fills the combo box that
            // InitializeComponent creates.
            InitializeResources();
        }

        #region Overrides
        /// <inheritdoc/>
        public override void Activate(bool activate)
        {
            // Base activation, which registers or unregisters events, runs with the header panel's
            // layout suspended, so the panel lays out once when the guard ends.
            using (new Elnerex.UI.RAIIGuard(
                () => m_headerItemsPanel.SuspendLayout(),
                () => m_headerItemsPanel.ResumeLayout()))
            {
                base.Activate(activate);
            }
        }

        /// <inheritdoc/>
        public override void UpdateData(bool save)
        {
            base.UpdateData(save);

            // Runs before either branch reads or writes Layout.
            Settings.ImportSettings.EnusureLayout();

            if (save)
            {
                Settings.ImportSettings.Layout.Orientation = CurrentOrientation;
                // Stores the list position of the checked button, or 0 when no button is checked.
                Settings.ImportSettings.Layout.Header = new ColumnsHeader { GridIndex = CurrentHeaderGridIndex };
                // Saved so that the next load rebuilds the same number of rows through the count
                // argument.
                Settings.ShowHeadersCount = m_headerItems.Count;
            }
            else
            {
                using (new Elnerex.UI.RAIIGuard(
                    () => m_updatingData = true,
                    () => m_updatingData = false))
                {
                    var currentOrientation = Settings.ImportSettings.Layout.Orientation;
                    // A result below 0 (no matching entry) falls back to the first entry, which is
                    // vertical.
                    var index = m_orientationComboBox.Items.Cast<OrientatinItem>().FindIndex(i => i.Orientation == currentOrientation);
                    // Setting SelectedIndex raises SelectedIndexChanged; m_updatingData makes
                    // OnOrientationChanged ignore it here.
                    m_orientationComboBox.SelectedIndex = Math.Max(index, 0);
                    m_sourcePathLabel.Text = Settings.ImportSettings.SourceName;

                    // Rebuilds from index 0 with the saved selection and count; for example, a
                    // count of 6 and a selection of 4 give six rows with the fifth one checked.
                    PopulateHeaderItemsControls(
                        currentOrientation,
                        true,
                        Settings.ImportSettings.HeaderGridIndex,
                        Settings.ShowHeadersCount);
                }

                // Runs outside the guard and after the list is rebuilt, so the new buttons also
                // get the enabled state.
                UpdateControls();
            }
        }

        private void OnOrientationChanged(object sender, EventArgs e)
        {
            if (!m_updatingData)
            {
                // CurrentHeaderGridIndex is read before the old buttons are disposed, so the
                // checked position carries over to the rebuilt list, and the list grows far enough
                // to include it.
                PopulateHeaderItemsControls(CurrentOrientation, true, CurrentHeaderGridIndex);
            }
        }

        private void OnShowMore(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!m_updatingData)
            {
                // Keeps the existing items and their check state, and appends one more chunk after
                // the last grid index.
                PopulateHeaderItemsControls(CurrentOrientation, false);
            }
        }

        /// <summary>
        /// Listen to application state change event
        /// </summary>
        /// <param name="uiEvent">UI event</param>
        private void OnApplicationState(UIEvents uiEvent)
        {
            // BeginInvoke queues UpdateControls onto the page's UI thread and returns at once,
            // whichever thread raised the event.
            BeginInvoke(new Action(() => UpdateControls()));
        }

        /// <inheritdoc/>
        internal override void RegisterEvents()
        {
            // Subscribes only when the application can build UI events and the built event is not
            // null.
            if (Settings.Application is IUIEventsFactory uiEvents)
            {
                m_uiApplicationStateEvent = uiEvents.BuildUIEvent(UIEvents.ApplicationState);
                if (m_uiApplicationStateEvent != null)
                {
                    m_uiApplicationStateEvent.Event += OnApplicationState;
                }
            }

            base.RegisterEvents();
        }

        /// <inheritdoc/>
        internal override void UnregisterEvents()
        {
            if (m_uiApplicationStateEvent != null)
            {
                // Nulling the field after disposal turns a second call into a no-op, as when the
                // page is deactivated and later disposed.
                m_uiApplicationStateEvent.Event -= OnApplicationState;
                m_uiApplicationStateEvent.Dispose();
                m_uiApplicationStateEvent = null;
            }

            base.UnregisterEvents();
        }
        #endregion Overrides

        private GridOrientation CurrentOrientation
        {
            get
            {
                // With nothing selected (index -1) the first entry is used, and an empty combo box
                // yields Vertical.
                var index = Math.Max(m_orientationComboBox.SelectedIndex, 0);
                return m_orientationComboBox.Items.Cast<OrientatinItem>().ElementAtOrDefault(index)?.Orientation ?? GridOrientation.Vertical;
            }
        }

        /// <summary>
        /// Null when there is no reader or when SourceSheetIndex falls outside the reader's sheets.
        /// </summary>
        private IGridReader CurrentGridReader => Settings.Reader?.Sheets.ElementAtOrDefault(Settings.ImportSettings.SourceSheetIndex);

        private ImportRange CurrentImportRange => Settings.ImportSettings.Source?.Range;

        /// <summary>
        /// Position of the first checked button in m_headerItems; 0 when no button is checked or
        /// the list is empty.
        /// </summary>
        private int CurrentHeaderGridIndex => Math.Max(m_headerItems.FindIndex(hi => hi.Button?.Checked ?? false), 0);

        private void InitializeResources()
        {
            PopulateOrientationCombobox();
        }

        private void PopulateOrientationCombobox()
        {
            ((System.Windows.Forms.ComboBox)m_orientationComboBox).Items.Clear();
            // Vertical is added first because index 0 is the fallback in UpdateData and
            // CurrentOrientation.
            m_orientationComboBox.Items.Add(new OrientatinItem { Name = Elnerex.MmExcel.Properties.Resources.Header_VerticalOrientation_Title, Orientation = GridOrientation.Vertical });
            m_orientationComboBox.Items.Add(new OrientatinItem { Name = Elnerex.MmExcel.Properties.Resources.Header_HorizontalOrientation_Title, Orientation = GridOrientation.Horizontal });
        }

        /// <summary>
        /// Builds radio buttons for a run of grid indexes, starting at 0 when cleanPrevious clears
        /// the list and otherwise after the last existing item. count sets how many are added.
        /// Without count, the end rounds up to the next multiple of c_headersChunk above the larger
        /// of the start and the selection. The item at the selection position is then checked if it
        /// exists.
        /// </summary>
        private void PopulateHeaderItemsControls(GridOrientation orientation, bool cleanPrevious = true, int? selection = null, int? count = null)
        {
            using (new Elnerex.UI.RAIIGuard(
                () => m_headerItemsPanel.SuspendLayout(),
                () =>
                {
                    m_headerItemsPanel.ResumeLayout(false);
                    m_headerItemsPanel.PerformLayout();
                }))
            {
                if (cleanPrevious)
                {
                    m_headerItems.ForEach(header =>
                    {
                        var ctr = header.Button;
                        // Each old button is detached and disposed before the list is cleared, so
                        // rebuilt buttons do not pile up.
                        ctr?.Container?.Remove(ctr);
                        ctr?.Dispose();
                    });
                    m_headerItems.Clear();
                }

                var range = CurrentImportRange;
                var reader = CurrentGridReader;
                // With no reader nothing is added, so a call that clears leaves the list empty.
                if (reader != null)
                {
                    var cellIndexCalculator = new GridImportCommand.CellIndexCalcualtor(reader, orientation, range);
                    var startHeader = m_headerItems.Any() ? m_headerItems.Last().GridIndex + 1 : 0;
                    // Examples: start 0 with selection 4 gives (4/3+1)*3 = 6, so indexes 0 to 5.
                    // Start 3 with no selection gives 6, which adds three items. A count of 6 from
                    // start 0 ends at 6 whatever the selection.
                    var endHeader = count != null
                        ? startHeader + count.Value
                        : ((Math.Max(startHeader, selection ?? 0) / c_headersChunk) + 1) * c_headersChunk; // Makes sure we round up to the multiple of 3

                    Enumerable.Range(startHeader, endHeader - startHeader).ForEach(gridIndex =>
                    {
                        // Y is the header line and X walks along it; the calculator maps this pair
                        // to a sheet row and column according to the orientation.
                        var cell = new GridCellIndex(0, gridIndex);
                        var titles = new List<string>();
                        // Previews at most c_headerItemsCountChunk cells, starting at the working
                        // range's left edge.
                        Enumerable.Range(cellIndexCalculator.WorkingRange.Left, Math.Min(c_headerItemsCountChunk, cellIndexCalculator.WorkingRange.Width)).ForEach(itemIndex =>
                        {
                            cell.X = itemIndex;
                            cellIndexCalculator.CellToRowColumn(cell, out var row, out var column);
                            var cellType = reader.GetCellValueType(row, column);
                            // Empty and error cells read as empty text and are shown with the
                            // HeaderEmptyTitle placeholder.
                            var text = cellType != GridValueType.Empty && cellType != GridValueType.Error ? reader.GetCellTextValue(row, column) : string.Empty;
                            titles.Add(!string.IsNullOrEmpty(text) ? text : Properties.Resources.HeaderEmptyTitle);
                        });

                        // When the working range is wider than the preview, the number of
                        // remaining cells is appended; a width of 5 adds 2.
                        if (c_headerItemsCountChunk < cellIndexCalculator.WorkingRange.Width)
                        {
                            var rest = cellIndexCalculator.WorkingRange.Width - c_headerItemsCountChunk;
                            titles.Add(string.Format(Properties.Resources.NMore, rest));
                        }

                        // The grid index is shown 1-based, with the titles joined by the resource
                        // separator.
                        var desc = string.Format(orientation == GridOrientation.Vertical ? Properties.Resources.Header_VerticalOrientation_Format : Properties.Resources.Header_HorizontalOrientation_Format, gridIndex + 1, string.Join(Properties.Resources.HeaderTitlesSeparator, titles));
                        var item = new HeaderItem
                        {
                            Description = desc,
                            GridIndex = gridIndex,
                            Button = new Elnerex.UI.Controls.RadioButton
                            {
                                Name = $"headerButton{gridIndex}",
                                AutoSize = true,
                                AutoSizeMode = Elnerex.UI.Controls.RadioButton.ButtonAutoSizeMode.GrowAndShrink,
                                Padding = new Padding(0, 3, 0, 3), // Aligned with LinkLable
                                TabStop = true,
                                TabIndex = gridIndex,
                                Text = desc,
                                TextAlign = System.Drawing.ContentAlignment.TopLeft, // Aligned with LinkLable
                                UseVisualStyleBackColor = true
                            }
                        };

                        m_headerItems.Add(item);
                    });

                    // One AutoSize row for each item, plus a final row for the show-more link.
                    m_headerItemsPanel.RowStyles.Clear();
                    Enumerable.Range(0, Math.Max(1, m_headerItems.Count + 1)).ForEach(rowIndex =>
                    {
                        // Add last "show one more button => " row
                        m_headerItemsPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    });
                    m_headerItemsPanel.RowCount = m_headerItems.Count + 1;

                    m_headerItemsPanel.SetCellPosition(m_showMoreLabel, new TableLayoutPanelCellPosition(0, m_headerItems.Count)); // reposition the show more row at the end
                    m_headerItems.ForEach(header =>
                    {
                        // Each button goes in the row equal to its GridIndex, which matches its
                        // list position.
                        m_headerItemsPanel.Controls.Add(header.Button, 0, header.GridIndex);
                    });
                }

                if (selection.HasValue)
                {
                    // A selection outside the list leaves every button unchecked.
                    var item = m_headerItems.ElementAtOrDefault(selection.Value);
                    if (item != null)
                    {
                        item.Button.Checked = true;
                    }
                }

                // Gives focus to the show-more link after every rebuild.
                m_showMoreLabel.Select();
            }

            m_headerItemsPanel.PerformLayout();
            m_scrollPanel.PerformLayout(); // We need this for scrollbars to update
        }

        /// <summary>
        /// Enables or disables the page's controls by IsProductReady and sets which wizard buttons
        /// show. The wizard and its navigator have their layout suspended meanwhile, so they lay
        /// out once at the end.
        /// </summary>
        private void UpdateControls()
        {
            using (new Elnerex.UI.RAIIGuard(
                () =>
                {
                    ParentWizard.SuspendLayout();
                    ParentWizard.Navigator.SuspendLayout();
                },
                () =>
                {
                    ParentWizard.Navigator.ResumeLayout();
                    ParentWizard.ResumeLayout();
                }))
            {
                var isEnabled = IsProductReady;
                m_orientationComboBox.Enabled = isEnabled;
                m_showMoreLabel.Enabled = isEnabled;
                m_headerItems.ForEach(h => h.Button.Enabled = isEnabled);

                // These visibility settings come after UpdateWizardControls, so they are the last
                // values this method applies to those buttons.
                if (ParentForm is ImportWizard wizard)
                {
                    wizard.UpdateWizardControls();
                    wizard.BackButton.Visible = true;
                    wizard.PresetSaveButton.Visible = false;
                    wizard.OptionsButton.Visible = false;
                    wizard.NextButton.Visible = true;
                    wizard.ApplyButton.Visible = true;
                }
            }
        }
    }
}
