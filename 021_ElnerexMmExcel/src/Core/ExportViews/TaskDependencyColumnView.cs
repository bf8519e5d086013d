using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.TaskDependency"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class TaskDependencyColumnView : DataColumnView
    {
        internal TaskDependencyColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return m_column.Parent.Where(c => c.Type == ExportColumnType.TaskDependency).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_Dependency_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_Dependency;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.Dependencies?.Any() == true);
                TopicData.TaskInfo.Dependency dependency = node?.Data.Task.Dependencies.ElementAtOrDefault(index);
                if (dependency == null)
                    continue;
                // The other end of the dependency is named: Object2 when the topic is Object1.
                string text = (node.Data.Id == dependency.Object1Id) ? dependency.Object2Text : dependency.Object1Text;
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, text ?? string.Empty);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
