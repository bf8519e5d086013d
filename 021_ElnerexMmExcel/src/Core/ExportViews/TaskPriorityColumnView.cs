using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.TaskPriority"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class TaskPriorityColumnView : DataColumnView
    {
        internal TaskPriorityColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return Resources.ColumnTitle_Priority;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.Priority != null);
                if (node == null)
                    continue;
                Priority priority = node.Data.Task.Priority.Value;
                // Priority1 .. Priority9 name the levels by number (an aliased value may print as Stars_N); None has its own text.
                string text = priority == Priority.None ? Resources.PriorityNone : Resources.ResourceManager.GetString("Priority" + (int)priority, Resources.Culture);
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, text);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
