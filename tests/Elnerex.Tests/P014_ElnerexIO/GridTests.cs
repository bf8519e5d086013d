using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Elnerex.Data;
using Elnerex.IO.Grid;
using Elnerex.IO.Grid.Excel;
using Xunit;

namespace Elnerex.Tests.P014
{
    public class GridTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "p014-" + Guid.NewGuid().ToString("N"));

        public GridTests() { Directory.CreateDirectory(m_dir); }

        public void Dispose() { Directory.Delete(m_dir, true); }

        private string WriteGrid(WriteFormat format, string name)
        {
            var path = Path.Combine(m_dir, name);
            using (var writer = WriterFactory.BuildWriter(format, path, null))
            {
                writer.Initialize("Plan", true);
                writer.SetHeaderTitle(0, "Task");
                writer.SetHeaderTitle(1, "Hours");
                writer.SetHeaderBackgroundColor(0, Color.Navy);
                writer.SetCellTextValue(0, 0, "Design");
                writer.SetCellBackgroundColor(0, 0, Color.Yellow);
                writer.SetCellIntegerValue(0, 1, 12);
                writer.SetCellRealValue(0, 2, 37.25, 2);
                writer.SetCellDateValue(0, 3, new DateTime(2024, 3, 15), GridDateTimeFormat.Date);
                writer.SetCellCurrencyValue(0, 4, 447.5, new CurrencyFormat { Symbol = "€", DecimalPaces = 2, PositiveRepresentation = PositiveCurrencyRepresentation.NumberSpaceSymbol });
                writer.SetCellTextValue(0, 5, "site");
                writer.SetCellHyperlinkValue(0, 5, "https://example.com/plan");
                writer.SetCellPercentageValue(1, 1, 25, 0);
                Assert.True(writer.FinalizeAsync(CancellationToken.None).Result);
            }
            return path;
        }

        private static IGridReader Open(string path, out IWorkbookReader workbook)
        {
            workbook = ReadFactory.BuildReader(ReadFactory.GetFormat(path).Value, path, null);
            Assert.True(workbook.InitializeAsync().Result);
            return workbook.Sheets.First();
        }

        [Fact]
        public void WritesXlsxAndReadsItBackCellByCell()
        {
            var path = WriteGrid(WriteFormat.Excel, "plan.xlsx");
            IWorkbookReader workbook;
            var sheet = Open(path, out workbook);
            using (workbook)
            {
                Assert.Equal("Plan", sheet.Name);
                Assert.Equal("Task", sheet.GetCellTextValue(0, 0));
                Assert.Equal(Color.Navy.ToArgb(), sheet.GetCellBackgroundColor(0, 0).ToArgb());
                Assert.Equal(Color.Yellow.ToArgb(), sheet.GetCellBackgroundColor(1, 0).ToArgb());
                Assert.Equal(GridValueType.Integer, sheet.GetCellValueType(1, 1));
                Assert.Equal(12, sheet.GetCellIntegerValue(1, 1));
                Assert.Equal(GridValueType.Double, sheet.GetCellValueType(1, 2));
                Assert.Equal(GridValueType.Date, sheet.GetCellValueType(1, 3));
                Assert.Equal(new DateTime(2024, 3, 15), sheet.GetCellDateTimeValue(1, 3));
                Assert.Equal(GridValueType.Currency, sheet.GetCellValueType(1, 4));
                CurrencyFormat format;
                Assert.Equal(447.5, sheet.GetCellCurrencyValue(1, 4, out format));
                Assert.Equal("€", format.Symbol);
                Assert.Equal(PositiveCurrencyRepresentation.NumberSpaceSymbol, format.PositiveRepresentation);
                Assert.Equal("https://example.com/plan", sheet.GetCellHyperlinkValue(1, 5));
                Assert.Equal(GridValueType.Percentage, sheet.GetCellValueType(2, 1));
                int? decimals;
                Assert.Equal(0.25, sheet.GetCellPercentageValue(2, 1, out decimals));
                Assert.Equal(0, decimals);
                Assert.Equal(GridValueType.Null, sheet.GetCellValueType(2, 5));
            }
        }

        [Fact]
        public void AWholeNumberReadsAsAnIntegerAndACurrencyWithoutDecimalsShowsNoPoint()
        {
            var path = Path.Combine(m_dir, "whole.xlsx");
            using (var writer = WriterFactory.BuildWriter(WriteFormat.Excel, path, null))
            {
                writer.Initialize("Plan", true);
                writer.SetHeaderTitle(0, "Hours");
                writer.SetHeaderTitle(1, "Cost");
                writer.SetCellIntegerValue(0, 0, 12);
                writer.SetCellCurrencyValue(0, 1, 448, new CurrencyFormat { Symbol = "€", DecimalPaces = 0, PositiveRepresentation = PositiveCurrencyRepresentation.NumberSpaceSymbol });
                Assert.True(writer.FinalizeAsync(CancellationToken.None).Result);
            }
            IWorkbookReader workbook;
            var sheet = Open(path, out workbook);
            using (workbook)
            {
                Assert.Equal((object)12, sheet.GetCellValue(1, 0));
                Assert.Contains(">448 €<", System.Net.WebUtility.HtmlDecode(sheet.GetCellValueAsHTML(1, 1, false)));
            }
        }

        [Fact]
        public void WritesCsvAndReadsItBackCellByCell()
        {
            var path = WriteGrid(WriteFormat.Csv, "plan.csv");
            var lines = File.ReadAllLines(path);
            Assert.StartsWith("\"Task\",\"Hours\"", lines[0].TrimStart('\uFEFF'));
            IWorkbookReader workbook;
            var sheet = Open(path, out workbook);
            using (workbook)
            {
                Assert.Equal(3, sheet.RowsCount);
                Assert.Equal("Design", sheet.GetCellTextValue(1, 0));
                Assert.Equal(GridValueType.Integer, sheet.GetCellValueType(1, 1));
                Assert.Equal(37.25, sheet.GetCellRealValue(1, 2));
                Assert.Equal(GridValueType.Date, sheet.GetCellValueType(1, 3));
                Assert.Equal(new DateTime(2024, 3, 15), sheet.GetCellDateTimeValue(1, 3));
                Assert.Equal("site", sheet.GetCellTextValue(1, 5));
                Assert.False(sheet.HasCellHyperlinkValue(1, 5));
                Assert.Equal(GridValueType.Percentage, sheet.GetCellValueType(2, 1));
            }
        }

        [Fact]
        public void SniffsTheFormatOfAFile()
        {
            Assert.Equal(ReadFormat.Excel, ReadFactory.GetFormat(WriteGrid(WriteFormat.Excel, "a.xlsx")));
            Assert.Equal(ReadFormat.Csv, ReadFactory.GetFormat(WriteGrid(WriteFormat.Csv, "a.txt")));
            var picture = Path.Combine(m_dir, "picture.png");
            File.WriteAllBytes(picture, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13 });
            Assert.Null(ReadFactory.GetFormat(picture));
            Assert.Null(ReadFactory.GetFormat(Path.Combine(m_dir, "missing.xlsx")));
            using (var reader = ReadFactory.BuildReader(ReadFormat.Excel, picture, null))
                Assert.False(reader.InitializeAsync().GetAwaiter().GetResult());
        }

        [Fact]
        public void RangeNamesAndLinkKinds()
        {
            int left, top, right, bottom;
            Assert.True(ExcelUtils.RangeIndices("B2:AA10", out left, out top, out right, out bottom));
            Assert.Equal(new[] { 1, 1, 26, 9 }, new[] { left, top, right, bottom });
            Assert.Equal("AA10", ExcelUtils.CellName(9, 26));
            Assert.Equal(RangeNameValidation.Valid, ExcelUtils.IsRangeNameValid("A1:C3", false, 255, 65535));
            Assert.Equal(RangeNameValidation.UnnormalizedRange, ExcelUtils.IsRangeNameValid("C3:A1", false, 255, 65535));
            Assert.Equal(RangeNameValidation.InvalidLastRow, ExcelUtils.IsRangeNameValid("A1:A9", false, 255, 5));
            Assert.Equal(RangeNameValidation.InvalidSymbols, ExcelUtils.IsRangeNameValid("A1-B2", false, 255, 5));
            Assert.Equal(HyperLinkType.Uri, ExcelUtils.GetHyperLinkType("https://example.com"));
            Assert.Equal(HyperLinkType._Email, ExcelUtils.GetHyperLinkType("mailto:a@b.org"));
            Assert.Equal(HyperLinkType.Email, ExcelUtils.GetHyperLinkType("a@b.org"));
            Assert.Equal(HyperLinkType._File, ExcelUtils.GetHyperLinkType(@"docs\plan.xlsx"));
            Assert.Equal(HyperLinkType.Network, ExcelUtils.GetHyperLinkType(@"\\server\share\plan.xlsx"));
        }
    }
}
