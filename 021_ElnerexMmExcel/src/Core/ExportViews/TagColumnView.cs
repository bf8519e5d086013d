using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.Tag"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class TagColumnView : DataColumnView
    {
        internal TagColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            // The column Id is the marker group id; the title names the group.
            string groupName = m_settings.TagsGroups?.Selected?.FirstOrDefault(g => g.Id == m_column.Id)?.Name;
            if (string.IsNullOrEmpty(groupName))
            {
                using (IGroupReader group = m_reader.GetTagsGroup(m_column.Id))
                {
                    groupName = group?.Name ?? m_column.Id;
                }
            }
            return string.Format(Resources.ColumnTitle_Tags_Format, groupName);
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                var names = nodeGroup.Value.SelectMany(n => n.Data.Tags).Where(m => m.GroupId == m_column.Id).Select(m => m.Name).ToList();
                if (!names.Any())
                    continue;
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, string.Join(", ", names));
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
