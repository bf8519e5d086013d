using System;

namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// Sets up the spreadsheet library once per process: it asks for the library licence. A refused
    /// licence is remembered and the readers and writers go on.
    /// </summary>
    internal sealed class ExcelDataManager
    {
        private const string c_licenseName = "Aspose.Cells.lic";
        private static readonly object s_lock = new object();
        private static ExcelDataManager s_manager;

        private ExcelDataManager()
        {
            try
            {
                new Aspose.Cells.License().SetLicense(c_licenseName);
                IsLicensed = true;
            }
            catch (Exception)
            {
                IsLicensed = false;
            }
        }

        internal bool IsLicensed { get; }

        internal static ExcelDataManager Manager()
        {
            lock (s_lock)
            {
                return s_manager ?? (s_manager = new ExcelDataManager());
            }
        }
    }
}
