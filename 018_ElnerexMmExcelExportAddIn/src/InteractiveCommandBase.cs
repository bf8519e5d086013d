/*
 * Shared base for commands that export the active map. IsCommandEnabled decides whether export may
 * be offered, and Execute drives one export. It loads the options stored in the map and lets the
 * user confirm or change them. It then runs ExportToExcelCommand either synchronously or on a
 * background worker behind a modal progress dialog. It writes the options back to the map only
 * after a successful export.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using MindManager.Interop.RuntimeHelpers.Implementation;
using Elnerex.MindManager.Interop;

namespace Elnerex.MmExcelExportAddIn
{
    internal abstract class InteractiveCommandBase
    {
        protected Elnerex.MindManager.Interop.Application _application;
        protected ExcelExportAddIn _addIn;
        protected readonly bool _enableTaskInfoExport;

        protected InteractiveCommandBase()
        {
        }

        public InteractiveCommandBase(ExcelExportAddIn addIn)
        {
            _addIn = addIn;
            _application = addIn.Application;
            _enableTaskInfoExport = true;
        }

        protected bool IsCommandEnabled()
        {
            if (_application.GetProductExpired())
            {
                return false;
            }
            Document activeDocument = _application.ActiveDocument;
            // can only export read-only (browsable) docs, not loading, otherwise false
            return ((activeDocument != null) && activeDocument.IsBrowsable && !activeDocument.ExternalDocument.IsLoading);
        }

        protected bool Execute(Document document, List<Topic> selectedTopics, LockableOptions lockedOptions, string filePath, bool useBackroundThread, bool enableTaskInfoExport, bool isOpenUiEnabled)
        {
            bool succeeded = false;

            if (document == null)
            {
                // We do not want to crash when Excel Export is called with no document -- 'Esc' key event can do this
                return false;
            }

            // Effort is exported only when task info export is allowed and the application shows
            // effort.
            bool includeTaskEffort = enableTaskInfoExport && _application.Options.ShowEffort;
            ExcelExportAddInExportSettings exportSettings = new ExcelExportAddInExportSettings(enableTaskInfoExport, includeTaskEffort);
            // Stored map values are laid over the defaults before the options dialog shows them; a
            // read failure is ignored and keeps whatever was read so far.
            exportSettings.ReadFromMap(document, lockedOptions);

            // The settings dialog receives the object by reference and may replace it; false means
            // the user did not confirm, and nothing is exported.
            if (ExcelExportUtilities.GetExportSettings(ref exportSettings, lockedOptions) == true)
            {
                using (ExportToExcelCommand command = new ExportToExcelCommand(document, selectedTopics, exportSettings, filePath))
                {
                    if (useBackroundThread)
                    {
                        using (ExcelExportBackgroundWorker backgroundWorker = new ExcelExportBackgroundWorker(command))
                        {
                            using (ProgressDialog dialog = new ProgressDialog())
                            {
                                dialog.IsOpenUiEnabled = isOpenUiEnabled;
                                dialog.Initialize(backgroundWorker);
                                // Only DialogResult.OK counts as success.
                                succeeded = dialog.ShowDialog() == DialogResult.OK;
                                // The user may ask to open the written file or its folder; either
                                // path is handed to the shell to open.
                                switch (dialog.UserSelection)
                                {
                                    case ProgressDialog.UserSelectedOption.OpenDocument:
                                        Process.Start(new ProcessStartInfo(filePath));
                                        break;
                                    case ProgressDialog.UserSelectedOption.OpenFolder:
                                        Process.Start(new ProcessStartInfo(Path.GetDirectoryName(filePath)));
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Runs on the calling thread without progress reporting, since no worker
                        // is attached to the command.
                        succeeded = command.Execute();
                    }
                    if (succeeded)
                    {
                        // Options are written back only after success, so a failed export leaves
                        // the options stored in the map unchanged.
                        exportSettings.WriteToMap(document, lockedOptions);
                    }
                }
            }
            return succeeded;
        }
    }
}
