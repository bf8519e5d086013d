namespace Elnerex.MmWordAddIn.Core.Interfaces
{
    using System.Globalization;
    using System.Threading.Tasks;
    using Elnerex.MmWordAddIn.Data;

    /// <summary>
    /// The interface that represents print executor.
    /// </summary>
    internal interface IPrintExecutor
    {
        /// <summary>
        /// Executes the print.
        /// </summary>
        /// <param name="printSettings">The print settings.</param>
        /// <returns>True if print process has started, otherwise - false.</returns>
        bool ExecutePrint(PrintSettings printSettings);

        /// <summary>
        /// Cancels the print execution process.
        /// </summary>
        void CancelPrint();

        /// <summary>
        /// Updates the print settings.
        /// </summary>
        /// <param name="printSettings">The print settings.</param>
        /// <returns>True if print command has started, otherwise - false.</returns>
        bool UpdatePrintSettings(PrintSettings printSettings);

        /// <summary>
        /// Runs the print asynchronously.
        /// </summary>
        /// <param name="uiCulture">The ui culture.</param>
        /// <param name="printSettings">The print settings.</param>
        /// <returns>
        /// True if print was successful, otherwise - false.
        /// </returns>
        Task<bool> RunPrintAsync(CultureInfo uiCulture, PrintSettings printSettings);
    }
}
