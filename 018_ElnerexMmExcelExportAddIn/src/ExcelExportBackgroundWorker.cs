/*
 * Runs the export command on a background thread with progress reporting and cancellation enabled.
 * The constructor links itself to the command so the command can report progress and check for
 * cancellation, and it records the caller's UI culture for use on the worker thread.
 */
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace Elnerex.MmExcelExportAddIn
{
    internal class ExcelExportBackgroundWorker : BackgroundWorker
    {
        private readonly ExportToExcelCommand _command;
        private readonly CultureInfo _uiCulture;

        private ExcelExportBackgroundWorker()
        {
        }

        public ExcelExportBackgroundWorker(ExportToExcelCommand command)
        {
            _command = command;
            _command.ExcelExportBackgroundWorker = this;

            _uiCulture = Thread.CurrentThread.CurrentUICulture;

            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;

            DoWork += DoExport;
        }

        private void DoExport(object sender, DoWorkEventArgs e)
        {
            // Applies the caller's UI culture on the worker thread so localized progress texts
            // come out in the same language.
            Thread.CurrentThread.CurrentUICulture = _uiCulture;

            // CountTopics runs first because Execute sizes its tree from the stored topic count.
            _command.CountTopics();
            _command.Execute();
            if (CancellationPending)
            {
                e.Cancel = true;
            }
        }
    }
}
