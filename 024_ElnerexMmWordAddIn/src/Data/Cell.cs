/*
 * Wraps one Aspose.Words table cell so callers reach its formatting through the add-in's
 * CellFormat type. Each read of CellFormat builds a fresh wrapper around the live Aspose format
 * and passes on this node's Logger. If that fails, the error is logged and null is returned.
 */
#region

using System;
using Aspose.Words.Tables;

#endregion

namespace Elnerex.MmWordAddIn.Data
{
    internal class Cell : BaseDocumentNode
    {
        private readonly Aspose.Words.Tables.Cell m_cell;

        internal Cell(Aspose.Words.Tables.Cell cell, Aspose.Words.DocumentBuilder documentBuilder) : base(
            cell, documentBuilder)
        {
            m_cell = cell;
        }

        public override NodeType NodeType => NodeType.Cell;

        public CellFormat CellFormat => GetCellFormat();

        private CellFormat GetCellFormat()
        {
            CellFormat cellFormat = null;
            try
            {
                cellFormat = new CellFormat(m_cell.CellFormat) { Logger = Logger };
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }

            return cellFormat;
        }
    }
}
