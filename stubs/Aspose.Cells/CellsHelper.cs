// Stands in for Aspose.Cells (paid key, not used): cell-name and sheet-name helpers.
using System.Linq;
using System.Text;

namespace Aspose.Cells
{
    public static class CellsHelper
    {
        private const int c_maxSheetNameLength = 31;
        private static readonly char[] s_invalidSheetNameChars = { '\\', '/', '?', '*', '[', ']', ':' };

        /// <summary>
        /// "A1" for zero-based row 0, column 0.
        /// </summary>
        public static string CellIndexToName(int row, int column)
        {
            var name = new StringBuilder();
            for (int c = column + 1; c > 0; c = (c - 1) / 26)
                name.Insert(0, (char)('A' + (c - 1) % 26));
            return name.ToString() + (row + 1);
        }

        /// <summary>
        /// A name a sheet may have: forbidden characters become '_', no quote at either end, at most
        /// 31 characters, never empty.
        /// </summary>
        public static string CreateSafeSheetName(string name)
        {
            var safe = new string((name ?? string.Empty).Select(ch => s_invalidSheetNameChars.Contains(ch) || char.IsControl(ch) ? '_' : ch).ToArray()).Trim('\'');
            if (safe.Length > c_maxSheetNameLength)
                safe = safe.Substring(0, c_maxSheetNameLength);
            return string.IsNullOrWhiteSpace(safe) ? "Sheet1" : safe;
        }
    }
}
