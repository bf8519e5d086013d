/*
 * Imports a document chosen in the host's file dialog by showing a modal progress form that runs a
 * map-creating command for that file. Execute asks the user for a file and imports it, while
 * Import takes a name from the base import path; converting to another file is not supported and
 * reports false. One file dialog is created lazily and reused across calls so that the next one
 * opens in the last folder. It is disposed with the command or after a dialog error. An instance
 * flag keeps a second import from starting while one is in progress.
 */
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Log;
using Elnerex.MmWordAddIn.Core;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.MmWordAddIn.UI;
using System;
using System.IO;

namespace Elnerex.MmWordAddIn.Commands
{
    internal class ImportDocumentCommand : AddInImportCommand, IDisposable
    {
        internal ImportDocumentCommand(WordAddIn addIn)
            : base(addIn)
        { }

        protected override void Execute()
        {
            string selectedFileName;

            // The dialog can report success with an empty name when a remote place was picked, so
            // both checks are needed before importing.
            if (ShowSelectFileDialog(out selectedFileName)
                && !string.IsNullOrEmpty(selectedFileName))
            {
                ImportDocument(selectedFileName);
            }
        }

        protected override bool Import(string fileName)
        {
            return ImportDocument(fileName);
        }

        protected override bool ImportToFile(string srcFilename, string dstFilename)
        {
            return false;
        }

        #region IDisposable

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_selectFileDialog?.Dispose();
                m_selectFileDialog = null;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion

        #region Private methods

        private bool ImportDocument(string fileName)
        {
            // Starts true, so a call during a running import reports success without doing
            // anything; only an exception turns it false.
            var result = true;

            if (!m_importStarted)
            {
                // Set the flag to prevent concurrent imports
                m_importStarted = true;

                try
                {
                    using (var importCommand = new CreateMapCommand(AddIn, fileName))
                    using (var dlg = new ImportForm() { ImportCommand = importCommand, FeedbackManager = AddIn.FeedbackManager })
                    {
                        // Show modal dialog for import progress
                        dlg.ShowDialog(
                            (Application as IApplicationWindows)?.MainWindow);
                    }
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    result = false;
                }
                finally
                {
                    // Reset the flag
                    m_importStarted = false;
                }
            }

            return result;
        }

        private bool ShowSelectFileDialog(out string fileName)
        {
            var success = true;
            fileName = string.Empty;

            try
            {
                var initialFileName = string.Empty;

                if (m_selectFileDialog == null)
                {
                    m_selectFileDialog = AddIn.Application.GetFileDialog(FileDialogType.Open);
                }
                else
                {
                    // On later calls, the previous selection supplies the folder to start in.
                    initialFileName = m_selectFileDialog.SelectedItemCurrentInstance.FileName;
                }

                // Reset clears earlier state, so the title and filters below are set again on
                // every call.
                m_selectFileDialog.Reset();

                m_selectFileDialog.Title = Resources.ImportTitle;

                m_selectFileDialog.DeleteFiltersExcept(WordAddIn.c_importFileExtensions);

                if (!string.IsNullOrEmpty(initialFileName))
                {
                    // Only the directory is kept, so C:\Maps\plan.docx gives C:\Maps.
                    m_selectFileDialog.InitialFileName = Path.GetDirectoryName(initialFileName);
                }

                // A zero return counts as no selection.
                success = m_selectFileDialog.Show() != 0;

                if (success)
                {
                    if (!m_selectFileDialog.IsRemotePlace)
                    {
                        fileName = m_selectFileDialog.SelectedItem.FileName;
                    }
                    else
                    {
                        // For a remote place the file name stays empty and the filter command runs
                        // instead, so Execute imports nothing.
                        m_selectFileDialog.RunFilterCommand();
                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Error of showing Select File Dialog.";

                AddIn.Logger?.LogException(
                    ex, message + " Non critical error, execution continues.");

                // Dropping the dialog here makes the next call create a fresh one.
                m_selectFileDialog?.Dispose();
                m_selectFileDialog = null;
                success = false;
            }

            return success;
        }

        #endregion

        #region Private data members

        private bool m_importStarted = false;

        private FileDialog m_selectFileDialog = null;

        #endregion
    }
}
