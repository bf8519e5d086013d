using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.Comments"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class CommentsColumnView : DataColumnView
    {
        internal CommentsColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return Resources.ColumnTitle_Comments;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Comments?.Any() == true);
                if (node == null)
                    continue;
                // All comments of the topic go into the cell comment, one paragraph each.
                string html = string.Join("", node.Data.Comments.Select(c => "<p><b>" + System.Net.WebUtility.HtmlEncode(c.Author ?? string.Empty) + "</b> " +
                    (c.Date.HasValue ? c.Date.Value.ToString("g") : string.Empty) + "<br/>" + System.Net.WebUtility.HtmlEncode(c.Text ?? string.Empty) + "</p>"));
                rendered = m_writer.SetCellComments(rowIndex, columnIndex, html);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }

        internal static bool IsColumnVisible(ExportSettings settings, bool supportsCellComment)
        {
            // The compact style puts all comments into the topic's cell comment, where the writer has them.
            return supportsCellComment && settings.Comments?.Style == CommentsStyle.Compact;
        }
    }
}
