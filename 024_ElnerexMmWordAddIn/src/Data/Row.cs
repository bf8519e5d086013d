/*
 * Wraps an Aspose.Words table row and exposes its cells as add-in Cell wrappers that share this
 * row's DocumentBuilder and Logger. Cells builds a new list on every read without exception
 * handling, so any error while walking the row reaches the caller.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Aspose.Words.Tables;

#endregion

namespace Elnerex.MmWordAddIn.Data
{
    internal class Row : BaseDocumentNode
    {
        private readonly Aspose.Words.Tables.Row m_row;

        internal Row(Aspose.Words.Tables.Row row, Aspose.Words.DocumentBuilder builder) : base(row, builder)
        {
            m_row = row;
        }

        public override NodeType NodeType => NodeType.Row;

        public IEnumerable<Cell> Cells => GetCells();

        private List<Cell> GetCells()
        {
            var res = new List<Cell>();
            m_row.Cells.Cast<Aspose.Words.Tables.Cell>().ForEach(
                cell => { res.Add(new Cell(cell, m_documentBuilder) { Logger = Logger }); });

            return res;
        }
    }
}
