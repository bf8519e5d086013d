/*
 * Writes the workbook filled through the base ExcelWriter to a delimited text file when
 * FinalizeAsync runs. Every capability property returns false, so callers can tell that images,
 * colors, fonts, links, several sheets and cell comments cannot appear in the output.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Aspose.Cells;

using Elnerex.IO.Log;


namespace Elnerex.IO.Grid.Excel
{
    class CSVWriter : ExcelWriter, ICSVSettings
    {
        #region Properties

        public char ColumnSeparator { get; set; } = ',';

        #endregion

        #region Constructors / Destructors

        internal CSVWriter(string filePath)
            : base(filePath)
        {
        }

        #endregion

        #region Capabilities/Settings

        public override bool SupportsImages
        {
            get { return false; }
        }
        public override bool SupportsColors
        {
            get { return false; }
        }

        public override bool SupportsFonts
        {
            get { return false; }
        }

        public override bool SupportsLinks
        {
            get { return false; }
        }

        public override bool SupportsSheets
        {
            get { return false; }
        }

        public override bool SupportsCellComment
        {
            get { return false; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs synchronously and returns a completed task; with no workbook nothing is written and
        /// the result is still true.
        /// </summary>
        public override Task<bool> FinalizeAsync(CancellationToken cancellationToken)
        {
            bool retVal = true;

            if (m_workbook != null)
            {
                try
                {
                    // Every value is quoted and the file is UTF-8 with a byte order mark; leading
                    // blank rows and columns are dropped, while blank rows keep their separators.
                    TxtSaveOptions options = new TxtSaveOptions()
                    {
                        Separator = ColumnSeparator,
                        QuoteType = TxtValueQuoteType.Always,
                        Encoding = new UTF8Encoding(true),
                        TrimLeadingBlankRowAndColumn = true,
                        KeepSeparatorsForBlankRow = true
                    };

                    // Cancellation is checked once, before saving; the exception is rethrown
                    // rather than logged, so it reaches the caller instead of a false result.
                    cancellationToken.ThrowIfCancellationRequested();
                    m_workbook.Save(m_filePath, options);
                    this.Dispose(true);
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    retVal = false;
                }
            }
            return Task.FromResult(retVal);
        }

        #endregion
    }
}
