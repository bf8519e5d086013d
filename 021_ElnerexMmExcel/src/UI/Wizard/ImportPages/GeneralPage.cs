/*
 * Provides the import wizard page where the user sees the source file, picks a sheet, chooses the
 * whole range or a typed custom cell range, and picks a preset. UpdateData(false) loads Settings
 * into the controls through InitSourceControls and InitPresetControls, and UpdateData(true) writes
 * the range, whole-range flag and sheet index back. ValidateData checks a custom range against the
 * reader's row and column limits and then for non-null cells, reporting problems in a balloon
 * tooltip. UpdateControls sets which controls are enabled and the wizard buttons; radio clicks,
 * the file and preset dialogs and application-state events all call it. RegisterEvents and
 * UnregisterEvents subscribe to and release the application-state event as a pair.
 */
namespace Elnerex.MmExcel.UI.Wizard.ImportPages
{
    using AddInLibrary;
    using static Core.ImportSource;
    using IO.Grid;
    using IO.Grid.Excel;
    using Elnerex.MmExcel.Properties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Elnerex.IO;
    using Elnerex.IO.Log;
    using Elnerex.MmExcel.Core;
    using Elnerex.UI.Controls.Wizard;
    using Elnerex.MmExcel.UI.Wizard.ImportPages.Controls;
    using Elnerex.UI.Controls;
    using RadioButton = System.Windows.Forms.RadioButton;

    /// <summary>
    /// Represents the general options page of the import wizard.
    /// </summary>
    public class GeneralPage : ImportBasePage
    {
        /// <summary>
        /// Set by RegisterEvents and cleared by UnregisterEvents, which detaches the handler,
        /// disposes the event and sets this to null, so it is non-null only between those two
        /// calls.
        /// </summary>
        private IUIEvent m_uiApplicationStateEvent;
        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;

        private TableLayoutPanel m_contentPanel;
        private TableLayoutPanel m_filePanel;
        private HeaderLabel m_pathHeaderLabel;
        private LinkLabel m_editSourcePathLink;
        private Label m_sourcePathLabel;
        private TableLayoutPanel m_sheetPanel;
        private HeaderLabel m_sheetHeaderLabel;
        private Elnerex.UI.Controls.ComboBox m_sheetComboBox;
        private TableLayoutPanel m_rangePanel;
        private HeaderLabel m_rangeHeaderLabel;
        private RadioButton m_rangeAllButton;
        private RadioButton m_rangeCustomButton;
        private Elnerex.UI.Controls.TextBox m_rangeCustomBox;
        private TableLayoutPanel m_presetPanel;
        private HeaderLabel m_presetHeaderLabel;
        private Button m_presetButton;
        private Label m_presetNameLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPage"/> class.
        /// </summary>
        public GeneralPage()
        {
            // Must run first, because every other method reads the control fields that this call
            // creates.
            InitializeComponent();

            InitializeResources();
        }

        /// <summary>
        /// Updates wizard page controls data.
        /// </summary>
        /// <param name="save"><c>True</c> if data needed to put to the wizard; <c>False</c> otherwise.</param>
        public override void UpdateData(bool save)
        {
            // The base page handles its part of the exchange before this page reads or writes its
            // own controls.
            base.UpdateData(save);

            if (save)
            {
                // save from controls to cached page data
                string rangeName = m_rangeCustomBox.Text.Trim();
                // Text is trimmed first, so a box holding only spaces becomes an empty name and is
                // saved as a default ImportRange, the same as choosing All.
                if (m_rangeAllButton.Checked || string.IsNullOrEmpty(rangeName))
                {
                    Settings.ImportSettings.Source.Range = new ImportRange();
                }
                else
                {
                    Settings.ImportSettings.Source.Range = new ImportRange
                    {
                        Range = rangeName
                    };
                }

                // InitSourceControls reads this flag before ImportSettings.SourceWholeRange, so
                // the radio choice is restored when the page is shown again.
                Settings.SelectWholeRange = m_rangeAllButton.Checked;
                // SelectedIndex is -1 when the combo box is empty, and the clamp stores 0 instead.
                Settings.ImportSettings.Source.SheetIndex = Math.Max(m_sheetComboBox.SelectedIndex, 0);
            }
            else
            {
                // The load direction rebuilds both the source and the preset controls from the
                // current settings.
                InitSourceControls();
                InitPresetControls();
            }
        }

        /// <summary>
        /// Validates data are valid for the next page.
        /// </summary>
        /// <param name="validationReason">The reason for validation.</param>
        /// <returns>True - if data are valid for next page; otherwise - False.</returns>
        public override bool ValidateData(Wizard.ValidationReason validationReason)
        {
            var isValid = true;
            string rangeName = m_rangeCustomBox.Text.Trim();
            // Only a non-empty custom range is checked. All, or an empty custom box, passes here,
            // which matches UpdateData saving both as a whole range.
            if (m_rangeAllButton.Checked == false && !string.IsNullOrEmpty(rangeName))
            {
                var rangeError = string.Empty;
                // When no reader is loaded, these zero-based maximum indices are the fallback
                // limits for the range check.
                var maxColumn = Settings.Reader?.MaxColumnIndex ?? 255;
                var maxRow = Settings.Reader?.MaxRowIndex ?? 65535;
                var validation = ExcelUtils.IsRangeNameValid(rangeName, false, maxColumn, maxRow);
                if (validation == RangeNameValidation.Valid)
                {
                    var sheetIndex = Math.Max(m_sheetComboBox.SelectedIndex, 0);
                    // If the chosen sheet cannot be found, a range with valid syntax is accepted
                    // without checking it for data.
                    var sheet = Settings.Reader?.Sheets?.ElementAtOrDefault(sheetIndex);
                    if (sheet != null)
                    {
                        isValid = HasCustomRangeData(rangeName, sheetIndex);
                        if (!isValid)
                        {
                            rangeError = Resources.Error_CustomRangeWithoutData;
                        }
                    }
                }
                else
                {
                    switch (validation)
                    {
                        case RangeNameValidation.EmptyCells:
                        case RangeNameValidation.EmptyCell:
                            rangeError = Resources.Error_EmptyCellInCustomRange;
                            break;

                        case RangeNameValidation.InvalidCellName:
                            rangeError = Resources.Error_InvalidSeparationInCustomRange;
                            break;

                        case RangeNameValidation.InvalidSymbols:
                            rangeError = Resources.Error_InvalidSymbolsInCustomRange;
                            break;

                        case RangeNameValidation.InvalidFirstRow:
                        case RangeNameValidation.InvalidLastRow:
                            // The limit is a zero-based index and the message shows a one-based
                            // row number, so a maxRow of 65535 is shown as 65536.
                            rangeError = string.Format(Resources.Error_InvalidRowInCustomRange, maxRow + 1);
                            break;

                        case RangeNameValidation.InvalidFirstColumn:
                        case RangeNameValidation.InvalidLastColumn:
                            // The name built for row 0 ends in its row digit, and removing the
                            // last character leaves only the column letters of the highest allowed
                            // column for the message.
                            var maxColumnLetter = ExcelUtils.CellName(0, maxColumn);
                            maxColumnLetter = maxColumnLetter.Remove(maxColumnLetter.Length - 1);

                            rangeError = string.Format(Resources.Error_InvalidColumnInCustomRange, maxColumnLetter);
                            break;

                        case RangeNameValidation.UnnormalizedRange:
                            rangeError = Resources.Error_UnnormalizedCustomRange;
                            break;

                        case RangeNameValidation.InvalidRange:
                            rangeError = Resources.Error_InvalidCustomRange;
                            break;

                        default:
                            rangeError = Resources.Error_InvalidCustomRange;
                            break;
                    }

                    // Every result other than Valid fails, including values that fall to the
                    // default branch.
                    isValid = false;
                }

                // show failure tooltip
                if (!isValid && !string.IsNullOrEmpty(rangeError))
                {
                    // The tooltip shows only when there is a message. A data check that passes
                    // leaves rangeError empty.
                    m_rangeCustomBox.ShowBallonTooltip(string.Empty, rangeError);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Updates page controls.
        /// </summary>
        internal void UpdatePageControls()
        {
            // Reloads only the source controls and logs any exception instead of throwing it back
            // into the UI event that called it.
            try
            {
                InitSourceControls();
            }
            catch (Exception e)
            {
                Settings.Logger?.LogException(e);
            }
        }

        /// <summary>
        /// User pressed 'Edit' button near source.
        /// Would present source file dialog to user.
        /// </summary>
        private void OnEditSourcePathLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The page refreshes only when the page is hosted in an ImportWizard and its file
                // dialog returns true.
                var parent = ParentForm as ImportWizard;
                if (parent != null && parent.ShowSelectFileDialog(Settings.ImportSettings.SourceInitialFolder))
                {
                    UpdatePageControls();
                }
            }
            catch (Exception exc)
            {
                Settings.Logger?.LogException(exc);
            }
        }

        /// <summary>
        /// User selected 'All' radio button.
        /// Would update controls.
        /// </summary>
        private void OnRangeAllSelected(object sender, EventArgs e)
        {
            // The custom range box is enabled only while Custom is checked, so the enabled states
            // are recalculated on every click.
            UpdateControls();
        }

        /// <summary>
        /// User selected 'Custom' radio button.
        /// Would update controls.
        /// </summary>
        private void OnRangeCustomSelected(object sender, EventArgs e)
        {
            // The same recalculation runs here as for the All button, because either click changes
            // which radio button is checked.
            UpdateControls();
        }

        /// <summary>
        /// User pressed 'Edit' button near preset.
        /// Would present preset file dialog to user.
        /// </summary>
        private void OnSelectPreset(object sender, EventArgs e)
        {
            try
            {
                var parent = ParentForm as ImportWizard;
                // On a true result the preset label is refreshed before UpdateControls, so the
                // wizard buttons are set after the new preset is shown.
                if (parent != null && parent.ShowSelectPresetDialog())
                {
                    InitPresetControls();
                    UpdateControls();
                }
            }
            catch (Exception exc)
            {
                Settings.Logger?.LogException(exc);
            }
        }

        /// <summary>
        /// Occurs when state of an application is changed.
        /// </summary>
        /// <param name="uiEvent">Application state event.</param>
        private void OnApplicationState(UIEvents uiEvent)
        {
            // BeginInvoke queues the update onto the control's UI thread and returns without
            // waiting for it.
            BeginInvoke(new System.Action(() =>
            {
                // update controls availability
                UpdateControls();
            }));
        }

        /// <summary>
        /// Registers UI/application event handlers.
        /// </summary>
        internal override void RegisterEvents()
        {
            // State event
            var uiEventFactory = Settings.Application as IUIEventsFactory;
            // If the application does not implement the factory, or the factory returns null, the
            // page gets no state events and its enabled states change only through its own
            // handlers.
            if (uiEventFactory != null)
            {
                m_uiApplicationStateEvent = uiEventFactory.BuildUIEvent(UIEvents.UIApplicationState);
                if (m_uiApplicationStateEvent != null)
                {
                    m_uiApplicationStateEvent.Event += OnApplicationState;
                }
            }

            // The base registration runs after this page has subscribed.
            base.RegisterEvents();
        }

        /// <summary>
        /// Unregisteres UI event handlers.
        /// </summary>
        internal override void UnregisterEvents()
        {
            // State event
            if (m_uiApplicationStateEvent != null)
            {
                // The handler is detached before the event is disposed, and the field is then
                // cleared so that a second call does nothing.
                m_uiApplicationStateEvent.Event -= OnApplicationState;
                m_uiApplicationStateEvent.Dispose();
                m_uiApplicationStateEvent = null;
            }

            base.UnregisterEvents();
        }

        /// <summary>
        /// Gets a value indicating whether source data valid and exists at path.
        /// </summary>
        private bool IsSourceValid
        {
            get
            {
                // Short-circuit order matters here, because Reader is checked for null before its
                // Sheets are enumerated.
                return Settings.ImportSettings.IsSourceExists && Settings.Reader != null && Settings.Reader.Sheets.Any();
            }
        }

        /// <summary>
        /// Sets up custom resources.
        /// </summary>
        private void InitializeResources()
        {
        }

        /// <summary>
        /// Initializes controls with source data.
        /// </summary>
        private void InitSourceControls()
        {
            // Suspends layout on the page, content panel and file panel, and resumes them in
            // reverse order when the using block ends, even if an exception is thrown.
            using (new Elnerex.UI.RAIIGuard(
                () =>
                {
                    SuspendLayout();
                    m_contentPanel.SuspendLayout();
                    m_filePanel.SuspendLayout();
                },
                () =>
                {
                    m_filePanel.ResumeLayout();
                    m_contentPanel.ResumeLayout();
                    ResumeLayout();
                }))
            {
                if (IsSourceValid)
                {
                    m_sourcePathLabel.Text = Settings.ImportSettings.SourceName;

                    m_sheetComboBox.Items.Clear();
                    Settings.Reader.Sheets.ForEach(sheet => m_sheetComboBox.Items.Add(sheet.Name));
                    // Clamps the saved index to the sheets that exist. A stored 5 with 3 sheets
                    // selects index 2, and a negative value selects 0.
                    m_sheetComboBox.SelectedIndex = Math.Max(0, Math.Min(Settings.ImportSettings.Source.SheetIndex, Settings.Reader.Sheets.Count() - 1));

                    // SelectWholeRange is null until UpdateData(true) first runs, so the import
                    // settings decide the choice until then.
                    var wholeRange = Settings.SelectWholeRange ?? Settings.ImportSettings.SourceWholeRange;
                    if (wholeRange)
                    {
                        m_rangeAllButton.Checked = true;
                        m_rangeCustomButton.Checked = false;
                        m_rangeCustomBox.Text = string.Empty;
                    }
                    else
                    {
                        m_rangeAllButton.Checked = false;
                        m_rangeCustomButton.Checked = true;
                        m_rangeCustomBox.Text = Settings.ImportSettings.SourceRange;
                    }
                }
                else
                {
                    m_sourcePathLabel.Text = string.Empty;

                    m_sheetComboBox.Items.Clear();
                    // Setting -1 clears any selection, which leaves the sheet combo box empty and
                    // disabled once UpdateControls runs.
                    m_sheetComboBox.SelectedIndex = -1;

                    m_rangeAllButton.Checked = true;
                    m_rangeCustomButton.Checked = false;
                    m_rangeCustomBox.Text = string.Empty;
                }

                // Called inside the guard, so the enabled-state changes are applied while layout
                // is suspended.
                UpdateControls();
            }
        }

        /// <summary>
        /// Initializes controls with preset data.
        /// </summary>
        private void InitPresetControls()
        {
            using (new Elnerex.UI.RAIIGuard(
                () =>
                {
                    SuspendLayout();
                    m_contentPanel.SuspendLayout();
                    m_presetPanel.SuspendLayout();
                },
                () =>
                {
                    m_presetPanel.ResumeLayout();
                    m_contentPanel.ResumeLayout();
                    ResumeLayout();
                }))
            {
                // The preset label shows a name only when the preset has a source path, and it is
                // blanked otherwise.
                if (!string.IsNullOrEmpty(Settings.ImportPreset.SourcePath))
                {
                    m_presetNameLabel.Text = Settings.ImportPreset.SourceName;
                }
                else
                {
                    m_presetNameLabel.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Updates controls visibility and positions.
        /// </summary>
        private void UpdateControls()
        {
            // The file link and the preset button need only a ready product. The sheet and range
            // controls also need a valid source.
            var setEnabled = IsProductReady;
            var setSourceEnabled = setEnabled && IsSourceValid;
            m_sheetComboBox.Enabled = setSourceEnabled;
            m_rangeAllButton.Enabled = setSourceEnabled;
            m_rangeCustomButton.Enabled = setSourceEnabled;
            m_rangeCustomBox.Enabled = setSourceEnabled && m_rangeCustomButton.Checked;

            m_editSourcePathLink.Enabled = setEnabled;
            m_presetButton.Enabled = setEnabled;
            // With no selection the index is -1, ElementAtOrDefault returns null and the cue
            // banner keeps its previous text.
            var reader = Settings.Reader?.Sheets?.ElementAtOrDefault(m_sheetComboBox.SelectedIndex);
            if (reader != null)
            {
                // Converts the row count to a zero-based last row index, clamped so that a sheet
                // with no rows gives 0.
                var maxRowIndex = Math.Max(reader.RowsCount - 1, 0);
                var maxColumnIndex = Math.Max(reader.ColumnsCount, 0);
                var range = ExcelUtils.RangeName(0, 0, maxRowIndex, maxColumnIndex);
                m_rangeCustomBox.CueBanner = range;
            }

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
                // UpdateWizardControls runs first, and the visibility settings that follow
                // override whatever it set for these three buttons.
                var parent = ParentForm as ImportWizard;
                parent?.UpdateWizardControls();

                ParentWizard.BackButton.Visible = false;
                ParentWizard.NextButton.Visible = true;
                ParentWizard.FinishButton.Visible = true;
            }
        }

        /// <summary>
        /// Checks if cutom cell range have non-empty cells.
        /// </summary>
        /// <param name="customRangeName">Cell range name.</param>
        /// <param name="sheetIndex">Source sheet index.</param>
        /// <returns>True - if custom cell range have non-empty cells; otherwise - False.</returns>
        private bool HasCustomRangeData(string customRangeName, int sheetIndex)
        {
            var hasCells = false;

            int left;
            int top;
            int right;
            int bottom;
            // Called only after the range name has passed validation, so it is parsed into column
            // (left, right) and row (top, bottom) indices.
            ExcelUtils.RangeIndices(customRangeName, out left, out top, out right, out bottom);

            var sheet = Settings.Reader?.Sheets?.ElementAtOrDefault(sheetIndex);
            if (sheet != null)
            {
                var customRange = new GridCellRange(left, top, right, bottom);
                // Covers the sheet's used area, with columns 0 to ColumnsCount-1 and rows 0 to
                // RowsCount-1.
                var sheetRange = new GridCellRange(0, 0, sheet.ColumnsCount - 1, sheet.RowsCount - 1);
                // A range entirely outside the sheet returns false without scanning any cells.
                hasCells = sheetRange.HasIntersection(customRange);
                if (hasCells)
                {
                    var workRange = GridCellRange.Intersect(sheetRange, customRange);
                    // Scans only the overlap, one column at a time, and stops at the first cell
                    // whose type is not Null. For example, A1:C3 on a 2-by-2 sheet checks just
                    // those four cells.
                    hasCells = Enumerable.Range(workRange.Left, workRange.Width).Any(col => Enumerable.Range(workRange.Top, workRange.Height).Any(row => sheet.GetCellValueType(row, col) != GridValueType.Null));;
                }
            }

            return hasCells;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, and the base
            // disposal always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralPage));
            m_contentPanel = new System.Windows.Forms.TableLayoutPanel();
            m_presetPanel = new System.Windows.Forms.TableLayoutPanel();
            m_presetHeaderLabel = new Elnerex.MmExcel.UI.Wizard.ImportPages.Controls.HeaderLabel();
            m_presetButton = new System.Windows.Forms.Button();
            m_presetNameLabel = new System.Windows.Forms.Label();
            m_rangePanel = new System.Windows.Forms.TableLayoutPanel();
            m_rangeHeaderLabel = new Elnerex.MmExcel.UI.Wizard.ImportPages.Controls.HeaderLabel();
            m_rangeAllButton = new System.Windows.Forms.RadioButton();
            m_rangeCustomButton = new System.Windows.Forms.RadioButton();
            m_rangeCustomBox = new Elnerex.UI.Controls.TextBox();
            m_sheetPanel = new System.Windows.Forms.TableLayoutPanel();
            m_sheetHeaderLabel = new Elnerex.MmExcel.UI.Wizard.ImportPages.Controls.HeaderLabel();
            m_sheetComboBox = new Elnerex.UI.Controls.ComboBox();
            m_filePanel = new System.Windows.Forms.TableLayoutPanel();
            m_pathHeaderLabel = new Elnerex.MmExcel.UI.Wizard.ImportPages.Controls.HeaderLabel();
            m_editSourcePathLink = new System.Windows.Forms.LinkLabel();
            m_sourcePathLabel = new System.Windows.Forms.Label();
            m_contentPanel.SuspendLayout();
            m_presetPanel.SuspendLayout();
            m_rangePanel.SuspendLayout();
            m_sheetPanel.SuspendLayout();
            m_filePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_contentPanel
            // 
            resources.ApplyResources(this.m_contentPanel, "m_contentPanel");
            this.m_contentPanel.Controls.Add(this.m_presetPanel, 0, 3);
            this.m_contentPanel.Controls.Add(this.m_rangePanel, 0, 2);
            this.m_contentPanel.Controls.Add(this.m_sheetPanel, 0, 1);
            this.m_contentPanel.Controls.Add(this.m_filePanel, 0, 0);
            this.m_contentPanel.Name = "m_contentPanel";
            // 
            // m_presetPanel
            // 
            resources.ApplyResources(this.m_presetPanel, "m_presetPanel");
            this.m_presetPanel.Controls.Add(this.m_presetHeaderLabel, 0, 0);
            this.m_presetPanel.Controls.Add(this.m_presetButton, 1, 2);
            this.m_presetPanel.Controls.Add(this.m_presetNameLabel, 0, 2);
            this.m_presetPanel.Name = "m_presetPanel";
            // 
            // m_presetHeaderLabel
            // 
            resources.ApplyResources(this.m_presetHeaderLabel, "m_presetHeaderLabel");
            this.m_presetPanel.SetColumnSpan(this.m_presetHeaderLabel, 2);
            this.m_presetHeaderLabel.Name = "m_presetHeaderLabel";
            // 
            // m_presetButton
            // 
            resources.ApplyResources(this.m_presetButton, "m_presetButton");
            this.m_presetButton.Name = "m_presetButton";
            this.m_presetButton.UseVisualStyleBackColor = true;
            this.m_presetButton.Click += new System.EventHandler(this.OnSelectPreset);
            // 
            // m_presetNameLabel
            // 
            resources.ApplyResources(this.m_presetNameLabel, "m_presetNameLabel");
            this.m_presetNameLabel.Name = "m_presetNameLabel";
            // 
            // m_rangePanel
            // 
            resources.ApplyResources(this.m_rangePanel, "m_rangePanel");
            this.m_rangePanel.Controls.Add(this.m_rangeHeaderLabel, 0, 0);
            this.m_rangePanel.Controls.Add(this.m_rangeAllButton, 0, 2);
            this.m_rangePanel.Controls.Add(this.m_rangeCustomButton, 0, 3);
            this.m_rangePanel.Controls.Add(this.m_rangeCustomBox, 0, 4);
            this.m_rangePanel.Name = "m_rangePanel";
            // 
            // m_rangeHeaderLabel
            // 
            resources.ApplyResources(this.m_rangeHeaderLabel, "m_rangeHeaderLabel");
            this.m_rangeHeaderLabel.Name = "m_rangeHeaderLabel";
            // 
            // m_rangeAllButton
            // 
            resources.ApplyResources(this.m_rangeAllButton, "m_rangeAllButton");
            this.m_rangeAllButton.Name = "m_rangeAllButton";
            this.m_rangeAllButton.TabStop = true;
            this.m_rangeAllButton.UseVisualStyleBackColor = true;
            this.m_rangeAllButton.Click += new System.EventHandler(this.OnRangeAllSelected);
            // 
            // m_rangeCustomButton
            // 
            resources.ApplyResources(this.m_rangeCustomButton, "m_rangeCustomButton");
            this.m_rangeCustomButton.Name = "m_rangeCustomButton";
            this.m_rangeCustomButton.TabStop = true;
            this.m_rangeCustomButton.UseVisualStyleBackColor = true;
            this.m_rangeCustomButton.Click += new System.EventHandler(this.OnRangeCustomSelected);
            // 
            // m_rangeCustomBox
            // 
            resources.ApplyResources(this.m_rangeCustomBox, "m_rangeCustomBox");
            this.m_rangeCustomBox.Name = "m_rangeCustomBox";
            // 
            // m_sheetPanel
            // 
            resources.ApplyResources(this.m_sheetPanel, "m_sheetPanel");
            this.m_sheetPanel.Controls.Add(this.m_sheetHeaderLabel, 0, 0);
            this.m_sheetPanel.Controls.Add(this.m_sheetComboBox, 0, 2);
            this.m_sheetPanel.Name = "m_sheetPanel";
            // 
            // m_sheetHeaderLabel
            // 
            resources.ApplyResources(this.m_sheetHeaderLabel, "m_sheetHeaderLabel");
            this.m_sheetHeaderLabel.Name = "m_sheetHeaderLabel";
            // 
            // m_sheetComboBox
            // 
            resources.ApplyResources(this.m_sheetComboBox, "m_sheetComboBox");
            this.m_sheetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_sheetComboBox.FormattingEnabled = true;
            this.m_sheetComboBox.Name = "m_sheetComboBox";
            // 
            // m_filePanel
            // 
            resources.ApplyResources(this.m_filePanel, "m_filePanel");
            this.m_filePanel.Controls.Add(this.m_pathHeaderLabel, 0, 0);
            this.m_filePanel.Controls.Add(this.m_editSourcePathLink, 1, 2);
            this.m_filePanel.Controls.Add(this.m_sourcePathLabel, 0, 2);
            this.m_filePanel.Name = "m_filePanel";
            // 
            // m_pathHeaderLabel
            // 
            resources.ApplyResources(this.m_pathHeaderLabel, "m_pathHeaderLabel");
            this.m_filePanel.SetColumnSpan(this.m_pathHeaderLabel, 2);
            this.m_pathHeaderLabel.Name = "m_pathHeaderLabel";
            // 
            // m_editSourcePathLink
            // 
            resources.ApplyResources(this.m_editSourcePathLink, "m_editSourcePathLink");
            this.m_editSourcePathLink.Name = "m_editSourcePathLink";
            this.m_editSourcePathLink.TabStop = true;
            this.m_editSourcePathLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnEditSourcePathLinkClicked);
            // 
            // m_sourcePathLabel
            // 
            resources.ApplyResources(this.m_sourcePathLabel, "m_sourcePathLabel");
            this.m_sourcePathLabel.Name = "m_sourcePathLabel";
            // 
            // GeneralPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_contentPanel);
            this.Name = "GeneralPage";
            this.m_contentPanel.ResumeLayout(false);
            this.m_contentPanel.PerformLayout();
            this.m_presetPanel.ResumeLayout(false);
            this.m_presetPanel.PerformLayout();
            this.m_rangePanel.ResumeLayout(false);
            this.m_rangePanel.PerformLayout();
            this.m_sheetPanel.ResumeLayout(false);
            this.m_sheetPanel.PerformLayout();
            this.m_filePanel.ResumeLayout(false);
            this.m_filePanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
