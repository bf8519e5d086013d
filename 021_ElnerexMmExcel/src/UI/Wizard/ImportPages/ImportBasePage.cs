/*
 * Base for the import wizard pages: it holds the shared wizard settings and ties event hookup to
 * the page's lifetime. It calls RegisterEvents when the page is activated and UnregisterEvents
 * when it is deactivated or disposed. Derived pages override these two hooks.
 */
using System.Windows.Forms;
using Elnerex.UI.Controls.Wizard;

namespace Elnerex.MmExcel.UI.Wizard.ImportPages
{
    /// <summary>
    /// Base wizard page that all import pages should derive from
    /// </summary>
    public partial class ImportBasePage : Page
    {
        #region Construction
        /// <summary>
        /// constructor
        /// </summary>
        public ImportBasePage()
        {
            InitializeComponent();
        }
        #endregion Construction

        internal virtual bool IsDataReady => true;

        /// <summary>
        /// True unless the application reports that the product has expired; a null Settings or
        /// Application counts as ready.
        /// </summary>
        internal bool IsProductReady => !(Settings?.Application?.IsProductExpired ?? false);

        internal ImportWizard.SettingsInfo Settings { get; set; }

        #region Overrides
        /// <inheritdoc/>
        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (activate)
            {
                RegisterEvents();
            }
            else
            {
                UnregisterEvents();
            }
        }

        internal virtual void RegisterEvents() { }

        internal virtual void UnregisterEvents() { }
        #endregion Overrides

        private void DisposeVariables(bool disposing)
        {
            if (disposing)
            {
                // Disposal unregisters too, so a derived UnregisterEvents must cope with being
                // called again after deactivation.
                UnregisterEvents();
            }
        }
    }
}
