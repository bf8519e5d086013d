// Stands in for Aspose.Cells (paid key, not used): plain code that reads delimited text and HTML into a
// sheet and writes a sheet as delimited text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    internal static class TextSheets
    {
        /// <summary>
        /// Writes the sheet's used block, each cell as it is shown, separated and quoted as the
        /// options say.
        /// </summary>
        internal static void SaveCsv(Worksheet sheet, string path, TxtSaveOptions options)
        {
            var xl = sheet.Xl;
            var lastRow = xl.LastRowUsed(XLCellsUsedOptions.Contents)?.RowNumber() ?? 0;
            var lastColumn = xl.LastColumnUsed(XLCellsUsedOptions.Contents)?.ColumnNumber() ?? 0;
            var firstRow = options.TrimLeadingBlankRowAndColumn ? xl.FirstRowUsed(XLCellsUsedOptions.Contents)?.RowNumber() ?? 1 : 1;
            var firstColumn = options.TrimLeadingBlankRowAndColumn ? xl.FirstColumnUsed(XLCellsUsedOptions.Contents)?.ColumnNumber() ?? 1 : 1;
            using (var writer = new StreamWriter(path, false, options.Encoding ?? new UTF8Encoding(false)))
            {
                for (int r = firstRow; r <= lastRow; r++)
                {
                    var row = xl.Row(r);
                    if (row.IsEmpty(XLCellsUsedOptions.Contents))
                    {
                        if (options.KeepSeparatorsForBlankRow)
                            writer.Write(new string(options.Separator, Math.Max(lastColumn - firstColumn, 0)));
                        writer.Write("\r\n");
                        continue;
                    }
                    var fields = new List<string>();
                    for (int c = firstColumn; c <= lastColumn; c++)
                    {
                        var cell = xl.Cell(r, c);
                        var text = cell.DataType == XLDataType.Blank ? string.Empty : cell.GetFormattedString(CultureInfo.CurrentCulture);
                        fields.Add(Quote(text, options));
                    }
                    writer.Write(string.Join(options.Separator.ToString(), fields));
                    writer.Write("\r\n");
                }
            }
        }

        /// <summary>
        /// Reads delimited text: quoted fields may hold separators, quotes ("") and line breaks.
        /// Numbers, percentages, currency amounts and dates become typed cells unless turned off.
        /// </summary>
        internal static void LoadCsv(IXLWorksheet sheet, Stream stream, TxtLoadOptions options)
        {
            string text;
            using (var reader = new StreamReader(stream, options.Encoding ?? Encoding.UTF8, true))
            {
                text = reader.ReadToEnd();
            }
            var culture = options.CultureInfo ?? CultureInfo.CurrentCulture;
            int row = 1;
            foreach (var fields in ParseRecords(text, options.Separator))
            {
                for (int c = 0; c < fields.Count; c++)
                {
                    if (fields[c].Length > 0)
                        PutText(sheet.Cell(row, c + 1), fields[c], culture, options);
                }
                row++;
            }
        }

        /// <summary>
        /// Reads the rows of the HTML's tables, or each paragraph or line of its text as a row.
        /// </summary>
        internal static void LoadHtml(IXLWorksheet sheet, Stream stream, Encoding encoding)
        {
            string html;
            using (var reader = new StreamReader(stream, encoding ?? Encoding.UTF8, true))
            {
                html = reader.ReadToEnd();
            }
            int row = 1;
            var tableRows = Regex.Matches(html, @"<tr\b[^>]*>(.*?)</tr>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (tableRows.Count > 0)
            {
                foreach (Match tableRow in tableRows)
                {
                    int column = 1;
                    foreach (Match cell in Regex.Matches(tableRow.Groups[1].Value, @"<t[dh]\b[^>]*>(.*?)</t[dh]>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                    {
                        var text = HtmlToText(cell.Groups[1].Value);
                        if (text.Length > 0)
                            sheet.Cell(row, column).Value = text;
                        column++;
                    }
                    row++;
                }
                return;
            }
            foreach (var line in HtmlToText(html).Split('\n'))
            {
                if (line.Length > 0)
                    sheet.Cell(row, 1).Value = line;
                row++;
            }
        }

        /// <summary>
        /// The text of HTML: tags dropped, line breaks at block ends, entities decoded.
        /// </summary>
        internal static string HtmlToText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            var text = Regex.Replace(html, @"<(head|style|script)\b.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s*[\r\n]+\s*", " ");
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|li|h[1-6]|tr)>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", string.Empty);
            text = WebUtility.HtmlDecode(text);
            return string.Join("\n", text.Split('\n').Select(l => l.Trim())).Trim('\n');
        }

        private static string Quote(string text, TxtSaveOptions options)
        {
            var needsQuotes = options.QuoteType == TxtValueQuoteType.Always
                || (options.QuoteType == TxtValueQuoteType.Normal && text.IndexOfAny(new[] { options.Separator, '"', '\r', '\n' }) >= 0);
            return needsQuotes ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }

        private static IEnumerable<List<string>> ParseRecords(string text, char separator)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            bool any = false;
            for (int i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                any = true;
                if (quoted)
                {
                    if (ch == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                        else quoted = false;
                    }
                    else field.Append(ch);
                }
                else if (ch == '"' && field.Length == 0) quoted = true;
                else if (separator != '\0' && ch == separator) { fields.Add(field.ToString()); field.Clear(); }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    fields.Add(field.ToString());
                    field.Clear();
                    yield return fields;
                    fields = new List<string>();
                    any = false;
                }
                else field.Append(ch);
            }
            if (any)
            {
                fields.Add(field.ToString());
                yield return fields;
            }
        }

        private static void PutText(IXLCell cell, string text, CultureInfo culture, TxtLoadOptions options)
        {
            var trimmed = text.Trim();
            var numbers = culture.NumberFormat;
            double number;
            if (options.ConvertNumericData)
            {
                if (trimmed.EndsWith(numbers.PercentSymbol) && double.TryParse(trimmed.Substring(0, trimmed.Length - numbers.PercentSymbol.Length), NumberStyles.Float | NumberStyles.AllowThousands, culture, out number))
                {
                    cell.Value = number / 100.0;
                    cell.Style.NumberFormat.NumberFormatId = Decimals(trimmed, numbers) > 0 ? 10 : 9;
                    return;
                }
                if (double.TryParse(trimmed, NumberStyles.Float | NumberStyles.AllowThousands, culture, out number))
                {
                    cell.Value = number;
                    return;
                }
                if (trimmed.Contains(numbers.CurrencySymbol) && double.TryParse(trimmed, NumberStyles.Currency, culture, out number))
                {
                    cell.Value = number;
                    cell.Style.NumberFormat.NumberFormatId = Decimals(trimmed, numbers) > 0 ? 7 : 5;
                    return;
                }
            }
            bool flag;
            if (options.ConvertNumericData && bool.TryParse(trimmed, out flag))
            {
                cell.Value = flag;
                return;
            }
            DateTime date;
            if (options.ConvertDateTimeData && DateTime.TryParse(trimmed, culture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out date))
            {
                var hasDate = date.Date != DateTime.MinValue.Date;
                if (!hasDate)
                    date = DateTime.FromOADate(0).Add(date.TimeOfDay);
                cell.Value = date;
                cell.Style.NumberFormat.NumberFormatId = !hasDate ? 20 : date.TimeOfDay == TimeSpan.Zero ? 14 : 22;
                return;
            }
            cell.Value = text;
        }

        private static int Decimals(string text, NumberFormatInfo numbers)
        {
            var separator = text.LastIndexOf(numbers.NumberDecimalSeparator, StringComparison.Ordinal);
            return separator < 0 ? 0 : text.Skip(separator + 1).TakeWhile(char.IsDigit).Count();
        }
    }
}
