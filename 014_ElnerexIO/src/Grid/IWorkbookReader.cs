using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

using Elnerex.Data;

namespace Elnerex.IO.Grid
{
    /// <summary>
    /// Reads a workbook: its sheets, loaded by <see cref="InitializeAsync" />.
    /// </summary>
    public interface IWorkbookReader : IDisposable
    {
        string Path { get; }
        int MaxColumnIndex { get; }
        int MaxRowIndex { get; }
        IEnumerable<IGridReader> Sheets { get; }
        Task<bool> InitializeAsync();
    }

    /// <summary>
    /// Reads the cells of one sheet; rows and columns are zero-based.
    /// </summary>
    public interface IGridReader
    {
        string Name { get; }
        int ColumnsCount { get; }
        int RowsCount { get; }

        GridValueType GetCellValueType(int row, int column);
        object GetCellValue(int row, int column);
        string GetCellValueAsString(int row, int column);
        string GetCellValueAsHTML(int row, int column, bool withHyperlinks);
        bool HasCellHyperlinkValue(int row, int column);
        string GetCellHyperlinkValue(int row, int column);
        string GetCellTextValue(int row, int column);
        int GetCellIntegerValue(int row, int column);
        double GetCellRealValue(int row, int column);
        bool GetCellBooleanValue(int row, int column);
        DateTime GetCellDateTimeValue(int row, int column);
        double GetCellPercentageValue(int row, int column, out int? formatDecimalPaces);
        double GetCellCurrencyValue(int row, int column, out CurrencyFormat format);
        bool HasCellBackgroundColor(int row, int column);
        Color GetCellBackgroundColor(int row, int column);
    }
}
