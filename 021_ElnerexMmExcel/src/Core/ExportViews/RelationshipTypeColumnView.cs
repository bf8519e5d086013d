using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.RelationshipType"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class RelationshipTypeColumnView : DataColumnView
    {
        internal RelationshipTypeColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            return m_column.Parent.Where(c => c.Type == ExportColumnType.RelationshipType).Skip(1).Any() ?
                string.Format(Resources.ColumnTitle_RelationshipType_Format, (Convert.ToInt32(m_column.Id) + 1)) :
                Resources.ColumnTitle_RelationshipType;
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
                bool isObject1 = node.Data.Id == relationship.Object1Id;
                string text;
                if (DataUtils.IsBidirectionalRelationship(relationship.Connection1Type, relationship.Connection2Type))
                    text = Resources.RelationshipType_Bidirectional;
                else if (DataUtils.IsOutputRelationship(isObject1 ? relationship.Connection2Type : relationship.Connection1Type))
                    text = Resources.RelationshipType_Output;
                else
                    text = Resources.RelationshipType_Input;
                rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, text);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }
    }
}
