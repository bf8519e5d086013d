/*
 * Dialog that edits an ImportOptions object with three check boxes: loading copies the options
 * into the boxes, and closing with an OK result copies the boxes back into the same object.
 */
using Elnerex.MmExcel.Core;
using System;
using System.Windows.Forms;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages.Controls
{
    public partial class ImportOptionsForm:Form
    {
        #region Constructors
        public ImportOptionsForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Assign the options to edit before showing the form; the dialog changes this instance in
        /// place rather than producing a new one.
        /// </summary>
        internal ImportOptions Options { get; set; } = new ImportOptions();
        #endregion

        private void OnLoad(Object sender, EventArgs e)
        {
            UpdateData(false);
        }

        private void OnClosed(object sender, FormClosedEventArgs e)
        {
            // Values are saved only for a close by the user or with no specific reason and only
            // when DialogResult is OK, as set by the OK button; any other close leaves Options
            // unchanged.
            if(e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.None)
            {
                if(DialogResult == DialogResult.OK) { UpdateData(true); }
            }
        }

        /// <summary>
        /// true copies the check boxes into Options; false copies Options into the check boxes.
        /// </summary>
        private void UpdateData(bool save)
        {
            if (save)
            {
                Options.ShowAdvancedOptions = m_advancedOptionsBox.Checked;
                Options.AutoSumOnProperties = m_autoSumOnPropertiesBox.Checked;
                Options.AutoAddNumericalProperties = m_autoAddNumericalPropertiesBox.Checked;
            }
            else
            {
                m_advancedOptionsBox.Checked = Options.ShowAdvancedOptions;
                m_autoSumOnPropertiesBox.Checked = Options.AutoSumOnProperties;
                m_autoAddNumericalPropertiesBox.Checked = Options.AutoAddNumericalProperties;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
