/*
 * Drives a print by showing the standard print dialog for printer and copy settings, then a modal
 * progress form. RunPrintAsync runs the print command with a cancellation token and relays its
 * progress events to the form, then closes the form with OK or Abort. ExecutePrint turns that
 * result into a bool. One cancellation source and one form live for the executor's lifetime and
 * are released in Dispose.
 */
using Elnerex.AddInLibrary.Data;
using Elnerex.MmWordAddIn.Core.Interfaces;
using Elnerex.MmWordAddIn.Data;
using Elnerex.MmWordAddIn.UI.Print;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elnerex.AddInLibrary;

namespace Elnerex.MmWordAddIn.Core.Printers
{
	internal class SimplePrintExecutor : IPrintExecutor, IDisposable
	{
		private bool disposedValue;
		private WordAddIn m_addIn;
		private IPrintCommand m_printCommand;
		private CancellationTokenSource m_cancellationSource;
		private PrintProgressForm m_progressForm;

		internal ILogger Logger { get; set; }
		public SimplePrintExecutor(WordAddIn addIn,IPrintCommand printCommand)
		{
			m_addIn = addIn;
			m_printCommand = printCommand;
			m_cancellationSource = new CancellationTokenSource();
			// The form receives this executor, and it is reused on every ExecutePrint call.
			m_progressForm = new PrintProgressForm(this) { StartPosition = FormStartPosition.CenterParent };
		}

		public bool ExecutePrint(PrintSettings printSettings)
		{
			PrintUtils.UpdatePaperSize(printSettings, m_addIn);
			m_progressForm.Logger = Logger;
			m_progressForm.PrintSettings = printSettings;
			// Blocks until the form closes and returns true only for DialogResult.OK. If the
			// application object does not expose IApplicationWindows, null is passed and no
			// explicit owner is given.
			return m_progressForm.ShowDialog(((object)m_addIn.Application as IApplicationWindows)?.MainWindow) == DialogResult.OK;
		}

		public void CancelPrint()
		{
			// Cancels the token passed to ExecuteAsync. The source is never recreated, so a
			// cancelled executor stays cancelled for later runs.
			m_cancellationSource?.Cancel();
		}

		public async Task<bool> RunPrintAsync(System.Globalization.CultureInfo uiCulture, PrintSettings printSettings)
		{

			var isPrintSucceeded = false;
			try
			{
				Thread.CurrentThread.CurrentUICulture = uiCulture;
				// Builds a unique .docx name in the add-in's temp directory and registers it with
				// TempCollection.
				string file = FileUtilities.MakeUniqueFilename(m_addIn.TempCollection.TempDir, $"{m_printCommand.CommandName}.docx");
				m_addIn.TempCollection.AddFile(file);
				try
				{
					//Attach to print command events. The handlers will be detached when this method return.
					m_printCommand.ProgressStart += m_progressForm.OnProgressStart;
					m_printCommand.Progress += m_progressForm.OnProgress;
					m_printCommand.ProgressEnd += m_progressForm.OnProgressEnd;
					isPrintSucceeded = await m_printCommand.ExecuteAsync(printSettings, uiCulture, m_cancellationSource.Token);
				}
				finally
				{
					//detach the handlers
					m_printCommand.ProgressStart -= m_progressForm.OnProgressStart;
					m_printCommand.Progress -= m_progressForm.OnProgress;
					m_printCommand.ProgressEnd -= m_progressForm.OnProgressEnd;
				}
			}
			catch (OperationCanceledException) 
			{ 
				throw; 
			}
			catch (Exception ex)
			{
				Logger?.LogException(ex, null);
				throw;
			}
			// Setting DialogResult and closing ends the ShowDialog call in ExecutePrint.
			m_progressForm.DialogResult = isPrintSucceeded ? DialogResult.OK : DialogResult.Abort;
			m_progressForm.Close();
			return isPrintSucceeded;
		}

		/// <summary>
		/// Returns false when the user cancels the dialog, leaving printSettings untouched.
		/// Otherwise it copies back only the printer name, collate and copy count.
		/// </summary>
		public bool UpdatePrintSettings(PrintSettings printSettings)
		{
			var result = false;
			using (var printDialog = new PrintDialog())
			{
				LoadPrintSettings(printSettings, printDialog);
				if (printDialog.ShowDialog() == DialogResult.OK)
				{
					SaveSettings(printSettings, printDialog);

					result = true;
				}
			}
			return result;
		}

		private static void SaveSettings(PrintSettings printSettings, PrintDialog printDialog)
		{
			printSettings.PrinterSettings.PrinterName = printDialog.PrinterSettings.PrinterName;
			printSettings.PrinterSettings.CopiesInfo.Collate = printDialog.PrinterSettings.Collate;
			printSettings.PrinterSettings.CopiesInfo.CopiesCount = printDialog.PrinterSettings.Copies;
		}

		private static void LoadPrintSettings(PrintSettings printSettings, PrintDialog printDialog)
		{
			printDialog.PrinterSettings.PrinterName = printSettings.PrinterSettings.PrinterName;
			printDialog.PrinterSettings.Collate = printSettings.PrinterSettings.CopiesInfo.Collate;
			printDialog.PrinterSettings.Copies = printSettings.PrinterSettings.CopiesInfo.CopiesCount;
		}

		/// <summary>
		/// The disposedValue guard makes repeated Dispose calls harmless. Managed resources are
		/// released only when disposing is true.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					m_cancellationSource?.Dispose();
					m_progressForm?.Dispose();
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
