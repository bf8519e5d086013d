using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.Hyperlink"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class HyperlinkColumnView : DataColumnView
    {
        internal HyperlinkColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return m_column.Parent.Where(c => c.Type == ExportColumnType.Hyperlink).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_Hyperlink_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_Hyperlink;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Hyperlinks?.Any() == true);
                TopicData.Hyperlink hyperlink = node?.Data.Hyperlinks.ElementAtOrDefault(index);
                if (hyperlink == null || string.IsNullOrEmpty(hyperlink.Url))
                    continue;
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, string.IsNullOrEmpty(hyperlink.Name) ? hyperlink.Url : hyperlink.Name, true);
                if (rendered && m_writer.SupportsLinks)
                    rendered = m_writer.SetCellHyperlinkValue(rowIndex, columnIndex, hyperlink.Url);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
