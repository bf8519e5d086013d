/*
 * Writes each row's task general cost as a currency cell, using that task's own cost format, under
 * a fixed column title. For each row in NodesByRows, only the first node whose task has a
 * GeneralCost is used. Rows without one are left blank, and the loop stops at the first write the
 * writer rejects.
 */
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    internal class TaskGeneralCostColumnView : DataColumnView
    {
        internal TaskGeneralCostColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return Resources.ColumnTitle_GeneralCost;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int headerColumnIndex = m_column.ColumnIndex;
            
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;

                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.GeneralCost != null);
                
                if (node != null)
                {
                    // Reading Value is safe here because the node was picked only when GeneralCost
                    // is not null.
                    double cost = node.Data.Task.GeneralCost.Value;
                    Elnerex.Data.CurrencyFormat costFormat = node.Data.Task.CostFormat;
                    
                    // The cost format comes from the same task, so each row can be written in a
                    // different currency.
                    rendered = m_writer.SetCellCurrencyValue(rowIndex, headerColumnIndex, cost, costFormat);

                    if (rendered == false)
                    {
                        break;
                    }
                }
            }
            
            return rendered;
        }
    }
}
