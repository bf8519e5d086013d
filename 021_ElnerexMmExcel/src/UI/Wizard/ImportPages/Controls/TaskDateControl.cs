/*
 * Binds a task start or due date import column to one grid column or row picked from a combo box.
 * SetDateType decides which of the two dates the control stands for, and that choice drives both
 * the reported Type and the cue banner. UpdateData(false) fills the combo box from
 * AccessibleColumns, sets the cue banner and shows the entry matching DataColumn.GridIndex.
 * UpdateData(true) copies the picked entry's GridIndex back. DataColumn must be set before
 * UpdateData is called, and SetDateType must come before UpdateData(false) for the right banner.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MmExcel.Core;
using static Elnerex.MmExcel.Core.ImportLayout;
using Elnerex.MmExcel.Properties;
using Elnerex.UI.Controls;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class TaskDateControl : AttributeControl
    {
        #region Constructor

        public TaskDateControl()
        {
            InitializeComponent();
            InitResources();
        }

        #endregion


        #region Internal Properties

        internal TaskDateColumn DataColumn { get; set; }

        /// <summary>
        /// Reports whichever date type SetDateType last accepted, or TaskStartDate by default.
        /// </summary>
        internal override ImportColumnType Type => m_dateType;

        internal string CurrentLevelTitle => (Parent as DataColumnControl)?.CurrentLevelTitle ?? string.Empty;

        internal string CurrentLevelColumnTitle => m_columnComboBox.Text;

        #endregion

        #region Protected Methods

        protected override void OnEnter(EventArgs e)
        {
            m_columnComboBox.Select();
            base.OnEnter(e);
        }

        #endregion

        #region Internal

        internal void SetDateType(ImportColumnType type)
        {
            // Only the two task date types are accepted, and any other value is ignored so the
            // previous type remains.
            switch (type)
            {
                case ImportColumnType.TaskStartDate:
                case ImportColumnType.TaskDueDate:
                    m_dateType = type;
                    break;
            }
        }

        /// <summary>
        /// Update the data stored in the level, or the UI, depending on the value of <paramref name="save" />.
        /// </summary>
        /// <param name="save">
        /// If <c>true,</c> save the data into the level. Otherwise initialize the UI with the data.
        /// </param>
        internal override void UpdateData(bool save)
        {
            if (save)
            {
                ImportWizard.DataColumnInfo dataColumn = CurrentDataColumn;
                if (dataColumn != null)
                {
                    // When the text resolves to no accessible column, DataColumn keeps its earlier
                    // GridIndex.
                    DataColumn.GridIndex = dataColumn.GridIndex;
                }
            }
            else
            {
                using (new Elnerex.UI.RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    PopulateDataColumns();
                    // The cue banner depends on both the date type and the grid orientation, so it
                    // is set separately from filling the items.
                    SetDataColumnsCueBanner();
                    ImportWizard.DataColumnInfo info = AccessibleColumns.FirstOrDefault(dataColumn
                        => dataColumn.GridIndex == DataColumn.GridIndex);
                    // A stored GridIndex that no accessible column has leaves the combo box empty.
                    m_columnComboBox.Text = info?.ToString() ?? string.Empty;
                }
            }
        }

        internal override void UpdateControls()
        {
            // This is always false, so the settings button is hidden and disabled regardless of
            // IsAttributeControlEnabled.
            bool flatControlsEnabled = false;
            bool controlsEnabled = IsAttributeControlEnabled;
            m_columnComboBox.Enabled = controlsEnabled;
            m_settingsButton.Enabled = controlsEnabled && flatControlsEnabled;
            m_settingsButton.Visible = flatControlsEnabled;
        }

        internal override bool ValidateData()
        {
            return ValidateLevelColumn();
        }

        #endregion

        #region Private Methods

        private ImportWizard.DataColumnInfo CurrentDataColumn => GetCurrentDataColumn(m_columnComboBox);

        private int CurrentGridIndex => CurrentDataColumn?.GridIndex ?? 0;

        private void InitResources()
        {
            var imageList = AssetsManager.GetLevelCommandsSmallImages();
            LevelControl.FlatButton(m_settingsButton, imageList, 4);
        }

        private void PopulateDataColumns()
        {
            // A list already pushed into Items is cleared first, so a reload replaces it rather
            // than adding to it.
            if (m_columnComboBox.PostponedItems?.Populated ?? false)
            {
                m_columnComboBox.Items.Clear();
            }

            m_columnComboBox.PostponedItems = new Elnerex.UI.Controls.ComboBox.Postpone
            {
                Items = AccessibleColumns
            };
        }

        private void SetDataColumnsCueBanner()
        {
            bool isVertical = (Settings.Layout.Orientation == GridOrientation.Vertical);
            string cueBannerString = string.Empty;
            // For example, TaskDueDate with a horizontal layout picks
            // TaskDueDateControl_HorizontalSourceCue, while a type outside the two cases would
            // leave the banner empty.
            switch (m_dateType)
            {
                case ImportColumnType.TaskStartDate:
                    cueBannerString = isVertical ? Resources.TaskStartDateControl_VerticalSourceCue : Resources.TaskStartDateControl_HorizontalSourceCue;
                    break;

                case ImportColumnType.TaskDueDate:
                    cueBannerString = isVertical ? Resources.TaskDueDateControl_VerticalSourceCue : Resources.TaskDueDateControl_HorizontalSourceCue;
                    break;
            }

            m_columnComboBox.CueBanner = cueBannerString;
        }

        private bool ValidateLevelColumn()
        {
            bool isValid = CurrentDataColumn != null;
            if (!isValid)
            {
                // Vertical layouts report an invalid column name and horizontal ones an invalid
                // row name.
                string errorString = (Settings.Layout.Orientation == GridOrientation.Vertical)
                    ? Resources.Error_InvalidColumnName
                    : Resources.Error_InvalidRowName;
                m_columnComboBox.Select();
                m_columnComboBox.ShowBallonTooltip(string.Empty, errorString);
            }

            return isValid;
        }

        #endregion

        #region Members

        private bool m_updatingData;
        /// <summary>
        /// Starts as TaskStartDate so that Type and the cue banner are defined even if SetDateType
        /// is never called.
        /// </summary>
        private ImportColumnType m_dateType = ImportColumnType.TaskStartDate;

        #endregion

        /// <summary>
        /// Called when there was a color scheme change.
        /// </summary>
        internal override void UpdateColors()
        {
            // Keeps the flat button's border the same color as the control background after a
            // scheme change.
            m_settingsButton.FlatAppearance.BorderColor = BackColor;
        }
    }
}
