/*
 * Fills one export column with the type of one dependency per row, such as finish-to-start, and
 * builds that column's title. The column's Id picks which dependency, counted from zero. Render
 * walks the rows in NodesByRows, takes the first node in each row that has dependencies, and turns
 * the chosen dependency's type into text through GetTaskDependencyTypeTitle. Rows without that
 * dependency stay blank, and the first rejected write ends the loop and is returned as false.
 */
using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    internal class TaskDependencyTypeColumnView : DataColumnView
    {
        internal TaskDependencyTypeColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            // The 1-based number goes into the title only when more than one dependency-type
            // column exists in the parent. Id "0" with two such columns gives the format filled
            // with 1.
            return m_column.Parent.Where(c => c.Type == ExportColumnType.TaskDependencyType).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_DependencyType_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_DependencyType;
        }
        
        internal override bool Render()
        {
            bool rendered = true;
            
            int exportColumnIndex = m_column.ColumnIndex;
            // Id "2", for example, selects each task's third dependency.
            int columnDependencyIndex = Convert.ToInt32(m_column.Id);
            
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                
                // Only the first node in the row with a non-empty dependency list counts; other
                // nodes in the same row are ignored.
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.Dependencies?.Any() == true);
                // ElementAtOrDefault gives null past the end of the list, so tasks with too few
                // dependencies produce no cell.
                TopicData.TaskInfo.Dependency dependency = node?.Data.Task.Dependencies.ElementAtOrDefault(columnDependencyIndex);
                
                if (dependency != null)
                {
                    string srcDependencyType = GetTaskDependencyTypeTitle(dependency.Type);
                    rendered = m_writer.SetCellTextValue(rowIndex, exportColumnIndex, srcDependencyType);

                    if (rendered == false)
                    {
                        break;
                    }
                }
            }
            
            return rendered;
        }

        /// <summary>
        /// Maps each of the five handled TaskDependency values to its resource text; any other
        /// value falls through the switch and returns an empty string.
        /// </summary>
        internal static string GetTaskDependencyTypeTitle(TaskDependency dependency)
        {
            string srcTitle = String.Empty;

            switch (dependency)
            {
                case TaskDependency.None:
                    srcTitle = Resources.TaskDependency_None;
                    break;
                case TaskDependency.FinishToStart:
                    srcTitle = Resources.TaskDependency_FinishToStart;
                    break;
                case TaskDependency.StartToFinish:
                    srcTitle = Resources.TaskDependency_StartToFinish;
                    break;
                case TaskDependency.StartToStart:
                    srcTitle = Resources.TaskDependency_StartToStart;
                    break;
                case TaskDependency.FinishToFinish:
                    srcTitle = Resources.TaskDependency_FinishToFinish;
                    break;
            }

            return srcTitle;
        }
    }
}
