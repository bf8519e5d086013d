using System;
using System.Runtime.InteropServices;

using Aspose.Cells;

using Elnerex.IO.Grid.Excel;
using Elnerex.IO.Log;

namespace Elnerex.IO.Grid
{
    /// <summary>
    /// Factory pattern implementation creating <see cref="IWorkbookReader" /> objects.
    /// </summary>
    [ComVisible(false)]
    public static class ReadFactory
    {
        /// <summary>
        /// Builds a grid reader.
        /// </summary>
        /// <param name="format">The grid format.</param>
        /// <param name="path">The file path.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>An instance that implements <see cref="IWorkbookReader" /> if successful,
        /// <see langword="null" /> otherwise.</returns>
        public static IWorkbookReader BuildReader(ReadFormat format, string path, ILogger logger)
        {
            ExcelReader reader = null;
            try
            {
                // CSVReader derives from ExcelReader, so both can be held in this variable.
                switch (format)
                {
                    case ReadFormat.Excel:
                        reader = new ExcelReader(path) { Logger = logger };
                        break;
                    case ReadFormat.Csv:
                        reader = new CSVReader(path) { Logger = logger };
                        break;
                    // Formats without their own case are opened as Excel.
                    default:
                        reader = new ExcelReader(path) { Logger = logger };
                        break;
                }
            }
            catch (Exception e)
            {
                // A constructor failure is logged only when a logger is given; either way null is
                // returned.
                if (logger != null)
                {
                    logger.LogException(e);
                }
            }
            return reader;
        }

        /// <summary>
        /// Gets the format  of the grid data.
        /// </summary>
        /// <param name="path">The grid path.</param>
        /// <returns>
        /// A <see cref="ReadFormat" /> enumeration value if grid format can be determined; <see langword="null" /> otherwise.
        /// </returns>
        public static ReadFormat? GetFormat(string path)
        {
            // Stays null when detection throws or the file is neither Excel nor CSV. OpenDocument
            // formats are not mapped here, so they also give null.
            ReadFormat? format = null;

            // Any detection exception, such as a missing file, is swallowed and reported as an
            // undetermined format.
            try
            {
                var ffi = FileFormatUtil.DetectFileFormat(path);

                if (IsExcelLoadFormat(ffi.LoadFormat))
                {
                    format = ReadFormat.Excel;
                }
                else if (IsCSVLoadFormat(ffi.LoadFormat))
                {
                    format = ReadFormat.Csv;
                }
            }
            catch (Exception)
            {
            }

            return format;
        }

        #region Helper Methods

        internal static bool IsExcelLoadFormat(LoadFormat loadFormat)
        {
            switch (loadFormat)
            {
                // Covers the binary, XML and legacy Excel load formats that Aspose.Cells reports.
                case LoadFormat.Xlsx:
                case LoadFormat.Xlsb:
                case LoadFormat.Excel97To2003:
                case LoadFormat.SpreadsheetML:
                    return true;
            }
            return false;
        }

        internal static bool IsOpenDocumentLoadFormat(LoadFormat loadFormat)
        {
            switch (loadFormat)
            {
                case LoadFormat.Ods:
                case LoadFormat.Ots:
                case LoadFormat.Fods:
                    return true;
            }
            return false;
        }

        internal static bool IsCSVLoadFormat(LoadFormat loadFormat)
        {
            // Tab-separated files are read as CSV too.
            return (loadFormat == LoadFormat.Csv || loadFormat == LoadFormat.Tsv);
        }
        #endregion
    }
}
