/*
 * Fills one export column with whether each row's task is the successor or the predecessor in one
 * of its dependencies, and builds that column's title. The column's Id picks which dependency,
 * counted from zero. Render walks the column's rows in NodesByRows and looks only at the first
 * node in a row that has dependencies. Rows without that dependency stay blank, and writing stops
 * at the first cell the writer rejects.
 */
using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    internal class TaskDependencyDirectionColumnView : DataColumnView
    {
        internal TaskDependencyDirectionColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings)
        { }

        internal override string BuildTitle()
        {
            // A 1-based number is added to the title only when the parent holds two or more
            // direction columns. For example, Id "1" among three such columns gets the format
            // filled with 2, while a lone column gets the plain title.
            return m_column.Parent.Where(c => c.Type == ExportColumnType.TaskDependencyDirection).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_DependencyDirection_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_DependencyDirection;
        }
        
        internal override bool Render()
        {
            bool rendered = true;
            
            int exportColumnIndex = m_column.ColumnIndex;
            // Id is used as a zero-based position in each task's dependency list, so the column
            // with Id 2 shows every task's third dependency.
            int columnDependencyIndex = Convert.ToInt32(m_column.Id);
            
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.Dependencies?.Any() == true);
                // ElementAtOrDefault returns null when the task has fewer dependencies than this
                // index, which leaves the cell empty.
                TopicData.TaskInfo.Dependency dependency = node?.Data.Task.Dependencies.ElementAtOrDefault(columnDependencyIndex);
                
                if (dependency != null)
                {
                    // A node whose own Id equals the dependency's Object1Id is labelled successor;
                    // any other node is labelled predecessor.
                    string srcDependencyType = ((node.Data.Id == dependency.Object1Id) ? Resources.DependencyDirection_Successor : Resources.DependencyDirection_Predecessor);
                    rendered = m_writer.SetCellTextValue(rowIndex, exportColumnIndex, srcDependencyType);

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
