/*
 * Fills one export column with the name of one assigned resource per row, and builds that column's
 * title. The column's Id picks which resource, counted from zero. Render walks the rows in
 * NodesByRows, takes the first node in a row whose task has resources, and writes that resource's
 * name. Rows where the task has too few resources stay blank, and the first rejected write stops
 * the loop and is returned.
 */
using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    internal class TaskResourceColumnView : DataColumnView
    {
        internal TaskResourceColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            // The title is numbered from 1 only when the parent holds more than one resource
            // column. For example, Id "0" becomes resource column 1.
            return m_column.Parent.Where(c => c.Type == ExportColumnType.TaskResource).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_Resource_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_Resource;
        }
        
        internal override bool Render()
        {
            bool rendered = true;
            
            int exportColumnIndex = m_column.ColumnIndex;
            int columnResourceIndex = Convert.ToInt32(m_column.Id);

            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.Resources?.Any() == true);
                // ElementAtOrDefault returns null when the task has fewer resources than the
                // index. With two resources and Id "2", this row is skipped.
                TopicData.Resource resource = node?.Data.Task.Resources.ElementAtOrDefault(columnResourceIndex);
                
                if (resource != null)
                {
                    string srcResourceName = resource.Name;
                    rendered = m_writer.SetCellTextValue(rowIndex, exportColumnIndex, srcResourceName);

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
