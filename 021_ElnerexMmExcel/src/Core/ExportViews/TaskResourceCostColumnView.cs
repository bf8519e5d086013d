using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.TaskResourceCost"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class TaskResourceCostColumnView : DataColumnView
    {
        internal TaskResourceCostColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return m_column.Parent.Where(c => c.Type == ExportColumnType.TaskResourceCost).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_ResourceCost_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_ResourceCost;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.Resources?.ElementAtOrDefault(index)?.Cost > 0);
                TopicData.Resource resource = node?.Data.Task.Resources.ElementAtOrDefault(index);
                if (resource == null)
                    continue;
                rendered = m_writer.SetCellCurrencyValue(rowIndex, columnIndex, resource.Cost, node.Data.Task.CostFormat);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
