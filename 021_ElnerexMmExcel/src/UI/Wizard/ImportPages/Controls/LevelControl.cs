using Elnerex.UI;
using Elnerex.UI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static Elnerex.MmExcel.Core.ImportLayout;
using ComboBox = Elnerex.UI.Controls.ComboBox;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class LevelControl : DataControl
    {
        #region Delegates

        internal delegate bool CanUpEventHandler(LevelControl levelControl);
        internal delegate bool CanDownEventHandler(LevelControl levelControl);
        internal delegate bool CanRemoveEventHandler(LevelControl levelControl);
        internal delegate void UpEventHandler(LevelControl levelControl);
        internal delegate void DownEventHandler(LevelControl levelControl);
        internal delegate void RemoveEventHandler(LevelControl levelControl);

        #endregion

        #region ClassDeclarations

        /// <summary>
        /// Builds, reuses and releases the DataColumnControl rows for this level, binding each to
        /// the level's column list and settings.
        /// </summary>
        class DataColumnFactory : DataControlFactory
        {
            private LevelControl m_parent;

            internal DataColumnFactory(LevelControl parent)
            {
                this.m_parent = parent;
            }

            /// <summary>
            /// A fresh row is bound to this level, subscribed to its removal events and then loaded
            /// from its column; controls of any other type are returned unchanged.
            /// </summary>
            public override DataControl Build(DataColumn column)
            {
                DataControl dataControl = base.Build(column);

                var rawDataControl = dataControl as DataColumnControl;
                if (rawDataControl != null)
                {
                    rawDataControl.ParentLevelControl = this.m_parent;
                    rawDataControl.AccessibleColumns = this.m_parent.AccessibleColumns;
                    rawDataControl.Settings = this.m_parent.Settings;
                    rawDataControl.CanRemoveEvent += this.m_parent.OnAllowRemoveData;
                    rawDataControl.RemoveEvent += this.m_parent.OnRemoveData;
                    rawDataControl.UpdateData(false);
                }

                return dataControl;
            }

            /// <summary>
            /// A reused row is rebound and reloaded but not subscribed again, because its event
            /// handlers stay attached from when it was built.
            /// </summary>
            public override void Recycle(DataControl control, DataColumn column)
            {
                base.Recycle(control, column);

                (control as DataColumnControl).ParentLevelControl = this.m_parent;
                (control as DataColumnControl).AccessibleColumns = this.m_parent.AccessibleColumns;
                (control as DataColumnControl).Settings = this.m_parent.Settings;
                (control as DataColumnControl).UpdateData(false);
            }

            /// <summary>
            /// Handlers are detached and the parent link cleared before the base release, so a
            /// released row no longer calls back into this level.
            /// </summary>
            public override void Dispose(DataControl control)
            {
                var rawDataControl = control as DataColumnControl;
                if (rawDataControl != null)
                {
                    rawDataControl.ParentLevelControl = null;
                    rawDataControl.CanRemoveEvent -= this.m_parent.OnAllowRemoveData;
                    rawDataControl.RemoveEvent -= this.m_parent.OnRemoveData;
                }

                base.Dispose(control);
            }
        }

        /// <summary>
        /// Places the data rows inside m_dataPanel below the header and combo rows and keeps them
        /// refreshed after each change.
        /// </summary>
        class DataColumnLayoutManager : DataControlsTableLayoutManager<DataColumnControl>
        {
            private LevelControl m_parent;

            internal DataColumnLayoutManager(LevelControl parent)
                : base((parent != null) ? parent.m_dataPanel : null, (parent != null) ? parent.m_controlsFactory : null)
            {
                m_parent = parent;
                // Row 0 holds the header and buttons and row 1 holds the combo, so data starts at
                // row 2, column 1 after the 15 px indent column, and spans the remaining four
                // columns; the add button follows the last row.
                StartRow = 2;
                StartColumn = 1;
                ColumnsSpan = 4;
                FooterControl = parent.m_addDataButton;
            }

            internal override void AddDataControls(IEnumerable<DataColumn> dataColumns, AddControlsMode mode)
            {
                // Layout is suspended for the whole batch, and every row is refreshed afterwards
                // because an insertion can change what each existing row allows.
                using (new RAIIGuard(() => this.m_layoutPanel.SuspendLayout(), () => this.m_layoutPanel.ResumeLayout()))
                {
                    base.AddDataControls(dataColumns, mode);
                    m_controls.ForEach(dataControl => dataControl.UpdateControls());
                }
            }

            internal override void DeleteAllControls()
            {
                using (new RAIIGuard(() => this.m_layoutPanel.SuspendLayout(), () => this.m_layoutPanel.ResumeLayout()))
                {
                    base.DeleteAllControls();
                }
            }

            internal override DataColumnControl DeleteControl(int index)
            {
                DataColumnControl columnDeleted = null;

                // An index that is out of range deletes nothing and returns null.
                if (m_controls.ElementAtOrDefault(index) != null)
                {
                    using (new RAIIGuard(() => this.m_layoutPanel.SuspendLayout(), () => this.m_layoutPanel.ResumeLayout()))
                    {
                        columnDeleted = base.DeleteControl(index);
                        // The row before the removed one and every row that shifted up into its
                        // place are refreshed, because their neighbours or positions changed.
                        m_controls.ElementAtOrDefault(index - 1)?.UpdateControls();
                        m_controls.Skip(index).ForEach(control => control.UpdateControls());
                    }
                }

                return columnDeleted;
            }

            internal override bool MoveControl(int index, bool moveUp)
            {
                bool bMoved = false;

                using (new RAIIGuard(() => this.m_layoutPanel.SuspendLayout(), () => this.m_layoutPanel.ResumeLayout()))
                {
                    bMoved = base.MoveControl(index, moveUp);

                    // Only the two rows that swapped places are refreshed; for example, moving
                    // index 3 up refreshes rows 3 and 2.
                    if (bMoved)
                    {
                        var controlIndex1 = index;
                        var controlIndex2 = moveUp ? index - 1 : index + 1;

                        var dataControl1 = m_controls.ElementAtOrDefault(controlIndex1);
                        var dataControl2 = m_controls.ElementAtOrDefault(controlIndex2);

                        dataControl1.UpdateControls();
                        dataControl2.UpdateControls();
                    }
                }

                return bMoved;
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// The level model being edited; it is replaced outright when the options dialog is
        /// accepted.
        /// </summary>
        internal Level Level { get; set; } = new Level();

        #endregion

        #region Private members

        private DataColumnFactory m_controlsFactory;
        private DataColumnLayoutManager m_controlsManager;
        /// <summary>
        /// True only while UpdateData(false) is loading the level into the controls.
        /// </summary>
        private bool m_updatingData = false;

        #endregion

        #region Constructors

        public LevelControl()
        {
            this.InitializeComponent();

            this.InitResources();

            this.m_controlsFactory = new DataColumnFactory(this);
            // The factory has to exist first, because the layout manager's constructor reads
            // m_controlsFactory.
            this.m_controlsManager = new DataColumnLayoutManager(this);
        }

        #endregion

        #region Properties

        internal ImportBasePage ParentPage
        {
            get
            {
                // Searched again on every read, so the result follows the control's current
                // position in the control tree.
                return this.FindParentPage();
            }
        }

        internal bool IsLevelControlEnabled
        {
            // With no enclosing import page the control counts as enabled.
            get => this.ParentPage?.IsProductReady ?? true;
        }

        internal string CurrentLevelTitle => Text;

        internal string CurrentColumnTitle => m_levelComboBox.Text;

        internal IEnumerable<DataColumnControl> CurrentDataColumnsControls => m_controlsManager.DataControls;

        #endregion

        #region Public events

        internal event CanUpEventHandler CanUpEvent;
        internal event CanDownEventHandler CanDownEvent;
        internal event CanRemoveEventHandler CanRemoveEvent;
        internal event UpEventHandler UpEvent;
        internal event DownEventHandler DownEvent;
        internal event RemoveEventHandler RemoveEvent;

        #endregion

        #region Internal methods

        /// <summary>
        /// Turns a button into a borderless flat button whose image is taken from imageList at
        /// imageIndex.
        /// </summary>
        internal static void FlatButton(Button button, ImageList imageList, int imageIndex)
        {
            button.UseVisualStyleBackColor = false;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.MouseDownBackColor = SystemColors.GradientActiveCaption;
            button.FlatAppearance.MouseOverBackColor = SystemColors.GradientInactiveCaption;
            button.FlatStyle = FlatStyle.Flat;
            button.ImageList = imageList;
            button.ImageIndex = imageIndex;
            button.ImageAlign = ContentAlignment.MiddleRight;
            button.TextImageRelation = TextImageRelation.Overlay;
        }

        #endregion

        #region DataControl

        /// <summary>
        /// Passing true copies the UI into Level and false copies Level into the UI.
        /// </summary>
        internal override void UpdateData(bool save)
        {
            if (save)
            {
                var levelColumn = this.CurrentLevelColumn;
                if (levelColumn != null)
                {
                    // Without a selected level column the previous GridIndex is kept, while Data
                    // is still overwritten.
                    this.Level.GridIndex = levelColumn.GridIndex;
                }
                this.Level.Data = this.CurrentDataColumns;
            }
            else
            {
                using(new RAIIGuard(()=> this.m_updatingData = true, ()=> this.m_updatingData = false))
                {
                    this.PopulateLevelColumns();
                    // When no accessible column has Level.GridIndex, the combo text becomes empty.
                    var levelColumnIndex = AccessibleColumns.FirstOrDefault(levelColumn => levelColumn.GridIndex == Level.GridIndex);
                    m_levelComboBox.Text = levelColumnIndex?.ToString() ?? string.Empty;
                    this.m_controlsManager.AddDataControls(Level.Data, AddControlsMode.Recycling);
                }
            }
        }

        /// <summary>
        /// Data rows are validated only after the level column itself is valid, so the combo's
        /// error balloon is shown first.
        /// </summary>
        internal override bool ValidateData()
        {
            bool validData = ValidateLevelColumn();
            if (validData)
            {
                validData = m_controlsManager.DataControls.ForEach(dataControl => dataControl.ValidateData());
            }
            return validData;
        }

        internal override void UpdateControls()
        {
            var enableControls = this.IsLevelControlEnabled;

            //Update the advanced options button
            var showAdvancedOptions = Settings.Options?.ShowAdvancedOptions ?? false;
            // The settings button is shown whenever advanced options are on, but it can be pressed
            // only while the control is also enabled.
            m_settingsButton.Enabled = enableControls && showAdvancedOptions;
            m_settingsButton.Visible = showAdvancedOptions;

            m_headerLabel.Text = this.Text;
            //We need to reset column span when turning ON/Off advanced options
            m_dataPanel.SetColumnSpan(m_levelComboBox, showAdvancedOptions ? m_dataPanel.ColumnCount - 1 : m_dataPanel.ColumnCount);

            //Invoke events to update controls
            m_upButton.Enabled = enableControls && (CanUpEvent?.Invoke(this) ?? true);
            m_downButton.Enabled = enableControls && (CanDownEvent?.Invoke(this) ?? true);
            m_deleteButton.Enabled = enableControls && (CanRemoveEvent?.Invoke(this) ?? true);
            m_levelComboBox.Enabled = enableControls;
            m_addDataButton.Enabled = enableControls;
            
            // Rows are refreshed after the level's own buttons so they see the current enabled
            // state.
            this.m_controlsManager.DataControls.ForEach(dataControl => dataControl.UpdateControls());
        }

        internal override void UpdateColors()
        {
            // Each flat button's border colour follows BackColor, so this runs again whenever this
            // control's or its parent's background changes.
            m_upButton.FlatAppearance.BorderColor = this.BackColor;
            m_downButton.FlatAppearance.BorderColor = this.BackColor;
            m_deleteButton.FlatAppearance.BorderColor = this.BackColor;
            m_addDataButton.FlatAppearance.BorderColor = this.BackColor;
            m_settingsButton.FlatAppearance.BorderColor = this.BackColor;

            this.m_controlsManager.DataControls.ForEach(dataControl => dataControl.UpdateColors());            
        }

        #endregion

        #region Event Handlers

        protected override void OnEnter(EventArgs e)
        {
            // Focus goes straight to the column combo whenever the control is entered.
            this.m_levelComboBox.Select();
            base.OnEnter(e);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            UpdateColors();
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            UpdateColors();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            UpdateColors();
        }

        private void OnUpClick(object sender, EventArgs e)
        {
            // The same Can* check used for enabling the button is asked again before the action is
            // raised.
            if (CanUpEvent?.Invoke(this) ?? true)
            {
                UpEvent?.Invoke(this);
            }
        }

        private void OnDownClick(object sender, EventArgs e)
        {
            if (CanDownEvent?.Invoke(this) ?? true)
            {
                DownEvent?.Invoke(this);
            }
        }

        private void OnDeleteClick(object sender, EventArgs e)
        {
            if (CanRemoveEvent?.Invoke(this) ?? true)
            {
                RemoveEvent?.Invoke(this);
            }
        }

        private void OnAddData(object sender, EventArgs e)
        {
            // Drawing of the container two levels up is suspended while the new row is inserted.
            using(new RAIIGuard(()=> this.Parent.Parent.SuspendDrawing(), ()=> this.Parent.Parent.ResumeDrawing()))
            {
                // A new property row defaults to the level's own selected column, or a null column
                // when nothing matching is selected.
                var gridIndex = CurrentGridIndex;
                var propertyColumn = ImportWizard.BuildDefaultDataColumn(ImportColumnType.Property,
                    AccessibleColumns.FirstOrDefault(c => c.GridIndex == gridIndex), 
                    Settings.Options) as PropertyColumn;

                var newPropertyColumn = new List<PropertyColumn> { propertyColumn };

                // The add button is focused before the row is inserted below it.
                m_addDataButton.Select();
                m_controlsManager.AddDataControls(newPropertyColumn, AddControlsMode.Add);
            }
        }

        private bool OnAllowRemoveData(DataColumnControl dataControl)
        {
            // Data rows may always be removed.
            return true;
        }

        private void OnRemoveData(DataColumnControl dataControl)
        {
            using (new RAIIGuard(() => this.Parent.Parent.SuspendDrawing(), () => this.Parent.Parent.ResumeDrawing()))
            {
                // Focus moves to the following row before deletion, or to the add button when the
                // removed row was the last.
                var controlToSelect = m_controlsManager.NextControl(dataControl);
                if (controlToSelect != null)
                {
                    controlToSelect.Select();
                }
                else
                {
                    m_addDataButton.Select();
                }

                m_controlsManager.DeleteControl(dataControl);
            }
        }

        private void OnOptionsClick(object sender, EventArgs e)
        {
            using(var optionsForm = new LevelOptionsForm { Level = Level, LevelTitle = CurrentLevelTitle, ColumnTitle = CurrentColumnTitle })
            {
                if (optionsForm.ShowDialog(this, m_settingsButton) == DialogResult.OK)
                {
                    // The dialog's Level replaces the model, is stored as the wizard's default
                    // when the form is an ImportWizard, and the controls are refreshed.
                    Level = optionsForm.Level;
                    (ParentForm as ImportWizard)?.SaveLevelDefaultOptions(Level);
                    UpdateControls();
                }
            }
        }

        private void OnColumnChanged(object sender, EventArgs e)
        {
            var gridIndex = CurrentGridIndex;
            var dataColumnSelected = AccessibleColumns.FirstOrDefault(c => c.GridIndex == gridIndex);
            // A property row is added automatically when all of these hold: the chosen column has
            // cells, it differs from the saved level column, its estimated format is numerical,
            // the option is on, and no property row already uses it. For example, picking a
            // numeric column with grid index 5 and no existing property row for 5 adds one.
            if (dataColumnSelected?.CellsInfo?.Any() == true
                && (gridIndex != Level.GridIndex) // No auto add if node property
                && DataUtils.IsNumericalProperty(ImportWizard.EstimatePropertyFormat(dataColumnSelected.CellsInfo))
                && Settings.Options.AutoAddNumericalProperties
                && !CurrentDataColumns.Any(c => (c is PropertyColumn) && (c as PropertyColumn).GridIndex == gridIndex))
            {
                var propertyColumn = ImportWizard.BuildDefaultDataColumn(ImportColumnType.Property,
                dataColumnSelected, Settings.Options) as PropertyColumn;

                var newPropertyColumn = new List<PropertyColumn> { propertyColumn };
                // Drawing is resumed and the control invalidated in one step so the added row is
                // painted.
                using (new RAIIGuard(
                    () => m_controlsManager.LayoutPanel.SuspendDrawing(), 
                    () => { m_controlsManager.LayoutPanel.ResumeDrawing(); Invalidate(); }))
                {
                    m_controlsManager.AddDataControls(newPropertyColumn, AddControlsMode.Add);
                }
            }
        }

        #endregion

        #region Helpers

        private List<DataColumn> CurrentDataColumns
        {
            get
            {
                // Reading this property makes every row save its UI into its DataColumn before the
                // columns are collected, so it writes as well as reads.
                return m_controlsManager.DataControls.ForEachIterable(dataControl => dataControl.UpdateData(true)).Select(dataControl => dataControl.DataColumn).ToList();
            }
        }
        private ImportWizard.DataColumnInfo CurrentLevelColumn => GetCurrentDataColumn(m_levelComboBox);

        /// <summary>
        /// Falls back to grid index 0 when no level column is selected.
        /// </summary>
        private int CurrentGridIndex => CurrentLevelColumn?.GridIndex ?? 0;

        private ImportBasePage FindParentPage()
        {
            // Walks up the parent chain until an ImportBasePage is found and returns null when
            // there is none.
            var parent = this.Parent;
            // Find import page to calculate effective columns
            while (parent != null && !(parent is ImportBasePage))
            {
                parent = parent.Parent;
            }
            return parent as ImportBasePage;
        }

        private void InitResources()
        {
            // These image indices replace the ImageIndex values set by the designer; for example,
            // the up button uses image 1 and the down button image 0.
            var imageList = AssetsManager.GetLevelCommandsSmallImages();
            FlatButton(m_upButton, imageList, 1);
            FlatButton(m_downButton, imageList, 0);
            FlatButton(m_deleteButton, imageList, 2);
            FlatButton(m_addDataButton, imageList, 3);
            FlatButton(m_settingsButton, imageList, 4);
        }

        private void PopulateLevelColumns()
        {
            // Old items are cleared only if the postponed list was already filled, and the new
            // column list is handed over to be filled later.
            if (m_levelComboBox.PostponedItems?.Populated == true)
            {
                m_levelComboBox.Items.Clear();                
            }
            m_levelComboBox.PostponedItems = new ComboBox.Postpone() { Items = this.AccessibleColumns };
            // The cue text depends on the grid orientation, vertical or horizontal.
            m_levelComboBox.CueBanner = (Settings.Layout.Orientation == GridOrientation.Vertical)
                ? Resources.LevelControl_VerticalSourceCue
                : Resources.LevelControl_HorizontalSourceCue;
        }

        private bool ValidateLevelColumn()
        {
            // Valid only when the combo text resolves to a known column; otherwise the combo is
            // focused and shows an error balloon whose text depends on the orientation.
            bool isValidLevelColumn = CurrentLevelColumn != null;
            if (!isValidLevelColumn)
            {
                var message = Settings.Layout.Orientation == GridOrientation.Vertical
                    ? Resources.Error_InvalidColumnName
                    : Resources.Error_InvalidRowName;

                m_levelComboBox.Select();
                m_levelComboBox.ShowBallonTooltip(string.Empty, message);
            }
            return isValidLevelColumn;
        }

        #endregion
    }

    partial class LevelControl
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
            // The designer container is disposed only on explicit disposal and only if it was
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private Label m_headerLabel;
        private Button m_upButton;
        private Button m_downButton;
        private Button m_deleteButton;
        private Button m_settingsButton;
        private ComboBox m_levelComboBox;
        private Button m_addDataButton;
        private TableLayoutPanel m_dataPanel;
        private Separator m_bottomSeparator;

        /// <summary>
        /// Lays out a five-column, three-row table: header and up/down/delete buttons in row 0,
        /// combo and settings button in row 1, and the add button at column 1 of row 2 below any
        /// data rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_levelComboBox = new Elnerex.UI.Controls.ComboBox();
            this.m_settingsButton = new System.Windows.Forms.Button();
            this.m_headerLabel = new System.Windows.Forms.Label();
            this.m_upButton = new System.Windows.Forms.Button();
            this.m_downButton = new System.Windows.Forms.Button();
            this.m_deleteButton = new System.Windows.Forms.Button();
            this.m_addDataButton = new System.Windows.Forms.Button();
            this.m_dataPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_bottomSeparator = new Elnerex.UI.Controls.Separator();
            this.m_dataPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_levelComboBox
            // 
            this.m_levelComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_levelComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_dataPanel.SetColumnSpan(this.m_levelComboBox, 4);
            this.m_levelComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_levelComboBox.IntegralHeight = false;
            this.m_levelComboBox.Location = new System.Drawing.Point(3, 31);
            this.m_levelComboBox.MaxDropDownItems = 10;
            this.m_levelComboBox.Name = "m_levelComboBox";
            this.m_levelComboBox.Size = new System.Drawing.Size(140, 21);
            this.m_levelComboBox.TabIndex = 0;
            this.m_levelComboBox.SelectedIndexChanged += new System.EventHandler(this.OnColumnChanged);
            // 
            // m_settingsButton
            // 
            this.m_settingsButton.AutoSize = true;
            this.m_settingsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_settingsButton.Enabled = false;
            this.m_settingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_settingsButton.ImageIndex = 0;
            this.m_settingsButton.Location = new System.Drawing.Point(149, 31);
            this.m_settingsButton.MaximumSize = new System.Drawing.Size(22, 22);
            this.m_settingsButton.MinimumSize = new System.Drawing.Size(22, 22);
            this.m_settingsButton.Name = "m_settingsButton";
            this.m_settingsButton.Size = new System.Drawing.Size(22, 22);
            this.m_settingsButton.TabIndex = 4;
            this.m_settingsButton.TabStop = false;
            this.m_settingsButton.UseVisualStyleBackColor = false;
            this.m_settingsButton.Visible = false;
            this.m_settingsButton.Click += new System.EventHandler(this.OnOptionsClick);
            // 
            // m_headerLabel
            // 
            this.m_dataPanel.SetColumnSpan(this.m_headerLabel, 2);
            this.m_headerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_headerLabel.Location = new System.Drawing.Point(3, 3);
            this.m_headerLabel.Margin = new System.Windows.Forms.Padding(3);
            this.m_headerLabel.Name = "m_headerLabel";
            this.m_headerLabel.Size = new System.Drawing.Size(84, 22);
            this.m_headerLabel.TabIndex = 1;
            this.m_headerLabel.Text = "Level";
            this.m_headerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_upButton
            // 
            this.m_upButton.AutoSize = true;
            this.m_upButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_upButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_upButton.ImageIndex = 0;
            this.m_upButton.Location = new System.Drawing.Point(93, 3);
            this.m_upButton.MaximumSize = new System.Drawing.Size(22, 22);
            this.m_upButton.MinimumSize = new System.Drawing.Size(22, 22);
            this.m_upButton.Name = "m_upButton";
            this.m_upButton.Size = new System.Drawing.Size(22, 22);
            this.m_upButton.TabIndex = 1;
            this.m_upButton.TabStop = false;
            this.m_upButton.UseVisualStyleBackColor = false;
            this.m_upButton.Click += new System.EventHandler(this.OnUpClick);
            // 
            // m_downButton
            // 
            this.m_downButton.AutoSize = true;
            this.m_downButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_downButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_downButton.ImageIndex = 0;
            this.m_downButton.Location = new System.Drawing.Point(121, 3);
            this.m_downButton.MaximumSize = new System.Drawing.Size(22, 22);
            this.m_downButton.MinimumSize = new System.Drawing.Size(22, 22);
            this.m_downButton.Name = "m_downButton";
            this.m_downButton.Size = new System.Drawing.Size(22, 22);
            this.m_downButton.TabIndex = 2;
            this.m_downButton.TabStop = false;
            this.m_downButton.UseVisualStyleBackColor = false;
            this.m_downButton.Click += new System.EventHandler(this.OnDownClick);
            // 
            // m_deleteButton
            // 
            this.m_deleteButton.AutoSize = true;
            this.m_deleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_deleteButton.ImageIndex = 0;
            this.m_deleteButton.Location = new System.Drawing.Point(149, 3);
            this.m_deleteButton.MaximumSize = new System.Drawing.Size(22, 22);
            this.m_deleteButton.MinimumSize = new System.Drawing.Size(22, 22);
            this.m_deleteButton.Name = "m_deleteButton";
            this.m_deleteButton.Size = new System.Drawing.Size(22, 22);
            this.m_deleteButton.TabIndex = 3;
            this.m_deleteButton.TabStop = false;
            this.m_deleteButton.UseVisualStyleBackColor = false;
            this.m_deleteButton.Click += new System.EventHandler(this.OnDeleteClick);
            // 
            // m_addDataButton
            // 
            this.m_addDataButton.AutoSize = true;
            this.m_addDataButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_dataPanel.SetColumnSpan(this.m_addDataButton, 4);
            this.m_addDataButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_addDataButton.ImageIndex = 0;
            this.m_addDataButton.Location = new System.Drawing.Point(18, 59);
            this.m_addDataButton.MaximumSize = new System.Drawing.Size(22, 22);
            this.m_addDataButton.MinimumSize = new System.Drawing.Size(22, 22);
            this.m_addDataButton.Name = "m_addDataButton";
            this.m_addDataButton.Size = new System.Drawing.Size(22, 22);
            this.m_addDataButton.TabIndex = 5;
            this.m_addDataButton.TabStop = false;
            this.m_addDataButton.UseVisualStyleBackColor = false;
            this.m_addDataButton.Click += new System.EventHandler(this.OnAddData);
            // 
            // m_dataPanel
            // 
            this.m_dataPanel.AutoSize = true;
            this.m_dataPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_dataPanel.ColumnCount = 5;
            this.m_dataPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.m_dataPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_dataPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_dataPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_dataPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_dataPanel.Controls.Add(this.m_downButton, 3, 0);
            this.m_dataPanel.Controls.Add(this.m_deleteButton, 4, 0);
            this.m_dataPanel.Controls.Add(this.m_upButton, 2, 0);
            this.m_dataPanel.Controls.Add(this.m_settingsButton, 4, 1);
            this.m_dataPanel.Controls.Add(this.m_addDataButton, 1, 2);
            this.m_dataPanel.Controls.Add(this.m_headerLabel, 0, 0);
            this.m_dataPanel.Controls.Add(this.m_levelComboBox, 0, 1);
            this.m_dataPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_dataPanel.Location = new System.Drawing.Point(0, 0);
            this.m_dataPanel.Name = "m_dataPanel";
            this.m_dataPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.m_dataPanel.RowCount = 3;
            this.m_dataPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_dataPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.m_dataPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_dataPanel.Size = new System.Drawing.Size(174, 90);
            this.m_dataPanel.TabIndex = 1;
            // 
            // m_bottomSeparator
            // 
            this.m_bottomSeparator.DividerColor = System.Drawing.SystemColors.ControlDark;
            this.m_bottomSeparator.DividerColor2 = System.Drawing.SystemColors.ControlDark;
            this.m_bottomSeparator.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_bottomSeparator.Location = new System.Drawing.Point(0, 89);
            this.m_bottomSeparator.Name = "m_bottomSeparator";
            this.m_bottomSeparator.Size = new System.Drawing.Size(174, 1);
            this.m_bottomSeparator.TabIndex = 7;
            // 
            // LevelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.m_bottomSeparator);
            this.Controls.Add(this.m_dataPanel);
            this.MinimumSize = new System.Drawing.Size(150, 90);
            this.Name = "LevelControl";
            this.Size = new System.Drawing.Size(174, 90);
            this.m_dataPanel.ResumeLayout(false);
            this.m_dataPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
