using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.Notes"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class NotesColumnView : DataColumnView
    {
        internal NotesColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return Resources.ColumnTitle_Notes;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Notes?.Any(note => !string.IsNullOrEmpty(note?.PlainText)) == true);
                if (node == null)
                    continue;
                string text = string.Join(Environment.NewLine, node.Data.Notes.Where(note => !string.IsNullOrEmpty(note?.PlainText)).Select(note => note.PlainText));
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, text, true);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
