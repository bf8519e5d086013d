using System;
using Elnerex.MindManager.Interop;

// ReSharper disable once CheckNamespace
namespace Elnerex.MmExcelExportAddIn
{
    /// <summary>
    /// Encapsulates the InteractiveExportToExcelCommand.
    /// </summary>
    internal partial class InteractiveExportToExcelCommand : InteractiveCommandBase, IDisposable
    {
        #region UI Event Handlers

        /// <summary>
        /// Update the MM command state.
        /// </summary>
        /// <param name="isEnabled">True to have the command enabled, false to disable it.</param>
        /// <param name="isChecked">True to check the command, false to uncheck it.</param>
        private void OnUpdateState(ref bool isEnabled, ref bool isChecked)
        {
            // The command is never shown checked. Only its enabled state varies.
            isChecked = false;
            isEnabled = IsCommandEnabled();
        }

        #endregion

        #region Export Event Handler

        /// <summary>
        /// Handle the export which can be triggered by actions from both the API and/or the save dialog. Uses
        /// the enabled state of the "Open" button in the export filter dialog.
        /// </summary>
        /// <param name="document">The MindManager document to be exported.</param>
        /// <param name="filePath">The path of the file to export to.</param>
        /// <param name="isSucceeded">Receives the success (True) or failure (False) of the export operation.</param>
        private void OnExport(Document document,string filePath, out bool isSucceeded)
        {
            // Read at export time rather than cached, because the filter's Open option may differ
            // between exports. It fills the final Execute argument, which OnClick always sets to
            // true.
            bool isOpenEnabled = _exportFilter.IsOpenEnabledForCurrentExport;
            // The success of Execute goes straight back to the host through isSucceeded, which
            // must be assigned on every path.
            isSucceeded = Execute( document, null, LockableOptions.None, filePath, true, _enableTaskInfoExport, isOpenEnabled);
        }
        #endregion

        #region OnClick

        /// <summary>
        /// Ask the user for a file. Export the active document to it. Then open the file.
        /// </summary>
        private void OnClick()
        {
            // Nothing is exported unless GetFilePath returns true.
            string filePath = string.Empty;
            if (ExcelExportUtilities.GetFilePath(true, _application, _fileExtension, out filePath))
            {
                const bool isBrowserEnabled = true;
                // Exports the document that is active at click time. Unlike OnExport, the result
                // of Execute is not reported anywhere.
                Execute( _application.ActiveDocument, null, LockableOptions.None, filePath, true, _enableTaskInfoExport, isBrowserEnabled);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Hidden so the command cannot be created without its owner.
        /// </summary>
        private InteractiveExportToExcelCommand()
        {
        }

        #endregion

        #region Private Fields

        private Command _menuCommand;
        private ExportFilter _exportFilter;
        private const string _smallImageFilename = "DocCSV_16x16.png";
        private const string _largeImageFilename = "DocCSV_32x32.png";
        /// <summary>
        /// Stored without a leading dot.
        /// </summary>
        private const string _fileExtension = "csv";
        private const string _internalMenuCommandName = "ExportToExcelCommand";

        #endregion
    }
}
