/*
 * Reads comma-separated or other delimited text into an Aspose.Cells workbook for the shared
 * ExcelReader path. Callers set ColumnSeparator and CultureInfo before InitializeAsync, which
 * builds load options from them and fills m_workbook from the stream or the file path.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Threading.Tasks;

using Aspose.Cells;

namespace Elnerex.IO.Grid.Excel
{
    class CSVReader : ExcelReader, ICSVReadSettings, ICSVSettings
    {
		#region Properties

		public char ColumnSeparator { get; set; } = ',';

        #endregion

        #region Constructors / Destructors

        internal CSVReader(Stream dataStream)
            : base(dataStream)
        {
        }

        internal CSVReader(string filePath)
            : base(filePath)
        {
        }

        #endregion

        #region ICSVReadSettings

        public CultureInfo CultureInfo { get; set; }

        #endregion

        #region IWorkbookReader implementation

        public override async Task<bool> InitializeAsync()
        {
            bool retVal = true;
            try
            {
                // Options are captured here, so later separator or culture changes do not affect
                // this load; CultureInfo is passed as is, even when left null.
                TxtLoadOptions options = new TxtLoadOptions() { Encoding = Encoding.Default, Separator = this.ColumnSeparator, CultureInfo = CultureInfo };

                // The workbook is built on a thread-pool task, and a stream given at construction
                // wins over the path; await rethrows any load exception, so the catch logs it and
                // returns false.
                retVal = await Task<bool>.Run(() =>
                {
                    if (m_dataStream != null)
                    {
                        m_workbook = new Workbook(m_dataStream, options);
                    }
                    else
                    {
                        m_workbook = new Workbook(m_filePath, options);
                    }

                    return true;
                });
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                retVal = false;
            }
            return retVal;
        }

        #endregion

        public static readonly string[] c_CSVExtensions = new string[] { ".csv", ".txt" };
    }
}
