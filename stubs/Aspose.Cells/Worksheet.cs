// Stands in for Aspose.Cells (paid key, not used): a sheet, over a ClosedXML worksheet.
using System;
using System.Linq;
using ClosedXML.Excel;
using Aspose.Cells.Drawing;

namespace Aspose.Cells
{
    public class Worksheet
    {
        internal Worksheet(IXLWorksheet xl)
        {
            Xl = xl;
            Cells = new Cells(this);
            Pictures = new PictureCollection(this);
            Hyperlinks = new HyperlinkCollection(this);
            Comments = new CommentCollection(this);
        }

        internal IXLWorksheet Xl { get; }

        public string Name
        {
            get { return Xl.Name; }
            set { Xl.Name = value; }
        }

        public Cells Cells { get; }
        public PictureCollection Pictures { get; }
        public HyperlinkCollection Hyperlinks { get; }
        public CommentCollection Comments { get; }

        /// <summary>
        /// Keeps the first rows and columns in view.
        /// </summary>
        public void FreezePanes(int row, int column, int freezedRows, int freezedColumns)
        {
            Xl.SheetView.Freeze(freezedRows, freezedColumns);
        }

        /// <summary>
        /// Copies the cells (values and formats), column widths and links of another sheet into this one.
        /// </summary>
        public void Copy(Worksheet source)
        {
            foreach (var cell in source.Xl.CellsUsed(XLCellsUsedOptions.All))
            {
                var target = Xl.Cell(cell.Address.RowNumber, cell.Address.ColumnNumber);
                target.Value = cell.Value;
                target.Style = cell.Style;
            }
            foreach (var column in source.Xl.ColumnsUsed(XLCellsUsedOptions.All))
            {
                Xl.Column(column.ColumnNumber()).Width = column.Width;
            }
            foreach (var link in source.Hyperlinks.ToList())
            {
                Hyperlinks.Add(link.Area.StartRow, link.Area.StartColumn, 1, 1, link.Address);
            }
        }

        public void AutoFitColumns(AutoFitterOptions options)
        {
            Xl.ColumnsUsed(XLCellsUsedOptions.Contents).AdjustToContents();
        }

        public void AutoFitRows(AutoFitterOptions options)
        {
            Xl.RowsUsed(XLCellsUsedOptions.Contents).AdjustToContents();
        }

        /// <summary>
        /// Hands the pictures, where the caller has moved and sized them, to the ClosedXML sheet.
        /// </summary>
        internal void PlacePictures()
        {
            foreach (var picture in Pictures)
                picture.Place();
        }
    }
}
