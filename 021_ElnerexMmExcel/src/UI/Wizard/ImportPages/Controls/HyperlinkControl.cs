using System;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MmExcel.Core;
using static Elnerex.MmExcel.Core.ImportLayout;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    /// <summary>
    /// Provides functionality to select a column from the data source
    /// and links map's level at a certain depth.
    /// </summary>
    public partial class HyperlinkControl : AttributeControl
    {
        #region Construction

        /// <summary>
        /// Constructs an instance of the <see cref="HyperlinkControl"/> class.
        /// </summary>
        public HyperlinkControl()
            : base()
        {
            InitializeComponent();
            this.InitResources();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the link's data column.
        /// </summary>
        internal HyperlinkColumn DataColumn { get; set; }

        /// <summary>
        /// Gets the import column type.
        /// </summary>
        internal override ImportColumnType Type
        {
            get { return ImportColumnType.Link; }
        }

        internal string CurrentLevelTitle
        {
            get
            {
                // Returns an empty string when the control has no parent or is hosted by something
                // other than a DataColumnControl.
                var dataColumnControl = (this.Parent as DataColumnControl);

                return dataColumnControl?.CurrentLevelTitle ?? string.Empty;
            }
        }

        internal string CurrentLevelColumnTitle
        {
            get
            {
                return m_columnComboBox.Text;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// When overridden in a derived class, raises the
        /// <see cref="Control.Enter"/>  event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnEnter(EventArgs e)
        {
            // Entering the control moves focus straight to the combo box.
            this.m_columnComboBox.Select();
            base.OnEnter(e);
        }

        #endregion

        #region TaskPanelAttributeContentControl Overrides

        /// <summary>
        /// Updates the data source with values from the controls.
        /// </summary>
        /// <param name="save">True if the controls need to be updated, otherwise the data source is used.</param>
        internal override void UpdateData(bool save)
        {
            if (save)
            {
                // DataColumn is written only when the combo text resolves to a column, so an
                // unresolved entry leaves the previous GridIndex in place. DataColumn must be set
                // before either branch runs.
                var dataColumn = this.CurrentDataColumn;
                if (dataColumn != null)
                {
                    this.DataColumn.GridIndex = dataColumn.GridIndex;
                }
            }
            else
            {
                // The guard sets m_updatingData for the duration of the reload and clears it again
                // even if populating or matching throws.
                using (new Elnerex.UI.RAIIGuard(() => m_updatingData = true, () => m_updatingData = false))
                {
                    this.PopulateDataColumns();
                    // The saved GridIndex is matched against the columns currently accessible; if
                    // none matches, the combo box text is cleared rather than keeping a stale
                    // name.
                    var link = this.AccessibleColumns
                        .FirstOrDefault(dataColumn =>
                            dataColumn.GridIndex == this.DataColumn.GridIndex);

                    m_columnComboBox.Text = link?.ToString() ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Updates the controls.
        /// </summary>
        internal override void UpdateControls()
        {
            // Always false here, so the settings button stays hidden and disabled whatever the
            // enabled state is.
            var hasSettings = false;    // no user settings for validation.

            var isEnabled = this.IsAttributeControlEnabled;
            m_columnComboBox.Enabled = isEnabled;
            m_settingsButton.Enabled = isEnabled && hasSettings;
            m_settingsButton.Visible = hasSettings;
        }

        /// <summary>
        /// Validates the data source.
        /// </summary>
        /// <returns>
        /// True true if no validation errors.
        /// </returns>
        internal override bool ValidateData()
        {
            bool isValid = this.ValidateLevelColumn();

            return isValid;   // user options do not need to be validated.
        }

        #endregion

        private ImportWizard.DataColumnInfo CurrentDataColumn
        {
            get
            {
                return base.GetCurrentDataColumn(m_columnComboBox);
            }
        }

        private int CurrentGridIndex
        {
            get
            {
                var dataColumn = this.CurrentDataColumn;

                // Yields 0 when the combo text does not resolve to a data column.
                return dataColumn?.GridIndex ?? 0;
            }
        }

        /// <summary>
        /// Initializes resources.
        /// </summary>
        private void InitResources()
        {
            ImageList smallImages = AssetsManager.GetLevelCommandsSmallImages();

            LevelControl.FlatButton(m_settingsButton, smallImages, (int)Core.ImportViews.LevelView.ImageIndex.Options);
        }

        private void PopulateDataColumns()
        {
            // Existing items are cleared only if the previous deferred list was already loaded
            // into the combo box; the new list is assigned unloaded.
            var populated = m_columnComboBox.PostponedItems?.Populated ?? false;
            if (populated)
            {
                m_columnComboBox.Items.Clear();
            }

            m_columnComboBox.PostponedItems = new Elnerex.UI.Controls.ComboBox.Postpone
            {
                Items = this.AccessibleColumns
            };

            // In a vertical layout the hyperlink source is a column and in a horizontal layout it
            // is a row, so the cue text follows the orientation.
            string text = Settings.Layout.Orientation == GridOrientation.Vertical
                ? Resources.HyperlinkControl_VerticalSourceCue
                : Resources.HyperlinkControl_HorizontalSourceCue;

            m_columnComboBox.CueBanner = text;
        }

        private bool ValidateLevelColumn()
        {
            var valid = this.CurrentDataColumn != null;
            if (!valid)
            {
                string error = Settings.Layout.Orientation == GridOrientation.Vertical
                    ? Resources.Error_InvalidColumnName
                    : Resources.Error_InvalidRowName;

                // The combo box gets focus first so the error balloon appears next to the field
                // that needs fixing.
                m_columnComboBox.Select();
                m_columnComboBox.ShowBallonTooltip(string.Empty, error);
            }

            return valid;    // not valid when no data column is specified
        }

        internal override void UpdateColors()
        {
            m_settingsButton.FlatAppearance.BorderColor = this.BackColor;
        }

        private bool m_updatingData = false;
    }
}
