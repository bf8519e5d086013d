using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.Relationship"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class RelationshipColumnView : DataColumnView
    {
        internal RelationshipColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return m_column.Parent.Where(c => c.Type == ExportColumnType.Relationship).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_Relationship_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_Relationship;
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
                if (relationship == null)
                    continue;
                // The other end of the relationship is named.
                string otherId = (node.Data.Id == relationship.Object1Id) ? relationship.Object2Id : relationship.Object1Id;
                var other = m_reader.FindMapObject(otherId) as ITopicReader;
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, other?.Text ?? string.Empty, true);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
