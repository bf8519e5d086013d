using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.TaskProgress"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class TaskProgressColumnView : DataColumnView
    {
        internal TaskProgressColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return Resources.ColumnTitle_Progress;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.Progress != null);
                if (node == null)
                    continue;
                rendered = m_writer.SetCellPercentageValue(rowIndex, columnIndex, node.Data.Task.Progress.Value, 0);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
