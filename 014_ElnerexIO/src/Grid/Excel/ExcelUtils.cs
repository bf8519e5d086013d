using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// The outcome of checking a cell range name such as "A1:C10".
    /// </summary>
    public enum RangeNameValidation
    {
        Valid = 0,
        EmptyCells,
        EmptyCell,
        InvalidCellName,
        InvalidSymbols,
        InvalidFirstRow,
        InvalidLastRow,
        InvalidFirstColumn,
        InvalidLastColumn,
        UnnormalizedRange,
        InvalidRange
    }

    /// <summary>
    /// Spreadsheet helpers: cell and range names, value checks and link kinds.
    /// </summary>
    public static class ExcelUtils
    {
        /// <summary>
        /// The most characters a spreadsheet cell holds.
        /// </summary>
        public const int MaxCellTextLength = 32767;

        private static readonly Regex s_cellName = new Regex(@"^\$?([A-Za-z]+)\$?([0-9]+)$");
        private static List<string> s_currencySymbols;

        /// <summary>
        /// Cuts text to the length a cell holds.
        /// </summary>
        public static string TrimCellTextValue(string value)
        {
            return value != null && value.Length > MaxCellTextLength ? value.Substring(0, MaxCellTextLength) : value;
        }

        /// <summary>
        /// A date-time value with no date part (it lies on the spreadsheet's day zero).
        /// </summary>
        public static bool IsTimeOnly(DateTime value)
        {
            return value.Date < new DateTime(1900, 1, 1);
        }

        public static bool IsDateOnly(DateTime value)
        {
            return value.TimeOfDay == TimeSpan.Zero;
        }

        /// <summary>
        /// A whole number that fits an int.
        /// </summary>
        public static bool IsInteger(double value)
        {
            return value == Math.Floor(value) && value >= int.MinValue && value <= int.MaxValue;
        }

        /// <summary>
        /// The currency symbols of every known culture, longest first.
        /// </summary>
        public static List<string> PredefinedCurrencySymbols()
        {
            if (s_currencySymbols == null)
            {
                s_currencySymbols = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                    .Select(c => c.NumberFormat.CurrencySymbol)
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .Distinct()
                    .OrderByDescending(s => s.Length)
                    .ToList();
            }
            return s_currencySymbols;
        }

        /// <summary>
        /// The column separator of the system's list settings, unless an override is given.
        /// </summary>
        public static char SystemColumnSeparator(char separatorOverride)
        {
            if (separatorOverride != default(char))
                return separatorOverride;
            var listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            return string.IsNullOrEmpty(listSeparator) ? ',' : listSeparator[0];
        }

        /// <summary>
        /// Column letters of a zero-based column index: 0 gives "A", 26 gives "AA".
        /// </summary>
        public static string ColumnName(int column)
        {
            var name = new StringBuilder();
            for (int c = column + 1; c > 0; c = (c - 1) / 26)
            {
                name.Insert(0, (char)('A' + (c - 1) % 26));
            }
            return name.ToString();
        }

        /// <summary>
        /// Row number of a zero-based row index: 0 gives "1".
        /// </summary>
        public static string RowName(int row)
        {
            return (row + 1).ToString(CultureInfo.InvariantCulture);
        }

        public static string CellName(int row, int column)
        {
            return ColumnName(column) + RowName(row);
        }

        public static string RangeName(int top, int left, int bottom, int right)
        {
            return CellName(top, left) + ":" + CellName(bottom, right);
        }

        /// <summary>
        /// Zero-based indices of a range name ("B2:D9", or one cell "B2"); false when it does not parse.
        /// </summary>
        public static bool RangeIndices(string rangeName, out int left, out int top, out int right, out int bottom)
        {
            left = top = right = bottom = 0;
            if (string.IsNullOrWhiteSpace(rangeName))
                return false;
            var parts = rangeName.Trim().Split(':');
            if (parts.Length > 2)
                return false;
            if (!CellIndices(parts[0].Trim(), out top, out left))
                return false;
            if (parts.Length == 1)
            {
                bottom = top;
                right = left;
                return true;
            }
            return CellIndices(parts[1].Trim(), out bottom, out right);
        }

        /// <summary>
        /// Checks a range name against the sheet's zero-based maxima.
        /// </summary>
        public static RangeNameValidation IsRangeNameValid(string rangeName, bool allowUnnormalized, int maxColumn, int maxRow)
        {
            if (string.IsNullOrWhiteSpace(rangeName))
                return RangeNameValidation.EmptyCells;
            var text = rangeName.Trim();
            if (text.Any(ch => !char.IsLetterOrDigit(ch) && ch != ':' && ch != '$'))
                return RangeNameValidation.InvalidSymbols;
            var parts = text.Split(':');
            if (parts.Length > 2)
                return RangeNameValidation.InvalidRange;
            if (parts.All(string.IsNullOrEmpty))
                return RangeNameValidation.EmptyCells;
            if (parts.Any(string.IsNullOrEmpty))
                return RangeNameValidation.EmptyCell;

            int top, left, bottom, right;
            if (!CellIndices(parts[0], out top, out left) || (parts.Length == 2 && !CellIndices(parts[1], out bottom, out right)))
                return RangeNameValidation.InvalidCellName;
            if (parts.Length == 1)
            {
                bottom = top;
                right = left;
            }
            else
            {
                CellIndices(parts[1], out bottom, out right);
            }

            if (top < 0 || top > maxRow)
                return RangeNameValidation.InvalidFirstRow;
            if (left < 0 || left > maxColumn)
                return RangeNameValidation.InvalidFirstColumn;
            if (bottom < 0 || bottom > maxRow)
                return RangeNameValidation.InvalidLastRow;
            if (right < 0 || right > maxColumn)
                return RangeNameValidation.InvalidLastColumn;
            if (!allowUnnormalized && (top > bottom || left > right))
                return RangeNameValidation.UnnormalizedRange;
            return RangeNameValidation.Valid;
        }

        /// <summary>
        /// What a link text points at.
        /// </summary>
        public static HyperLinkType GetHyperLinkType(this string link)
        {
            if (string.IsNullOrWhiteSpace(link))
                return HyperLinkType._Invalid;
            var text = link.Trim();
            if (text.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
                return HyperLinkType._Email;
            if (text.StartsWith(@"\\") || text.StartsWith("//"))
                return HyperLinkType.Network;
            if (Regex.IsMatch(text, @"^[^@\s/\\:]+@[^@\s/\\:]+\.[^@\s/\\:]+$"))
                return HyperLinkType.Email;
            if (Regex.IsMatch(text, @"^[A-Za-z]:[\\/]"))
                return HyperLinkType._File;
            Uri uri;
            if (Uri.TryCreate(text, UriKind.Absolute, out uri) && uri.Scheme.Length > 1)
            {
                if (uri.IsFile)
                    return uri.IsUnc ? HyperLinkType.Network : HyperLinkType._File;
                return HyperLinkType.Uri;
            }
            if (text.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
                return HyperLinkType.UriOrDocument;
            if (text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return HyperLinkType._Invalid;
            return HyperLinkType._File;
        }

        private static bool CellIndices(string cellName, out int row, out int column)
        {
            row = column = 0;
            var match = s_cellName.Match(cellName ?? string.Empty);
            if (!match.Success)
                return false;
            long c = 0;
            foreach (var ch in match.Groups[1].Value.ToUpperInvariant())
            {
                c = c * 26 + (ch - 'A' + 1);
                if (c > int.MaxValue)
                    return false;
            }
            long r;
            if (!long.TryParse(match.Groups[2].Value, NumberStyles.None, CultureInfo.InvariantCulture, out r) || r > int.MaxValue)
                return false;
            row = (int)r - 1;
            column = (int)c - 1;
            return true;
        }
    }
}
