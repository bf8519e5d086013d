using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Elnerex.Data;
using Elnerex.MindManager.Data;

namespace Elnerex.IO.Grid
{
    /// <summary>
    /// Writes one grid (with an optional header row) to a file. Rows and columns are zero-based and
    /// do not count the header row.
    /// </summary>
    public interface IGridWriter : IDisposable
    {
        bool SupportsImages { get; }
        bool SupportsColors { get; }
        bool SupportsFonts { get; }
        bool SupportsLinks { get; }
        bool SupportsSheets { get; }
        bool SupportsCellComment { get; }

        void Initialize(string name, bool columnsHeader);
        void SetDefaultTextStyle(HorizontalTextAlignment? horizontalAlignment, VerticalTextAlignment? verticalAlignment, bool? wrapped);

        bool SetHeaderTitle(int column, string title);
        bool SetHeaderBackgroundColor(int column, Color color);
        bool SetHeaderTextColor(int column, Color color);
        bool SetHeaderBorderColor(int column, Color color);
        bool SetHeaderFont(int column, string fontFamilyName = null, float? fontSize = null);
        bool SetHeaderFontStyle(int column, bool? isBold = null, bool? isItalic = null, bool? isStrikeout = null, bool? isUnderline = null);

        bool SetCellTextValue(int row, int column, string value, bool autoTrim = false);
        bool SetCellIntegerValue(int row, int column, int value);
        bool SetCellRealValue(int row, int column, double value, int? formatDecimalPaces);
        bool SetCellPercentageValue(int row, int column, int value, int? formatDecimalPaces);
        bool SetCellPercentageValue(int row, int column, double value, int? formatDecimalPaces);
        bool SetCellCurrencyValue(int row, int column, double value, CurrencyFormat format = null);
        bool SetCellDateValue(int row, int column, DateTime value, GridDateTimeFormat format);
        bool SetCellBooleanValue(int row, int column, bool value);
        bool SetCellImageValue(int row, int column, Stream value, SizeF? size_mm, PointF? offset_mm);
        bool SetCellHyperlinkValue(int row, int column, string url);
        bool SetCellHyperlinkToCellValue(int row, int column, int targetRow, int targetColumn, string targetSheet = null);
        bool SetCellComments(int row, int column, string htmlCommentsNote);
        bool SetCellNoteFileSheet(string notePath, ref string sheetName, NoteContentFormat format);
        bool SetCellNoteSheet(string noteContent, ref string sheetName, NoteContentFormat format);
        bool SetCellBackgroundColor(int row, int column, Color color);
        bool SetCellTextColor(int row, int column, Color color);
        bool SetCellBorderColor(int row, int column, Color color);
        bool SetCellTextAlignment(int row, int column, HorizontalTextAlignment? horizontalAlignment, VerticalTextAlignment? verticalAlignment);
        bool SetCellTextIndent(int row, int column, int indent);
        bool SetCellTextWrapped(int row, int column, bool wrapped);
        bool SetCellFontStyle(int row, int column, string fontFamilyName, float? size = null, bool? isBold = null, bool? isItalic = null, bool? isStrikeout = null, bool? isUnderline = null);
        bool SetCellRangeFontStyle(int row, int column, int fromPos, int toPos, string fontFamilyName, float? size = null, bool? isBold = null, bool? isItalic = null, bool? isStrikeout = null, bool? isUnderline = null, Color? textColor = null);

        /// <summary>
        /// Lays the grid out and saves the file.
        /// </summary>
        Task<bool> FinalizeAsync(CancellationToken cancellationToken);
    }
}
