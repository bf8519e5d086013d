/*
 * Import wizard row editor that binds one property column of the import layout to a source grid
 * entry, with a settings button and an auto-calculation menu. UpdateData(false) refills the column
 * combo and the auto-calc menu under a guard flag and shows the entry whose grid index matches
 * DataColumn. UpdateData(true) copies the chosen entry's grid index back. Picking another source
 * entry builds a default property column and adopts its format and auto-calc when the format
 * differs; the menu and the options dialog edit DataColumn directly. After each such change,
 * UpdateControls recomputes enabled, visible, image and check state from DataColumn and the wizard
 * options.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elnerex.AddInLibrary.Data;
using Elnerex.MmExcel.Core;
using static Elnerex.MmExcel.Core.ImportLayout;
using Elnerex.MmExcel.Properties;
using Elnerex.UI;
using Elnerex.UI.Controls;
using ComboBox = Elnerex.UI.Controls.ComboBox;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    public class PropertyControl : AttributeControl
    {
        /// <summary>
        /// True while UpdateData refills the combo and menu, so OnColumnChanged and
        /// OnAutoCalcFunctionSelected ignore events raised by that refill.
        /// </summary>
        private bool m_updatingData;

        private System.ComponentModel.IContainer components;
        private Elnerex.UI.Controls.MenuButton m_autoCalcButton;
        private System.Windows.Forms.Button m_settingsButton;
        private Elnerex.UI.Controls.ComboBox m_columnComboBox;
        private System.Windows.Forms.TableLayoutPanel m_layoutPanel;
        private System.Windows.Forms.ToolStripMenuItem m_autoCalcItem1;
        private System.Windows.Forms.ToolStripMenuItem m_autoCalcItem2;
        private System.Windows.Forms.ContextMenuStrip m_autoCalcMenu;

        public PropertyControl()
        {
            InitializeComponent();
            InitResources();
        }

        /// <summary>
        /// Layout column edited by this control; it must be set before UpdateData or UpdateControls
        /// runs, and the options dialog may replace it.
        /// </summary>
        internal PropertyColumn DataColumn { get; set; }

        internal override ImportColumnType Type => ImportColumnType.Property;

        /// <summary>
        /// Empty when there is no parent column control or it gives no title.
        /// </summary>
        internal string CurrentLevelTitle => ParentColumnControl?.CurrentLevelTitle ?? string.Empty;

        internal string CurrentColumnTitle => m_columnComboBox.Text;

        internal override void UpdateData(bool save)
        {
            if (save)
            {
                ImportWizard.DataColumnInfo dataColumn = CurrentDataColumn;
                if (dataColumn != null)
                {
                    // If the combo text resolves to no entry, the previous grid index is kept.
                    DataColumn.GridIndex = dataColumn.GridIndex;
                }
                return;
            }

            using (new RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
            {
                PopulateDataColumns();
                PopulateAutoCalcMenu();

                // Matches by grid index; with no match, selected is null and the combo text is
                // cleared.
                ImportWizard.DataColumnInfo selected =
                    AccessibleColumns.FirstOrDefault(dataColumn => (dataColumn.GridIndex == DataColumn.GridIndex));
                m_columnComboBox.Text = selected?.ToString() ?? string.Empty;
            }
        }

        internal override void UpdateControls()
        {
            // Missing options count as advanced options being hidden.
            bool showAdvancedOptions = Settings.Options?.ShowAdvancedOptions ?? false;
            bool attributeControlEnabled = IsAttributeControlEnabled;

            m_columnComboBox.Enabled = attributeControlEnabled;
            // The settings button is enabled only when the control is enabled and advanced options
            // are shown; with advanced options off it is also hidden.
            m_settingsButton.Enabled = attributeControlEnabled && showAdvancedOptions;
            m_settingsButton.Visible = showAdvancedOptions;

            AutoCalcFunction autoCalc = DataColumn.AutoCalc;
            bool supportsAutoCalcFunctions = DataUtils.SupportsAutoCalcFuntions(DataColumn.Format);
            // An auto-calc value is ignored for formats that don't support auto-calc functions, so
            // such formats get the ascending image and a hidden button.
            bool hasAutoCalcFunction = supportsAutoCalcFunctions && (autoCalc != AutoCalcFunction.None);
            m_autoCalcButton.Enabled = attributeControlEnabled && supportsAutoCalcFunctions;
            m_autoCalcButton.Visible = supportsAutoCalcFunctions;
            // The two sort images serve as state icons: descending marks an active function,
            // ascending marks none.
            m_autoCalcButton.ImageIndex = hasAutoCalcFunction
                ? (int)Core.ImportViews.PropertyView.ImageIndex.SortDescending
                : (int)Core.ImportViews.PropertyView.ImageIndex.SortAscending;

            // Each item's Tag holds the AutoCalcFunction set in PopulateAutoCalcMenu, so the item
            // whose Tag equals DataColumn.AutoCalc is checked and the others cleared.
            m_autoCalcMenu.Items.Cast<ToolStripMenuItem>().ForEach(item =>
                {
                    bool isItemChecked = (AutoCalcFunction)item.Tag == autoCalc;
                    item.Checked = isItemChecked;
                    item.CheckState = isItemChecked ? CheckState.Checked : CheckState.Unchecked;
                });
        }

        internal override bool ValidateData()
        {
            return ValidateLevelColumn();
        }

        internal override void UpdateColors()
        {
            m_autoCalcButton.FlatAppearance.BorderColor = BackColor;
            m_settingsButton.FlatAppearance.BorderColor = BackColor;
        }

        protected override void OnEnter(EventArgs e)
        {
            m_columnComboBox.Select();
            base.OnEnter(e);
        }

        private void OnAutoCalcFunctionSelected(object sender, EventArgs e)
        {
            if (!m_updatingData)
            {
                if (sender is ToolStripMenuItem item)
                {
                    // The picked function goes straight into DataColumn, then the icon and check
                    // marks are refreshed.
                    AutoCalcFunction autoCalc = (AutoCalcFunction)item.Tag;
                    DataColumn.AutoCalc = autoCalc;
                    UpdateControls();
                }
            }
        }

        private void OnOptionsClick(object sender, EventArgs e)
        {
            // The dialog receives the column plus the level and column titles used for its
            // caption.
            using (PropertyOptionsForm formOptions = new PropertyOptionsForm
                {DataColumn = DataColumn, LevelTitle = CurrentLevelTitle, ColumnTitle = CurrentColumnTitle})
            {
                if (
                    formOptions.ShowDialog(this, m_settingsButton) == DialogResult.OK)
                {
                    // On OK the dialog has already written its edits into DataColumn while
                    // closing; the reference is taken back and the controls refreshed.
                    DataColumn = formOptions.DataColumn;
                    UpdateControls();
                }
            }
        }

        private void OnColumnChanged(object sender, EventArgs e)
        {
            if (!m_updatingData)
            {
                ImportWizard.DataColumnInfo dataColumn = CurrentDataColumn;
                // An unresolved combo text falls back to grid index 0.
                int currentGridIndex = dataColumn?.GridIndex ?? 0;

                ImportWizard.DataColumnInfo selected =
                    AccessibleColumns.FirstOrDefault(column => (column.GridIndex == currentGridIndex));

                // A default column for the chosen source, used here only for its format and
                // auto-calc.
                PropertyColumn newColumn =
                    ImportWizard.BuildDefaultDataColumn(ImportColumnType.Property, selected, Settings.Options) as
                        PropertyColumn;

                // Only a format change resets auto-calc. Reselecting an entry of the same format
                // keeps the user's auto-calc choice. Moving from a text entry to a number entry
                // adopts the number format and the auto-calc built with it.
                if (newColumn.Format != DataColumn.Format)
                {
                    DataColumn.Format = newColumn.Format;
                    DataColumn.AutoCalc = newColumn.AutoCalc;
                    UpdateControls();
                }
            }
        }

        private ImportWizard.DataColumnInfo CurrentDataColumn => GetCurrentDataColumn(m_columnComboBox);

        private int CurrentGridIndex => CurrentDataColumn?.GridIndex ?? 0;

        private void InitResources()
        {
            ImageList smallImages = AssetsManager.GetLevelCommandsSmallImages();
            LevelControl.FlatButton(m_settingsButton, smallImages, (int)Core.ImportViews.LevelView.ImageIndex.Options);
            LevelControl.FlatButton(m_autoCalcButton, smallImages, (int)Core.ImportViews.PropertyView.ImageIndex.SortAscending);
        }

        private void PopulateDataColumns()
        {
            // Existing Items are cleared only when the previous postponed list reports itself
            // populated; the new Postpone then replaces it.
            if (m_columnComboBox.PostponedItems?.Populated ?? false)
            {
                m_columnComboBox.Items.Clear();
            }

            // AccessibleColumns is handed to the combo as a pending item list rather than added to
            // Items here.
            m_columnComboBox.PostponedItems = new ComboBox.Postpone {Items = AccessibleColumns};

            // Vertical grid orientation picks the vertical source cue; any other orientation picks
            // the horizontal one.
            m_columnComboBox.CueBanner = (Settings.Layout.Orientation == GridOrientation.Vertical)
                ? Resources.PropertyControl_VerticalSourceCue
                : Resources.PropertyControl_HorizontalSourceCue;
        }

        private void PopulateAutoCalcMenu()
        {
            // Rebuilt on every load, which also removes the two designer-created items.
            m_autoCalcMenu.Items.Clear();

            ToolStripItemCollection items = m_autoCalcMenu.Items;
            // Adds one item for each AutoCalcFunction value, None included, each tagged with its
            // value and unchecked; UpdateControls sets the check marks later.
            ToolStripItem[] columnItems =
                ((AutoCalcFunction[])Enum.GetValues(typeof(AutoCalcFunction))).Cast<AutoCalcFunction>()
                .Select(autoCalc =>
                        new ToolStripMenuItem(Core.ImportViews.PropertyView.GetAutoCalcFunctionName(autoCalc))
                            {AutoSize = true, Checked = false, CheckState = CheckState.Unchecked, Tag = autoCalc}).ToArray();
            items.AddRange(columnItems);

            // Handlers are attached to the freshly built items, because the cleared items and
            // their subscriptions are dropped.
            m_autoCalcMenu.Items.Cast<ToolStripMenuItem>().ForEach(item => { item.Click += OnAutoCalcFunctionSelected; });
        }

        private bool ValidateLevelColumn()
        {
            // Valid only when GetCurrentDataColumn finds an entry for the combo's current text.
            bool valid = CurrentDataColumn != null;
            if (!valid)
            {
                // The message refers to a column for vertical orientation and to a row otherwise;
                // it appears as a balloon on the focused combo.
                string message = (Settings.Layout.Orientation == GridOrientation.Vertical)
                    ? Resources.Error_InvalidColumnName
                    : Resources.Error_InvalidRowName;
                m_columnComboBox.Select();
                m_columnComboBox.ShowBallonTooltip(string.Empty, message);
            }
            return valid;
        }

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
            components = new System.ComponentModel.Container();
            m_autoCalcMenu = new System.Windows.Forms.ContextMenuStrip(components);
            m_autoCalcItem1 = new System.Windows.Forms.ToolStripMenuItem();
            m_autoCalcItem2 = new System.Windows.Forms.ToolStripMenuItem();
            m_autoCalcButton = new Elnerex.UI.Controls.MenuButton();
            m_settingsButton = new System.Windows.Forms.Button();
            m_columnComboBox = new Elnerex.UI.Controls.ComboBox();
            m_layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            m_autoCalcMenu.SuspendLayout();
            m_layoutPanel.SuspendLayout();
            SuspendLayout();
            //
            // m_autoCalcMenu
            //
            m_autoCalcMenu.BackColor = System.Drawing.SystemColors.ControlLightLight;
            m_autoCalcMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {m_autoCalcItem1, m_autoCalcItem2});
            m_autoCalcMenu.Name = "m_autoCalcMenuStrip";
            m_autoCalcMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            m_autoCalcMenu.Size = new System.Drawing.Size(181, 48);
            //
            // m_autoCalcItem1
            //
            m_autoCalcItem1.Checked = true;
            m_autoCalcItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            m_autoCalcItem1.Name = "toolStripMenuItem1";
            m_autoCalcItem1.Size = new System.Drawing.Size(180, 22);
            m_autoCalcItem1.Text = "toolStripMenuItem1";
            //
            // m_autoCalcItem2
            //
            m_autoCalcItem2.Checked = true;
            m_autoCalcItem2.CheckState = System.Windows.Forms.CheckState.Checked;
            m_autoCalcItem2.Name = "toolStripMenuItem2";
            m_autoCalcItem2.Size = new System.Drawing.Size(180, 22);
            m_autoCalcItem2.Text = "toolStripMenuItem2";
            //
            // m_autoCalcButton
            //
            m_autoCalcButton.AutoSize = true;
            m_autoCalcButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            m_autoCalcButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            m_autoCalcButton.ImageIndex = 0;
            m_autoCalcButton.Location = new System.Drawing.Point(161, 3);
            m_autoCalcButton.MaximumSize = new System.Drawing.Size(22, 22);
            m_autoCalcButton.Menu = m_autoCalcMenu;
            m_autoCalcButton.MinimumSize = new System.Drawing.Size(22, 22);
            m_autoCalcButton.Name = "m_autoCalcButton";
            m_autoCalcButton.Size = new System.Drawing.Size(22, 22);
            m_autoCalcButton.TabIndex = 2;
            m_autoCalcButton.UseVisualStyleBackColor = false;
            //
            // m_settingsButton
            //
            m_settingsButton.AutoSize = true;
            m_settingsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            m_settingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            m_settingsButton.ImageIndex = 0;
            m_settingsButton.Location = new System.Drawing.Point(133, 3);
            m_settingsButton.MaximumSize = new System.Drawing.Size(22, 22);
            m_settingsButton.MinimumSize = new System.Drawing.Size(22, 22);
            m_settingsButton.Name = "m_settingsButton";
            m_settingsButton.Size = new System.Drawing.Size(22, 22);
            m_settingsButton.TabIndex = 1;
            m_settingsButton.UseVisualStyleBackColor = false;
            m_settingsButton.Click += new System.EventHandler(OnOptionsClick);
            //
            // m_columnComboBox
            //
            m_columnComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            m_columnComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            m_columnComboBox.CueBanner = null;
            m_columnComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            m_columnComboBox.IntegralHeight = false;
            m_columnComboBox.Location = new System.Drawing.Point(3, 3);
            m_columnComboBox.MaxDropDownItems = 10;
            m_columnComboBox.Name = "m_columnComboBox";
            m_columnComboBox.Size = new System.Drawing.Size(124, 21);
            m_columnComboBox.TabIndex = 0;
            m_columnComboBox.SelectedIndexChanged += new System.EventHandler(OnColumnChanged);
            //
            // m_layoutPanel
            //
            m_layoutPanel.AutoSize = true;
            m_layoutPanel.ColumnCount = 3;
            m_layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            m_layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            m_layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            m_layoutPanel.Controls.Add(m_autoCalcButton, 2, 0);
            m_layoutPanel.Controls.Add(m_columnComboBox, 0, 0);
            m_layoutPanel.Controls.Add(m_settingsButton, 1, 0);
            m_layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_layoutPanel.Location = new System.Drawing.Point(0, 0);
            m_layoutPanel.Name = "m_layoutPanel";
            m_layoutPanel.RowCount = 1;
            m_layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            m_layoutPanel.Size = new System.Drawing.Size(186, 28);
            m_layoutPanel.TabIndex = 0;
            //
            // PropertyControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Controls.Add(m_layoutPanel);
            Margin = new System.Windows.Forms.Padding(0);
            MinimumSize = new System.Drawing.Size(180, 22);
            Name = "PropertyControl";
            Size = new System.Drawing.Size(186, 28);
            m_autoCalcMenu.ResumeLayout(false);
            m_layoutPanel.ResumeLayout(false);
            m_layoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
