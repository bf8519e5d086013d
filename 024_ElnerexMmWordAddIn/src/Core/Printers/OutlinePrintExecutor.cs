/*
 * Prints the map outline by building a temporary Word document from the active map and sending it
 * to the printer, with a modal progress form that can cancel the work. ExecutePrint shows the
 * form, which is handed this executor. RunPrintAsync builds the document through
 * CreateDocumentCommand with progress routed to the form, prints it, then closes the form with a
 * result that ExecutePrint turns into its return value. UpdatePrintSettings shows the options
 * dialog, and one cancellation source links CancelPrint to the build.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Log;
using Elnerex.MmWordAddIn.Core.Interfaces;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.Properties;
using Elnerex.MmWordAddIn.UI.Print;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Elnerex.MmWordAddIn.Core.Printers
{
    internal class OutlinePrintExecutor : IPrintExecutor, IDisposable
    {
        /// <summary>
        /// Guards Dispose so the form and the cancellation source are released only once.
        /// </summary>
        private bool disposedValue;
        private WordAddIn m_addIn;
        private IMapReader m_mapReader;
        /// <summary>
        /// Created once with the executor; its token is passed to the document build and canceled
        /// by CancelPrint.
        /// </summary>
        private CancellationTokenSource m_cancellationSource;
        private PrintProgressForm m_progressForm;

        internal Elnerex.AddInLibrary.ILogger Logger { get; set; }

        public OutlinePrintExecutor(WordAddIn addIn, IMapReader mapReader)
        {
            m_addIn = addIn;
            m_mapReader = mapReader;
            m_cancellationSource = new CancellationTokenSource();
            // The form receives this executor and is centered over its owner window when shown.
            m_progressForm = new PrintProgressForm(this)
            {
                StartPosition = FormStartPosition.CenterParent
            };
        }

        public bool ExecutePrint(PrintSettings printSettings)
        {
            PrintUtils.UpdatePaperSize(printSettings, m_addIn);

            m_progressForm.Logger = Logger;
            m_progressForm.PrintSettings = printSettings;

            // Blocks until the progress form closes; the form's dialog result decides the return
            // value.
            return (m_progressForm.ShowDialog(
                    (m_addIn.Application as IApplicationWindows)?.MainWindow)
                    == DialogResult.OK);
        }

        public void CancelPrint()
        {
            // Only signals the token; any OperationCanceledException raised from the build is
            // rethrown by RunPrintAsync.
            m_cancellationSource?.Cancel();
        }

        public async Task<bool> RunPrintAsync(
            CultureInfo uiCulture,
            PrintSettings printSettings)
        {
            var result = false;

            try
            {
                // Sets the UI culture of the thread that calls this method, before the first
                // await, so texts produced here follow the given culture.
                Thread.CurrentThread.CurrentUICulture = uiCulture;

                var tempDir = m_addIn.TempCollection.TempDir;
                // A unique name in the add-in's temp folder avoids clashing with earlier print
                // files, and registering the file with TempCollection hands it over to that
                // collection.
                var printFileName = FileUtilities.MakeUniqueFilename(tempDir, "PrintOutline.docx");
                m_addIn.TempCollection.AddFile(printFileName);

                var exportSettings = CreateExportSettings(printSettings);

                // The last argument is true when printing a selection rather than the whole map.
                var exportCommand = new CreateDocumentCommand(
                    m_mapReader,
                    printFileName,
                    exportSettings,
                    !printSettings.PrinterSettings.IsWholeMapPrint)
                {
                    Logger = Logger
                };

                try
                {
                    // Progress events drive the form while the document is built.
                    exportCommand.ProgressStart +=
                        new CreateDocumentCommand.ProgressStartHandler(m_progressForm.OnProgressStart);

                    exportCommand.Progress +=
                        new CreateDocumentCommand.ProgressHandler(m_progressForm.OnProgress);

                    exportCommand.ProgressEnd +=
                        new CreateDocumentCommand.ProgressEndHandler(m_progressForm.OnProgressEnd);

                    // Make document from outline
                    result = await exportCommand.ExecuteAsync(uiCulture, m_cancellationSource.Token);

                    // Print file
                    PrintFile(printFileName, printSettings);
                }
                finally
                {
                    // Removing a freshly created delegate works because delegates compare by
                    // target and method, so the form stops receiving events even when the build or
                    // the print throws.
                    exportCommand.ProgressStart -=
                        new CreateDocumentCommand.ProgressStartHandler(m_progressForm.OnProgressStart);

                    exportCommand.Progress -=
                        new CreateDocumentCommand.ProgressHandler(m_progressForm.OnProgress);

                    exportCommand.ProgressEnd -=
                        new CreateDocumentCommand.ProgressEndHandler(m_progressForm.OnProgressEnd);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation propagates without logging, while other errors are logged first and
                // then rethrown; in both cases the form is not closed here.
                throw; // Rethrow cancellation
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                throw; // Rethrow other exceptions to be handled by caller
            }

            // Reached only when no exception occurs; closing with OK is what makes ExecutePrint
            // return true, so a document that failed to build closes with Abort.
            m_progressForm.DialogResult = result ? DialogResult.OK : DialogResult.Abort;
            m_progressForm.Close();

            return result;
        }

        public bool UpdatePrintSettings(PrintSettings printSettings)
        {

            var appOptions = m_addIn.Application.ApplicationOptions;
            using (var dlg = new PrintOutlineDialog(appOptions, m_mapReader))
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.PrintSettings = printSettings;

                // Returns true only when the user confirms the dialog with OK; the settings object
                // is handed to the dialog as is.
                return dlg.ShowDialog(
                            (m_addIn.Application as IApplicationWindows)?.MainWindow)
                                == DialogResult.OK;
            }
        }

        private void PrintFile(string fileName, PrintSettings printSettings)
        {
            // Reports the final step before printing: with 10 steps it sets progress to step 9,
            // the last index when steps count from zero.
            m_progressForm.OnProgress(m_progressForm.StepsCount - 1, Resources.PrintOutline_Printing);

            // Set up a document printer
            var printer = new DocumentPrinter(fileName)
            {
                Logger = Logger
            };

            // Print our document
            printer.Print(printSettings);
        }

        private ExportSettings CreateExportSettings(PrintSettings printSettings)
        {
            // Builds fixed export choices for a printable outline: no preview, table of contents,
            // tags, properties or images. Only comments, notes, empty topics and task info follow
            // the print content options.
            var exportSettings = new ExportSettings();

            exportSettings.AdditionalContent.MapPreviewImage = false;
            exportSettings.AdditionalContent.TableOfContent = false;

            exportSettings.IconsGroups.IncludedInfo = IncludeType.All;
            exportSettings.IconsGroups.IncludeGroupName = false;

            exportSettings.TagsGroups.IncludedInfo = IncludeType.None;

            exportSettings.Properties.IncludedInfo = IncludeType.None;

            exportSettings.MapElements.IncludedInfo = IncludeType.SelectedOnly;
            exportSettings.MapElements.CalloutTopics = true;
            exportSettings.MapElements.FloatingTopics = true;
            exportSettings.MapElements.Comments = printSettings.PrinterSettings.Content.PrintComments;
            exportSettings.MapElements.Images = false;
            exportSettings.MapElements.Links = true;
            exportSettings.MapElements.Notes = printSettings.PrinterSettings.Content.PrintNotes;
            exportSettings.MapElements.Relationships = true;
            exportSettings.MapElements.ExportEmptyTopics = printSettings.PrinterSettings.Content.PrintEmptyTopics;

            exportSettings.Task.IncludedInfo = printSettings.PrinterSettings.Content.PrintTaskInfo
                                                ? IncludeType.All
                                                : IncludeType.None;

            exportSettings.TopicLayout = TopicInfoLayout.Paragraph;

            exportSettings.IconsStyleInfo.RepresentationType = IconsRepresentation.Image;
            exportSettings.IconsStyleInfo.IconsPosition = IconsLayout.BeforeTopicText;

            // An empty template path falls back to the map's own style; otherwise the template
            // file is used with the default style list.
            if (string.IsNullOrEmpty(printSettings.PrinterSettings.TemplatePath))
            {
                exportSettings.TemplateStyle.UseMapStyle = true;
            }
            else
            {
                exportSettings.TemplateStyle.UseMapStyle = false;
                exportSettings.TemplateStyle.TemplateFilePath = printSettings.PrinterSettings.TemplatePath;
                exportSettings.TemplateStyle.StyleList = DataUtils.GetDefaultTemplateStyleItems(false);
            }

            exportSettings.AllowHiddenInfo = false;

            return exportSettings;
        }

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Managed members are released only on explicit disposal, and the flag is set
                // either way so later calls do nothing.
                if (disposing)
                {
                    m_progressForm?.Dispose();
                    m_cancellationSource?.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
