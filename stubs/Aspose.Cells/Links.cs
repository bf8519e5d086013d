// Stands in for Aspose.Cells (paid key, not used): hyperlinks and comments, kept on the ClosedXML cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Hyperlink
    {
        internal Hyperlink(CellArea area, string address)
        {
            Area = area;
            Address = address;
        }

        public CellArea Area { get; }

        /// <summary>
        /// The link target: a URL or file path, or "'Sheet'!A1" for a place in the workbook.
        /// </summary>
        public string Address { get; }
    }

    public class HyperlinkCollection : IEnumerable<Hyperlink>
    {
        private static readonly Regex s_internalAddress = new Regex(@"^('[^']+'|[^'!]+)![A-Za-z]+[0-9]+$");
        private readonly Worksheet m_sheet;

        internal HyperlinkCollection(Worksheet sheet) { m_sheet = sheet; }

        /// <summary>
        /// Links the block of cells to the address; returns the link's index.
        /// </summary>
        public int Add(int firstRow, int firstColumn, int totalRows, int totalColumns, string address)
        {
            XLHyperlink link;
            Uri uri;
            if (s_internalAddress.IsMatch(address))
                link = new XLHyperlink(address);
            else if (Uri.TryCreate(address, UriKind.Absolute, out uri))
                link = new XLHyperlink(uri);
            else
                link = new XLHyperlink(new Uri(address, UriKind.Relative));
            for (int r = 0; r < totalRows; r++)
                for (int c = 0; c < totalColumns; c++)
                    m_sheet.Xl.Cell(firstRow + r + 1, firstColumn + c + 1).SetHyperlink(link);
            return this.Count() - 1;
        }

        public IEnumerator<Hyperlink> GetEnumerator()
        {
            foreach (var link in m_sheet.Xl.Hyperlinks.ToList())
            {
                var address = link.Cell.Address;
                var area = new CellArea { StartRow = address.RowNumber - 1, StartColumn = address.ColumnNumber - 1, EndRow = address.RowNumber - 1, EndColumn = address.ColumnNumber - 1 };
                var target = link.IsExternal ? link.ExternalAddress.OriginalString : link.InternalAddress;
                yield return new Hyperlink(area, target);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Comment
    {
        private readonly IXLCell m_cell;
        private string m_htmlNote;

        internal Comment(IXLCell cell) { m_cell = cell; }

        /// <summary>
        /// The comment as HTML; the cell's comment holds its text.
        /// </summary>
        public string HtmlNote
        {
            get { return m_htmlNote; }
            set
            {
                m_htmlNote = value;
                var comment = m_cell.HasComment ? m_cell.GetComment() : m_cell.CreateComment();
                comment.ClearText();
                comment.AddText(TextSheets.HtmlToText(value));
            }
        }

        public bool AutoSize { get; set; }
    }

    public class CommentCollection
    {
        private readonly Worksheet m_sheet;
        private readonly List<Comment> m_comments = new List<Comment>();

        internal CommentCollection(Worksheet sheet) { m_sheet = sheet; }

        public int Add(int row, int column)
        {
            var cell = m_sheet.Xl.Cell(row + 1, column + 1);
            if (!cell.HasComment)
                cell.CreateComment();
            m_comments.Add(new Comment(cell));
            return m_comments.Count - 1;
        }

        public Comment this[int index] => m_comments[index];
    }
}
