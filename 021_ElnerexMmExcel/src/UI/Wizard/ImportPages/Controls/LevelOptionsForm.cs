using System;
using System.Windows.Forms;
using static Elnerex.MmExcel.Core.ImportLayout;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class LevelOptionsForm : Form
    {
        #region Internal Properties

        internal string LevelTitle { get; set; } = string.Empty;
        internal string ColumnTitle { get; set; } = string.Empty;

        #endregion

        #region Constructor

        public LevelOptionsForm()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Internal Properties

        internal Level Level { get; set; }

        #endregion Internal Properties

        #region Event Handlers

        private void OnLoad(object sender, EventArgs e)
        {
            string title = GetTitle(LevelTitle, ColumnTitle);
            // In tests, OnLoad got called before LevelTitle and ColumnTitle could be set, so we needed to guard against the title being
            // set to an empty string, which threw an exception.
            if (!string.IsNullOrEmpty(title))
            {
                Text = title;
            }
            UpdateData(false);
        }

        private void OnClosed(object sender, FormClosedEventArgs e)
        {
            // Values are written back only when the user closed the dialog with OK. Other close
            // reasons, such as the owner or Windows closing it, leave Level unchanged.
            if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.None)
            {
                if (DialogResult == DialogResult.OK)
                {
                    UpdateData(true);
                }
            }
        }

        #endregion

        #region Internal Methods:

        /// <summary>
        /// Both arguments must be non-null, since Trim is called on them. With level "Tasks" and
        /// column "B", the level-column format is filled first and then wrapped in the options
        /// title. With only one non-blank, that one is wrapped alone. With both blank the result is
        /// empty.
        /// </summary>
        internal static string GetTitle(string levelTitle, string columnTitle)
        {
            levelTitle = levelTitle.Trim();
            columnTitle = columnTitle.Trim();
            bool levelTitleEmpty = string.IsNullOrEmpty(levelTitle);
            bool columnTitleEmpty = string.IsNullOrEmpty(columnTitle);
            string title;
            if (!levelTitleEmpty && !columnTitleEmpty)
            {
                title = string.Format(Resources.ImportLevelColumn_Format, levelTitle, columnTitle);
            }
            else
            {
                title = columnTitleEmpty ? levelTitle : columnTitle;
            }
            if (!string.IsNullOrEmpty(title))
            {
                title = string.Format(Resources.ImportOptions_Title, title);
            }
            return title;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Update the data stored in the level, or the UI, depending on the value of <paramref name="save" />.
        /// </summary>
        /// <param name="save">
        /// If <c>true,</c> save the data into the level. Otherwise initialize the UI with the data.
        /// </param>
        private void UpdateData(bool save)
        {
            if (save)
            {
                // The check box shows the inverse of AllowDuplicates: checked means duplicates are
                // skipped. Saving and loading must invert alike.
                Level.AllowDuplicates = !m_duplicatesCheckBox.Checked;
                Level.SkipEmptyCells = m_skipEmptyCellsCheckBox.Checked;
            }
            else
            {
                m_duplicatesCheckBox.Checked = !Level.AllowDuplicates;
                m_skipEmptyCellsCheckBox.Checked = Level.SkipEmptyCells;
            }
        }

        #endregion Private Methods
    }
}
