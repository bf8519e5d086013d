using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.RelationshipLabel"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class RelationshipLabelColumnView : DataColumnView
    {
        internal RelationshipLabelColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return m_column.Parent.Where(c => c.Type == ExportColumnType.RelationshipLabel).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_RelationshipLabel_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_RelationshipLabel;
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            int index = string.IsNullOrEmpty(m_column.Id) ? 0 : Convert.ToInt32(m_column.Id);
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                ExportTopicsTree.Node node = nodeGroup.Value.FirstOrDefault(n => n.Data?.Relationships?.Any() == true);
                RelationshipInfo relationship = node?.Data.Relationships.ElementAtOrDefault(index);
                if (string.IsNullOrEmpty(relationship?.Name))
                    continue;
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, relationship.Name, true);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
