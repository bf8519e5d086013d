/*
 * Exports the active map to Word through a modal wizard, started either by the command itself or
 * by the base export path with a target file name. Settings saved with the map seed the wizard,
 * and the wizard's settings are written back to the map only when it succeeded and was not
 * canceled. A static flag shared by all instances blocks a second wizard while one is open, and
 * each instance keeps the last chosen folder for its next run.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Log;
using Elnerex.MmWordAddIn.AddIn;
using Elnerex.MmWordAddIn.Core;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.UI;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Elnerex.MmWordAddIn.Commands
{
    internal class ExportToWordCommand : AddInExportCommand
    {
        #region ExportToWordCommand Constructors

        public ExportToWordCommand(
            WordAddIn addIn,
            bool selectedBranchesOnly = false)
            : base(addIn)
        {
            // Passed on to the wizard to limit the export to selected branches.
            m_selectedBranches = selectedBranchesOnly;
        }

        #endregion

        #region InteractiveExportCommand Overrides

        protected override void Execute()
        {
            using (IMapReader mapReader = AddIn.Application.ActiveMap)
            {
                if (mapReader != null)
                {
                    ExportToWord(mapReader);
                }
            }
        }

        protected override bool Export(IMapReader mapReader, string fileName)
        {
            return ExportToWord(mapReader, fileName);
        }

        public override bool IsCommandEnabled()
        {
            bool enabled = base.IsCommandEnabled(); // Check the Base class

            if (enabled)
            {
                using (var map = Application?.ActiveMap)
                {
                    enabled = map.IsMapSupported();
                }
            }
            return enabled;
        }

        #endregion

        #region Private methods

        protected virtual bool ExportToWord(
            IMapReader mapReader,
            string fileName = null
            )
        {
            // Starts as the static busy flag, so a call made while another wizard is open returns
            // true without showing anything.
            var result = m_isWizardStarted;

            if (!result)
            {
                try
                {
                    // Get Export Settings specified for the map
                    using (var serializer = new MapSettingsSerializer(mapReader) { Logger = AddIn.Logger })
                    {
                        var exportSettings = serializer.DeserializeExportSettings();

                        // Show Wizard to the User
                        using (var exportWizard = new ExportWizard(AddIn, mapReader, exportSettings, m_selectedBranches, fileName))
                        {
                            exportWizard.InitFolder = m_initFolder;
                            // Set before ShowDialog so that any export requested while the dialog
                            // is showing sees the wizard as busy.
                            m_isWizardStarted = true;
                            var dialogResult = exportWizard.ShowDialog(
                                (AddIn.Application as IApplicationWindows)?.MainWindow);
                            // Read back after the dialog so the next run of this command opens in
                            // the folder the user last used.
                            m_initFolder = exportWizard.InitFolder;

                            if (dialogResult == DialogResult.OK)
                            {
                                if (exportWizard.Settings.IsSucceeded
                                    && !exportWizard.Settings.IsCanceled)
                                {
                                    // Save last Export Settings for this map
                                    exportSettings = exportWizard.Settings.ExportSettings;
                                    serializer.Serialize(exportSettings);
                                }

                                // Follows IsSucceeded only; any dialog result other than OK leaves
                                // false.
                                result = exportWizard.Settings.IsSucceeded;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    var methodInfo = MethodInfo.GetCurrentMethod();
                    // The exception is logged with the method name and swallowed, so the caller
                    // sees false.
                    AddIn.Logger?.LogException(ex, methodInfo.GetErrorString());
                }
                finally
                {
                    // Let other commands to start exporting
                    m_isWizardStarted = false;
                }
            }

            return result;
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// Flag for determining whether the selected branches
        /// should be exported only.
        /// </summary>
        private bool m_selectedBranches;
        /// <summary>
        /// Static, so it spans every ExportToWordCommand instance, whichever menu started the
        /// export.
        /// </summary>
        private static bool m_isWizardStarted = false;
        private string m_initFolder = string.Empty;

        #endregion
    }
}
