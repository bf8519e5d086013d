using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.TaskResourceLoad"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class TaskResourceLoadColumnView : DataColumnView
    {
        internal TaskResourceLoadColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return m_column.Parent.Where(c => c.Type == ExportColumnType.TaskResourceLoad).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_ResourceLoad_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_ResourceLoad;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Task?.Resources?.Any() == true);
                TopicData.Resource resource = node?.Data.Task.Resources.ElementAtOrDefault(index);
                if (resource == null)
                    continue;
                // The load is a share of the resource's time: 1 is 100 %, the fraction the double overload takes.
                rendered = m_writer.SetCellPercentageValue(rowIndex, columnIndex, resource.Load, 0);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
