/*
 * Writes a grid of typed cell values, styles, pictures, links, comments and extra note sheets into
 * an Aspose.Cells workbook, then saves it to the path given at construction. Initialize must run
 * first: it creates the workbook and, when a column header is requested, freezes the top row.
 * Header methods write to row 0 and do nothing unless that header exists. Every method that
 * addresses a data cell shifts the caller's zero-based row down by one in that case, so callers
 * count data rows without the header. Most public methods catch and log exceptions and report
 * failure as false. FinalizeAsync sizes columns and rows around any pictures, realigns the
 * pictures, saves the file and disposes the workbook.
 */
using Aspose.Cells;
using Aspose.Cells.Drawing;
using LinqToLists;
using Elnerex.Data;
using Elnerex.IO.Log;
using Elnerex.IO.Properties;
using Elnerex.MindManager.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Elnerex.IO.Grid.Excel
{
    /// <summary>
    /// Keeps one workbook whose first worksheet receives all grid data; sheets added later hold
    /// only imported note content. The path is kept until FinalizeAsync saves to it.
    /// </summary>
    class ExcelWriter : ExcelBase, IGridWriter, IDisposable
    {
        /// <summary>
        /// Extra width, in inches, added to every column after AutoFit has measured its text and
        /// pictures.
        /// </summary>
        private const double c_columnPaddingWidthInch = 7.87401574803149E-02;

        /// <summary>
        /// Runs once before the type is first used, so the ExcelDataManager.Manager call comes
        /// before any workbook is created by this class.
        /// </summary>
        static ExcelWriter()
        {
            ExcelDataManager.Manager();
        }

        /// <summary>
        /// Null until Initialize, and null again after Dispose or a successful FinalizeAsync; cell
        /// methods called in those states fail inside their try blocks and return false.
        /// </summary>
        protected Workbook m_workbook;
        /// <summary>
        /// Set by Initialize; when true, row 0 of the first sheet belongs to the header and data
        /// rows are shifted down by one.
        /// </summary>
        protected bool m_columnsHeader;
        protected string m_filePath = string.Empty;

        /// <summary>
        /// Only stores the path; nothing is created or opened until Initialize and FinalizeAsync
        /// run.
        /// </summary>
        internal ExcelWriter(string filePath)
        {
            m_filePath = filePath;
        }

        /// <summary>
        /// Optional; every logging call uses the null-conditional operator, so without a logger
        /// errors go unreported but the returned results are the same.
        /// </summary>
        internal ILogger Logger { get; set; }

        /// <summary>
        /// Releases the workbook without saving; calling it twice does no harm because
        /// Dispose(bool) clears the field.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #region IGridWriter

        /// <summary>
        /// Each capability flag below is a constant true that a derived writer may override to turn
        /// a feature off.
        /// </summary>
        public virtual bool SupportsImages
        {
            get { return true; }
        }

        public virtual bool SupportsColors
        {
            get { return true; }
        }

        public virtual bool SupportsFonts
        {
            get { return true; }
        }

        public virtual bool SupportsLinks
        {
            get { return true; }
        }

        public virtual bool SupportsSheets
        {
            get { return true; }
        }

        public virtual bool SupportsCellComment
        {
            get { return true; }
        }

        /// <summary>
        /// Must be called before any other write, because it creates the workbook that every method
        /// reaches through Worksheets[0]. The name passes through CreateSafeSheetName so any caller
        /// text becomes a valid sheet name.
        /// </summary>
        public virtual void Initialize(string name, bool columnsHeader)
        {
            this.m_columnsHeader = columnsHeader;
            this.m_workbook = new Workbook();

            var worksheet = m_workbook.Worksheets[0];
            worksheet.Name = CellsHelper.CreateSafeSheetName(name);

            if (m_columnsHeader)
            {
                // Freezes the first row, so the header stays in view while the data scrolls
                // beneath it.
                worksheet.FreezePanes(1, 0, 1, 0);
            }
        }

        /// <summary>
        /// Applies a sheet-wide default to the first worksheet. It has no try block, so calling it
        /// before Initialize throws to the caller instead of returning false.
        /// </summary>
        public void SetDefaultTextStyle(HorizontalTextAlignment? horizontalAlignment, VerticalTextAlignment? verticalAlignment, bool? wrapped)
        {
            var worksheet = m_workbook.Worksheets[0];

            var style = m_workbook.CreateStyle();
            // The flag object limits ApplyStyle to the attributes switched on below, so a null
            // argument leaves that attribute of the cells as it was instead of resetting it to the
            // new style's default.
            var styleFlags = new StyleFlag();

            if (horizontalAlignment.HasValue)
            {
                this.SetHorizontalAlignment(style, horizontalAlignment.Value);
                styleFlags.HorizontalAlignment = true;
            }

            if (verticalAlignment.HasValue)
            {
                this.SetVerticalAlignment(style, verticalAlignment.Value);
                styleFlags.VerticalAlignment = true;
            }

            if (wrapped.HasValue)
            {
                style.IsTextWrapped = wrapped.Value;
                styleFlags.WrapText = true;
            }

            worksheet.Cells.ApplyStyle(style, styleFlags);
        }

        /// <summary>
        /// Writes into row 0 with no shift. Returns false without touching the sheet when no header
        /// row was requested, and also when the write throws.
        /// </summary>
        public bool SetHeaderTitle(int column, string title)
        {
            bool result = m_columnsHeader;
            if (result)
            {
                try
                {
                    var rowIndex = 0;
                    var columnIndex = column;
                    m_workbook.Worksheets[0].Cells[rowIndex, columnIndex].Value = title;
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// A solid pattern is needed for ForegroundColor to show as the fill. The style is read,
        /// changed and written back, so other formatting on the header cell is kept.
        /// </summary>
        public bool SetHeaderBackgroundColor(int column, System.Drawing.Color color)
        {
            bool result = m_columnsHeader;
            if (result)
            {
                try
                {
                    var rowIndex = 0;
                    var columnIndex = column;
                    var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                    var style = cell.GetStyle();
                    style.Pattern = BackgroundType.Solid;
                    style.ForegroundColor = color;
                    cell.SetStyle(style);
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    result = false;
                }  
            }
            return result;
        }

        public bool SetHeaderTextColor(int column, System.Drawing.Color color)
        {
            bool result = m_columnsHeader;
            if (result)
            {
                try
                {
                    var rowIndex = 0;
                    var columnIndex = column;
                    var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                    var style = cell.GetStyle();
                    style.Font.Color = color;
                    cell.SetStyle(style);
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Header cells get a medium border on all four sides, heavier than the thin border
        /// SetCellBorderColor draws on data cells.
        /// </summary>
        public bool SetHeaderBorderColor(int column, System.Drawing.Color color)
        {
            bool result = m_columnsHeader;
            if (result)
            {
                try
                {
                    var rowIndex = 0;
                    var columnIndex = column;
                    var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                    var style = cell.GetStyle();
                    foreach (var border in new[] {
                        BorderType.TopBorder,
                        BorderType.BottomBorder,
                        BorderType.LeftBorder,
                        BorderType.RightBorder
                        })
                    {
                        style.Borders[border].Color = color;
                        style.Borders[border].LineStyle = CellBorderType.Medium;
                    }
                    cell.SetStyle(style);
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// A null or empty family name and a null size leave those attributes unchanged. The size
        /// is truncated here, so 10.7 becomes 10, whereas SetFont rounds and would give 11.
        /// </summary>
        public bool SetHeaderFont(int column, string fontFamilyName = null, float? fontSize = null)
        {
            bool result = m_columnsHeader;
            if (result)
            {
                try
                {
                    var rowIndex = 0;
                    var columnIndex = column;
                    var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                    var style = cell.GetStyle();
                    if (!string.IsNullOrEmpty(fontFamilyName)) style.Font.Name = fontFamilyName;
                    if (fontSize != null) style.Font.Size = (int)fontSize;
                    cell.SetStyle(style);
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Passes null for name, size and colour, so SetFont only touches the style flags that were
        /// supplied.
        /// </summary>
        public bool SetHeaderFontStyle(int column, bool? isBold = null, bool? isItalic = null, bool? isStrikeout = null, bool? isUnderline = null)
        {
            bool result = m_columnsHeader;
            if (result)
            {
                try
                {
                    var rowIndex = 0;
                    var columnIndex = column;
                    var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                    var style = cell.GetStyle();
                    this.SetFont(style, null, null, isBold, isItalic, isStrikeout, isUnderline, null);
                    cell.SetStyle(style);
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex, null);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Data rows are shifted past the header: with a header, row 0 lands in sheet row 1;
        /// without one, it stays in row 0. The same rule holds for every data-cell method below.
        /// </summary>
        public bool SetCellTextValue(int row, int column, string value, bool autoTrim)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                if (autoTrim)
                {
                    value = ExcelUtils.TrimCellTextValue(value);
                }
                cell.PutValue(value);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        public bool SetCellIntegerValue(int row, int column, int value)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                cell.PutValue(value);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The style is read before the value is written and written back after the format is set.
        /// A null decimal count leaves the cell's existing number format in place.
        /// </summary>
        public bool SetCellRealValue(int row, int column, double value, int? formatDecimalPaces)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                cell.PutValue(value);
                this.SetNumericFormat(style, formatDecimalPaces);
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Treats the integer as whole percent: 25 becomes 0.25, which a percentage format displays
        /// as 25%.
        /// </summary>
        public bool SetCellPercentageValue(int row, int column, int value, int? formatDecimalPaces)
        {
            return this.SetCellPercentageValue(row, column, value / 100.0, formatDecimalPaces);
        }

        public bool SetCellPercentageValue(int row, int column, double value, int? formatDecimalPaces)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                cell.PutValue(value);
                this.SetPercentageFormat(style, formatDecimalPaces);
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// A null format selects a built-in currency format by index; otherwise ExcelCellFormat
        /// builds a custom format string from the supplied settings.
        /// </summary>
        public bool SetCellCurrencyValue(int row, int column, double value, CurrencyFormat format = null)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                cell.PutValue(value);
                this.SetCurrencyFormat(style, format);
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Stores the DateTime and then picks a built-in display format; a format value
        /// SetDateFormat does not handle leaves the cell's number format unchanged.
        /// </summary>
        public bool SetCellDateValue(int row, int column, DateTime value, GridDateTimeFormat format)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                cell.PutValue(value);
                this.SetDateFormat(style, format);
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        public bool SetCellBooleanValue(int row, int column, bool value)
        {
            bool result = true;
            try
            {
                {
                    var rowIndex = m_columnsHeader ? row + 1 : row;
                    var columnIndex = column;
                    var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                    cell.PutValue(value);
                }
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Adds the picture anchored at the shifted cell with 100 percent width and height scale,
        /// and treats a negative index as failure. Millimetre sizes and offsets are divided by 10
        /// for the centimetre properties, so 25 by 40 mm becomes 2.5 by 4 cm. The offset set here
        /// is moved again by UpdateImagesAligment during FinalizeAsync.
        /// </summary>
        public bool SetCellImageValue(int row, int column, Stream value, System.Drawing.SizeF? size_mm, System.Drawing.PointF? offset_mm)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var worksheet = m_workbook.Worksheets[0];
                var index = worksheet.Pictures.Add(rowIndex, columnIndex, value, 100, 100);
                result = index >= 0;
                if (result)
                {
                    if (size_mm != null || offset_mm != null)
                    {
                        var picture = worksheet.Pictures[index];
                        if (size_mm != null)
                        {
                            picture.WidthCM = size_mm.Value.Width / 10f;
                            picture.HeightCM = size_mm.Value.Height / 10f;
                        }
                        if (offset_mm != null)
                        {
                            picture.LeftCM = offset_mm.Value.X / 10f;
                            picture.TopCM = offset_mm.Value.Y / 10f;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The 1, 1 arguments make the link span exactly one row and one column.
        /// </summary>
        public bool SetCellHyperlinkValue(int row, int column, string url)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                m_workbook.Worksheets[0].Hyperlinks.Add(rowIndex, columnIndex, 1, 1, url);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Builds an in-workbook link of the form 'Sheet'!C6, with the sheet name quoted so names
        /// with spaces work. Example: with a header, targetRow 4 and targetColumn 2 on the first
        /// sheet give sheet row 5 and the address C6.
        /// </summary>
        public bool SetCellHyperlinkToCellValue(int row, int column, int targetRow, int targetColumn, string targetSheet = null)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var worksheet = m_workbook.Worksheets[0];
                var sheetName = targetSheet ?? worksheet.Name;
                // The header shift applies to the target only when it is the first sheet, because
                // sheets added by the note methods have no header row. Names are compared, so
                // passing the first sheet's own name is shifted the same as passing null.
                var targetRowIndex = m_columnsHeader && sheetName == worksheet.Name ? targetRow + 1 : targetRow;
                var targetColumnIndex = targetColumn;
                var cellName = CellsHelper.CellIndexToName(targetRowIndex, targetColumnIndex);
                worksheet.Hyperlinks.Add(rowIndex, columnIndex, 1, 1, $"'{sheetName}'!{cellName}");
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Adds a comment anchored at the shifted cell, sets its HTML text and lets the comment box
        /// resize to fit that text.
        /// </summary>
        public bool SetCellComments(int row, int column, string htmlCommentsNote)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var worksheet = m_workbook.Worksheets[0];
                var index = worksheet.Comments.Add(rowIndex, columnIndex);
                var comment = worksheet.Comments[index];
                comment.HtmlNote = htmlCommentsNote;
                comment.AutoSize = true;
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Imports the first worksheet of a note file as a new sheet in this workbook. The proposed
        /// name is made valid and unique, and the name actually used is handed back through
        /// sheetName so callers can pass it to SetCellHyperlinkToCellValue. The file is read with
        /// the system default encoding.
        /// </summary>
        public bool SetCellNoteFileSheet(string notePath, ref string sheetName, NoteContentFormat format)
        {
            bool result = true;
            try
            {
                var loadOptions = BuildNoteLoadOptions(format, Encoding.Default);
                var sourceWorkbook = new Workbook(notePath, loadOptions);
                int newWorksheetIndex = m_workbook.Worksheets.Add();
                var newWorksheet = m_workbook.Worksheets[newWorksheetIndex];
                // The name is made unique before it is assigned, because two sheets in one
                // workbook cannot share a name.
                sheetName = BuildUniqueSheetName(sheetName);
                newWorksheet.Name = sheetName;
                // Copies the loaded sheet's contents and formatting; the source workbook is needed
                // only for this copy.
                newWorksheet.Copy(sourceWorkbook.Worksheets[0]);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same as SetCellNoteFileSheet but for content held in memory. The string is encoded to
        /// UTF-8 bytes and the load options are told UTF-8, so both sides agree; null content loads
        /// as an empty document.
        /// </summary>
        public bool SetCellNoteSheet(string noteContent, ref string sheetName, NoteContentFormat format)
        {
            bool result = true;
            try
            {
                // The stream only has to live while the source workbook is loaded and copied, so
                // it is closed at the end of this block.
                using (var byteStream = new MemoryStream(Encoding.UTF8.GetBytes(noteContent ?? string.Empty)))
                {
                    var loadOptions = BuildNoteLoadOptions(format, Encoding.UTF8);
                    var sourceWorkbook = new Workbook(byteStream, loadOptions);
                    int newWorksheetIndex = m_workbook.Worksheets.Add();
                    var newWorksheet = m_workbook.Worksheets[newWorksheetIndex];
                    sheetName = BuildUniqueSheetName(sheetName);
                    newWorksheet.Name = sheetName;
                    newWorksheet.Copy(sourceWorkbook.Worksheets[0]);
                }
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same read-modify-write as the header version, applied to the shifted data cell.
        /// </summary>
        public bool SetCellBackgroundColor(int row, int column, System.Drawing.Color color)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                style.Pattern = BackgroundType.Solid;
                style.ForegroundColor = color;
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        public bool SetCellTextColor(int row, int column, System.Drawing.Color color)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                style.Font.Color = color;
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Thin borders on all four sides, in contrast to the medium borders on header cells.
        /// </summary>
        public bool SetCellBorderColor(int row, int column, System.Drawing.Color color)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                foreach (var border in new[] {
                        BorderType.TopBorder,
                        BorderType.BottomBorder,
                        BorderType.LeftBorder,
                        BorderType.RightBorder
                        })
                {
                    style.Borders[border].Color = color;
                    style.Borders[border].LineStyle = CellBorderType.Thin;
                }
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// When both alignments are null, nothing is read or written and the result is true.
        /// </summary>
        public bool SetCellTextAlignment(int row, int column, HorizontalTextAlignment? horizontalAlignment, VerticalTextAlignment? verticalAlignment)
        {
            bool result = true;
            if (horizontalAlignment != null || verticalAlignment != null)
            {
                try
                {
                    var rowIndex = m_columnsHeader ? row + 1 : row;
                    var columnIndex = column;
                    var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                    var style = cell.GetStyle();
                    if (horizontalAlignment.HasValue) this.SetHorizontalAlignment(style, horizontalAlignment.Value);
                    if (verticalAlignment.HasValue) this.SetVerticalAlignment(style, verticalAlignment.Value);
                    cell.SetStyle(style);
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// AutoFit later overwrites this value on left-aligned cells that hold both a value and
        /// pictures.
        /// </summary>
        public bool SetCellTextIndent(int row, int column, int indent)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                style.IndentLevel = indent;
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        public bool SetCellTextWrapped(int row, int column, bool wrapped)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                style.IsTextWrapped = wrapped;
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Font name, size and style flags go through SetFont, so any null argument keeps the
        /// cell's current setting; colour is passed as null and stays as set by SetCellTextColor.
        /// </summary>
        public bool SetCellFontStyle(int row, int column, string fontFamilyName, float? size = null, bool? isBold = null, bool? isItalic = null, bool? isStrikeout = null, bool? isUnderline = null)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var style = cell.GetStyle();
                this.SetFont(style, fontFamilyName, size, isBold, isItalic, isStrikeout, isUnderline, null);
                cell.SetStyle(style);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex, null);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Formats part of the cell's text. toPos is inclusive, so fromPos 2 and toPos 5 give a run
        /// of 4 characters starting at index 2. No SetStyle call follows; the change goes through
        /// the run's own Font object.
        /// </summary>
        public bool SetCellRangeFontStyle(int row, int column, int fromPos, int toPos, string fontFamilyName, float? size = null, bool? isBold = null, bool? isItalic = null, bool? isStrikeout = null, bool? isUnderline = null, System.Drawing.Color? textColor = null)
        {
            bool result = true;
            try
            {
                var rowIndex = m_columnsHeader ? row + 1 : row;
                var columnIndex = column;
                var cell = m_workbook.Worksheets[0].Cells[rowIndex, columnIndex];
                var characters = cell.Characters(fromPos, toPos - fromPos + 1);
                var font = characters.Font;
                this.SetFont(font, fontFamilyName, size, isBold, isItalic, isStrikeout, isUnderline, textColor);
            }
            catch (Exception ex)
            {
                Logger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Runs synchronously and returns an already completed task. AutoFit failures are logged as
        /// non-critical and skipped, but cancellation raised from them propagates. After a
        /// successful save the workbook is disposed, so a second call finds it null and returns
        /// true without writing. A failing save is logged, returns false and keeps the workbook.
        /// </summary>
        public virtual Task<bool> FinalizeAsync(CancellationToken cancellationToken)
        {
            bool result = true;

            if (this.m_workbook != null)
            {
                try
                {
                    try
                    {
                        AutoFit();
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Logger?.LogException(ex, "Non critical error, execution continues.");
                    }

                    // Checked after AutoFit and before Save, so a cancelled run stops before this
                    // call writes the file.
                    cancellationToken.ThrowIfCancellationRequested();
                    this.m_workbook.Save(this.m_filePath);
                    // Disposing here means the writer cannot be reused after a successful
                    // finalize.
                    Dispose(true);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    Logger?.LogException(ex);
                    result = false;
                }
            }

            return Task.FromResult(result);
        }

        #endregion

        #region Protected
  
        /// <summary>
        /// Clearing the field makes repeated calls harmless; with disposing false nothing is
        /// released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_workbook?.Dispose();
                m_workbook = null;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Maps the grid date formats onto built-in number format indices; any other value returns
        /// without changing the style.
        /// </summary>
        private void SetDateFormat(Style style, GridDateTimeFormat format)
        {
            switch (format)
            {
                default:
                    return;
                case GridDateTimeFormat.Date:
                    style.Number = 14;
                    return;
                case GridDateTimeFormat.TimeOnly:
                    style.Number = 20;
                    return;
                case GridDateTimeFormat.ShortDateTime24:
                    style.Number = 22;
                    return;
            }
        }

        /// <summary>
        /// Forwards to the Font overload with the style's own font object.
        /// </summary>
        private void SetFont(Style style,
            string fontFamilyName,
            float? size = null,
            bool? isBold = null,
            bool? isItalic = null,
            bool? isStrikeout = null,
            bool? isUnderline = null,
            System.Drawing.Color? textColor = null)
        {
            this.SetFont(style.Font, fontFamilyName, size, isBold, isItalic, isStrikeout, isUnderline, textColor);
        }

        /// <summary>
        /// Each attribute is set only when its argument carries a value, and an empty family name
        /// counts as absent. Size is rounded with Math.Round's default to-even rule before the
        /// integer cast, so 10.5 becomes 10 and 11.5 becomes 12. Underline maps to single or none
        /// only.
        /// </summary>
        private void SetFont(Aspose.Cells.Font font,
            string fontFamilyName,
            float? size = null,
            bool? isBold = null,
            bool? isItalic = null,
            bool? isStrikeout = null,
            bool? isUnderline = null,
            System.Drawing.Color? textColor = null)
        {
            if (!string.IsNullOrEmpty(fontFamilyName)) font.Name = fontFamilyName;
            if (size != null) font.Size = (int)Math.Round(size.Value); 
            if (isBold != null) font.IsBold = isBold.Value;
            if (isItalic != null) font.IsItalic = isItalic.Value;
            if (isStrikeout != null) font.IsStrikeout = isStrikeout.Value;
            if (isUnderline != null) font.Underline = isUnderline.Value ? FontUnderlineType.Single : FontUnderlineType.None;
            if (textColor != null) font.Color = textColor.Value;
        }

        /// <summary>
        /// Unrecognised values return without touching the style, so the cell keeps its current
        /// alignment.
        /// </summary>
        private void SetHorizontalAlignment(Style style, HorizontalTextAlignment alignment)
        {
            switch (alignment)
            {
                default:
                    return;
                case HorizontalTextAlignment.Left:
                    style.HorizontalAlignment = TextAlignmentType.Left;
                    return;
                case HorizontalTextAlignment.Center:
                    style.HorizontalAlignment = TextAlignmentType.Center;
                    return;
                case HorizontalTextAlignment.Right:
                    style.HorizontalAlignment = TextAlignmentType.Right;
                    return;
                case HorizontalTextAlignment.Justify:
                    style.HorizontalAlignment = TextAlignmentType.Justify;
                    return;
            }
        }

        /// <summary>
        /// Same mapping for vertical alignment; unknown values also leave the style alone.
        /// </summary>
        private void SetVerticalAlignment(Style style, VerticalTextAlignment alignment)
        {
            switch (alignment)
            {
                default:
                    return;
                case VerticalTextAlignment.Top:
                    style.VerticalAlignment = TextAlignmentType.Top;
                    return;
                case VerticalTextAlignment.Center:
                    style.VerticalAlignment = TextAlignmentType.Center;
                    return;
                case VerticalTextAlignment.Bottom:
                    style.VerticalAlignment = TextAlignmentType.Bottom;
                    return;
                case VerticalTextAlignment.Justify:
                    style.VerticalAlignment = TextAlignmentType.Justify;
                    return;
            }
        }

        /// <summary>
        /// Null leaves the format as is. Zero and two decimals map to built-in indices, and any
        /// other count, including 1 or a negative value, goes to ExcelCellFormat for a custom
        /// format string.
        /// </summary>
        private void SetNumericFormat(Style style, int? decimalPlaces)
        {
            if (decimalPlaces.HasValue)
            {
                switch (decimalPlaces.Value)
                {
                    case 0:
                        style.Number = 1;
                        return;
                    case 2:
                        style.Number = 2;
                        return;
                    default:
                        style.Custom = ExcelCellFormat.BuildCustomRealFormat(decimalPlaces.Value);
                        return;
                }
            }
        }

        /// <summary>
        /// Unlike the numeric version, a null decimal count still applies a percentage format, the
        /// same built-in index used for two decimals.
        /// </summary>
        private void SetPercentageFormat(Style style, int? decimalPlaces)
        {
            if (!decimalPlaces.HasValue)
            {
                style.Number = 10;
            }
            else
            {
                switch (decimalPlaces.Value)
                {
                    case 0:
                        style.Number = 9;
                        return;
                    case 2:
                        style.Number = 10;
                        return;
                    default:
                        style.Custom = ExcelCellFormat.BuildCustomPercentageFormat(decimalPlaces.Value);
                        return;
                }
            }
        }

        private void SetCurrencyFormat(Style style, CurrencyFormat format)
        {
            if (format == null)
            {
                style.Number = 5;
            }
            else
            {
                style.Custom = ExcelCellFormat.BuildCustomCurrencyFormat(format);
            }
        }

        /// <summary>
        /// Makes the proposed name valid, tries it as is and, while a sheet with that name exists,
        /// formats it with a growing counter through the resource format string. If the result
        /// exceeds Excel's 31-character sheet name limit, the base is shortened by the excess and
        /// trimmed before formatting again. Example: a 34-character candidate gives an overflow of
        /// 3, so three characters are cut from the end of the base.
        /// </summary>
        private string BuildUniqueSheetName(string proposedSheetName)
        {
            proposedSheetName = CellsHelper.CreateSafeSheetName(proposedSheetName);
            var name = proposedSheetName;
            var count = 0;
            // Each pass increments count, so a taken name is never retried with the same number.
            while (m_workbook.Worksheets[name] != null)
            {
                name = string.Format(Resources.SheetName_Format, proposedSheetName, ++count);
                if (name.Length > 31)
                {
                    var overflow = name.Length - 31;
                    var trimmedName = proposedSheetName.Substring(0, Math.Max(proposedSheetName.Length - overflow, 0)).Trim();
                    name = string.Format(Resources.SheetName_Format, trimmedName, count);
                }
            }
            return name;
        }

        /// <summary>
        /// Returns only shapes of type Picture whose upper-left corner is anchored in the given
        /// cell, so a picture spanning several cells counts only for its anchor cell.
        /// </summary>
        private IEnumerable<Picture> GetPictures(int rowIndex, int columnIndex)
        {
            return m_workbook.Worksheets[0].Pictures.Where(p => p.Type == AutoShapeType.Picture && p.UpperLeftColumn == columnIndex && p.UpperLeftRow == rowIndex);
        }

        /// <summary>
        /// Packs the picture's offsets and size in inches into one rectangle for the union and
        /// alignment arithmetic below.
        /// </summary>
        private static System.Drawing.RectangleF GetPictureRectangleInch(Picture p)
        {
            return new System.Drawing.RectangleF((float)p.LeftInch, (float)p.TopInch, (float)p.WidthInch, (float)p.HeightInch);
        }

        /// <summary>
        /// Maps any unhandled value to General, whereas SetHorizontalAlignment leaves the style
        /// untouched in that case.
        /// </summary>
        private static TextAlignmentType ToAlignment(HorizontalTextAlignment alignment)
        {
            var result = TextAlignmentType.General;
            switch (alignment)
            {
                case HorizontalTextAlignment.Left:
                    result = TextAlignmentType.Left;
                    break;
                case HorizontalTextAlignment.Center:
                    result = TextAlignmentType.Center;
                    break;
                case HorizontalTextAlignment.Right:
                    result = TextAlignmentType.Right;
                    break;
                case HorizontalTextAlignment.Justify:
                    result = TextAlignmentType.Justify;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Plain text uses a null-character separator so each line stays whole in the first column,
        /// with style, number and date conversion turned off so the text is kept literally. Any
        /// format other than PlainText or HTML yields null options.
        /// </summary>
        private static LoadOptions BuildNoteLoadOptions(NoteContentFormat format, Encoding encoding)
        {
            LoadOptions loadOptions = null;
            switch (format)
            {
                case NoteContentFormat.PlainText:
                    loadOptions = new TxtLoadOptions() { Encoding = encoding, Separator = '\0', LoadStyleStrategy = TxtLoadStyleStrategy.None, ConvertNumericData = false, ConvertDateTimeData = false };
                    break;
                case NoteContentFormat.HTML:
                    loadOptions = new HtmlLoadOptions(LoadFormat.Html) { Encoding = encoding };
                    break;
            }
            return loadOptions;
        }

        /// <summary>
        /// Must run after all cells and pictures are written, because it sizes from the current
        /// content. Order matters: fit, widen indents for left-aligned text beside pictures and fit
        /// again, add picture width to each column, fit rows, and only then move pictures, since
        /// their offsets depend on the final sizes.
        /// </summary>
        private void AutoFit()
        {
            var ws = m_workbook.Worksheets[0];

            // Make a first auto fit wiht no limit and then correct it after inserting pictures
            var opts = new AutoFitterOptions()
            {
                AutoFitMergedCellsType = AutoFitMergedCellsType.EachLine,
                OnlyAuto = true
            }; 
            // The same options are reused for every fit in this method.
            ws.AutoFitColumns(opts);

            // MaxDataRow and MaxDataColumn are zero-based indices, so adding one turns them into
            // counts for the loops below.
            var rowsCount = ws.Cells.MaxDataRow + 1;
            var columnsCount = ws.Cells.MaxDataColumn + 1;

            bool reFit = false;

            Enumerable.Range(0, columnsCount).ForEach(columnIndex =>
            {
                // Width in characters divided by width in inches converts picture widths into a
                // character count. Example: a column 20 characters and 2 inches wide gives 10
                // characters per inch.
                var charsPerInch = ws.Cells.GetColumnWidth(columnIndex) / ws.Cells.GetColumnWidthInch(columnIndex);

                Enumerable.Range(0, rowsCount).ForEach(rowIndex =>
                {
                    var cell = ws.Cells[rowIndex, columnIndex];

                    // Only left-aligned cells with a value get an indent, so their text starts
                    // past the pictures anchored in them.
                    if (cell.Value != null && cell.GetStyle().HorizontalAlignment == TextAlignmentType.Left)
                    {
                        var pictures = GetPictures(rowIndex, columnIndex).ToList();
                        if (pictures.Any())
                        {
                            // The union starts from an empty rectangle at the origin, so the
                            // combined width runs from the cell's left edge to the rightmost
                            // picture edge. Example: one picture at left 0.2 inch and 0.5 inch
                            // wide gives a width of 0.7.
                            var picturesRect = pictures.Aggregate(System.Drawing.RectangleF.Empty, (prev, p) => System.Drawing.RectangleF.Union(prev, GetPictureRectangleInch(p)));
                            // With 10 characters per inch and a 0.7 inch width, the indent becomes
                            // 7 characters.
                            var blankCharsCount = (int)Math.Round(picturesRect.Width * charsPerInch);
                            var style = cell.GetStyle();
                            style.IndentLevel = blankCharsCount;
                            cell.SetStyle(style);
                            reFit = true;
                        }
                    }
                });
            });

            if (reFit)
            {
                // Fits again only when an indent changed, so the longer indented text resizes its
                // column.
                ws.AutoFitColumns(opts);
            }

            // Second pass adds room for pictures in cells whose text alone did not account for
            // them.
            Enumerable.Range(0, columnsCount).ForEach(columnIndex => 
            {
                var columnWidthInch = ws.Cells.GetColumnWidthInch(columnIndex);
                float picturesWidthInch = 0.0f;

                Enumerable.Range(0, rowsCount).ForEach(rowIndex =>
                {
                    var pictures = GetPictures(rowIndex, columnIndex).ToList();
                    if (pictures.Any())
                    {
                        var picturesRect = pictures.Aggregate(System.Drawing.RectangleF.Empty, (prev, p) => System.Drawing.RectangleF.Union(prev, GetPictureRectangleInch(p)));
                        var cell = ws.Cells[rowIndex, columnIndex];
                        var hasValue = cell.Value != null;
                        var isCentered = hasValue && cell.GetStyle().HorizontalAlignment == TextAlignmentType.Center;
                        var isLeft = hasValue && cell.GetStyle().HorizontalAlignment == TextAlignmentType.Left;
                        // Centred text reserves twice the pictures' width; empty cells and any
                        // alignment other than left or centre reserve it once; left-aligned text
                        // reserves nothing here because its indent already widened the column.
                        // Each column keeps the largest reservation over its rows.
                        if (isCentered)
                        {
                            picturesWidthInch = Math.Max(picturesWidthInch, picturesRect.Width * 2.0f);
                        }
                        else if (!isLeft)
                        {
                            picturesWidthInch = Math.Max(picturesWidthInch, picturesRect.Width);
                        }
                    }
                });

                // The sum is rounded up to a whole 1/72 inch before the padding is added. Example:
                // 1.30 plus 0.50 inch gives 129.6, rounded up to 130, so 130/72 ≈ 1.8056 inch,
                // plus the padding ≈ 1.8843 inch.
                var overflowingImagesWidthInch = Math.Ceiling((columnWidthInch + picturesWidthInch) * 72.0) / 72.0;
                var finalWidth = overflowingImagesWidthInch + c_columnPaddingWidthInch;
                ws.Cells.SetColumnWidthInch(columnIndex, finalWidth);
            });

            // Rows are fitted only after the final widths are set, since wrapped text heights
            // depend on column width.
            ws.AutoFitRows(opts);

            // Runs last because picture offsets are computed from the final row heights and column
            // widths.
            UpdateImagesAligment();
        }

        /// <summary>
        /// Moves each cell's pictures as one group to match the cell's alignment, adding the same
        /// offset to every picture so their layout relative to one another is kept.
        /// </summary>
        private void UpdateImagesAligment()
        {
            var ws = m_workbook.Worksheets[0];
            // Iterates over the row and column collection counts rather than the data extent used
            // in AutoFit.
            var rowsCount = ws.Cells.Rows.Count;
            var columnCount = ws.Cells.Columns.Count;

            Enumerable.Range(0, columnCount).ForEach(columnIndex =>
            {
                Enumerable.Range(0, rowsCount).ForEach(rowIndex =>
                {
                    var pictures = GetPictures(rowIndex, columnIndex).ToList();
                    if (pictures.Any())
                    {
                        var picturesRect = pictures.Aggregate(System.Drawing.RectangleF.Empty, (prev, p) => System.Drawing.RectangleF.Union(prev, GetPictureRectangleInch(p)));
                        var rowHeight = ws.Cells.GetRowHeightInch(rowIndex);
                        var columnWidth = ws.Cells.GetColumnWidthInch(columnIndex);
                        var offsetInch = new System.Drawing.PointF() { X = 0.0f, Y = 0.0f };
                        var cell = ws.Cells[rowIndex, columnIndex];

                        // When the cell holds a value, only vertical placement changes;
                        // horizontally the pictures keep the place the indent and column widening
                        // made room for.
                        if (cell.Value != null)
                        {
                            switch (cell.GetStyle().VerticalAlignment)
                            {
                                case TextAlignmentType.Bottom:
                                    // Aligns the group's bottom with the row's bottom: a 0.5 inch
                                    // row and a group bottom of 0.3 give an offset of 0.2.
                                    offsetInch.Y = (float)rowHeight - picturesRect.Bottom;
                                    break;
                                case TextAlignmentType.Center:
                                    // Centres the group's vertical middle on the row's middle.
                                    // Example: a 0.5 inch row, group top 0 and height 0.3 give
                                    // 0.25 minus 0.15, an offset of 0.1.
                                    offsetInch.Y = (float)(rowHeight / 2.0) - (picturesRect.Y + picturesRect.Height / 2.0f);
                                    break;
                                case TextAlignmentType.Top:
                                case TextAlignmentType.Justify:
                                    offsetInch.Y = -picturesRect.Top;
                                    break;
                                // General and other alignments leave the vertical position as it
                                // is.
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // An empty cell takes both its vertical and horizontal alignment from
                            // its style, so pictures alone can be placed anywhere in the cell.
                            switch (cell.GetStyle().VerticalAlignment)
                            {
                                case TextAlignmentType.Bottom:
                                    offsetInch.Y = (float)rowHeight - picturesRect.Bottom;
                                    break;
                                case TextAlignmentType.Center:
                                    offsetInch.Y = (float)(rowHeight / 2.0) - (picturesRect.Y + picturesRect.Height / 2.0f);
                                    break;
                                case TextAlignmentType.Top:
                                case TextAlignmentType.Justify:
                                    offsetInch.Y = -picturesRect.Top;
                                    break;
                            }
                            // Unhandled horizontal alignments, such as General, leave the
                            // horizontal offset at zero.
                            switch (cell.GetStyle().HorizontalAlignment)
                            {
                                case TextAlignmentType.Right:
                                    // Aligns the group's right edge with the column's: a 1.5 inch
                                    // column and a group right edge of 0.7 give an offset of 0.8.
                                    offsetInch.X = (float)columnWidth - picturesRect.Right;
                                    break;
                                case TextAlignmentType.Center:
                                    offsetInch.X = (float)(columnWidth / 2.0) - (picturesRect.X + picturesRect.Width / 2.0f);
                                    break;
                                case TextAlignmentType.Left:
                                case TextAlignmentType.Justify:
                                    offsetInch.X = -picturesRect.Left;
                                    break;
                            }
                        }

                        // Offsets are added to current positions, so each picture moves by the
                        // same amount from where it already sits.
                        pictures.ForEach(p =>
                        {
                            p.LeftInch += offsetInch.X;
                            p.TopInch += offsetInch.Y;
                        });
                    }
                });
            });
        }

        #endregion
    }
}
