using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.Topic"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class TopicColumnView : DataColumnView
    {
        internal TopicColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            // The column Id is the topic level in the grid (0 for the first column).
            return string.Format(Resources.ColumnTitle_Level_Format, (Convert.ToInt32(m_column.Id) + 1));
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                // In pivot layout a row holds the topic of each level; this column writes its own one.
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault();
                if (node == null)
                    continue;
                string text = string.IsNullOrEmpty(node.Data.NumberingPrefix) ? node.Data.Text : (node.Data.NumberingPrefix + " " + node.Data.Text);
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, text ?? string.Empty, true);
                var format = node.Data.Format;
                if (rendered && format != null && m_writer.SupportsColors)
                {
                    if (rendered && format.FillColor.HasValue)
                        rendered = m_writer.SetCellBackgroundColor(rowIndex, columnIndex, format.FillColor.Value);
                    if (rendered && format.TextColor.HasValue)
                        rendered = m_writer.SetCellTextColor(rowIndex, columnIndex, format.TextColor.Value);
                    if (rendered && format.LineColor.HasValue && !format.NoBorderShape)
                        rendered = m_writer.SetCellBorderColor(rowIndex, columnIndex, format.LineColor.Value);
                }
                if (rendered && format?.Font != null && m_writer.SupportsFonts)
                {
                    var font = format.Font;
                    if (font.Name != null || font.Size.HasValue || font.Bold.HasValue || font.Italic.HasValue || font.Strikethrough.HasValue || font.Underline.HasValue)
                        rendered = m_writer.SetCellFontStyle(rowIndex, columnIndex, font.Name, font.Size, font.Bold, font.Italic, font.Strikethrough, font.Underline);
                }
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
