using System;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.AddInLibrary.Data;
using Elnerex.IO.Grid;
using Elnerex.MmExcel.Properties;

namespace Elnerex.MmExcel.Core.ExportViews
{
    /// <summary>
    /// View of a <see cref="ExportColumnType.Property"/> column (written from DataColumnViewFactory and the other views).
    /// </summary>
    internal class PropertyColumnView : DataColumnView
    {
        internal PropertyColumnView(ExportDataColumn column, IMapReader reader, IGridWriter writer, ExportSettings settings) : base(column, reader, writer, settings) { }

        internal override string BuildTitle()
        {
            // The column Id is the property's group id (name and format, DataUtils.GetPropertyGroupId).
            var property = m_column.NodesByRows.SelectMany(r => r.Value).SelectMany(n => n.Data.Properties).FirstOrDefault(p => DataUtils.GetPropertyGroupId(p) == m_column.Id);
            return property == null ? Resources.ColumnTitle_Property : string.Format(Resources.ColumnTitle_Property_Format, property.Name, GetPropertyFormatTitle(property.Format));
        }

        internal override bool Render()
        {
            bool rendered = true;
            int columnIndex = m_column.ColumnIndex;
            foreach (var nodeGroup in m_column.NodesByRows)
            {
                int rowIndex = nodeGroup.Key;
                TopicData.Property property = nodeGroup.Value.SelectMany(n => n.Data.Properties).FirstOrDefault(p => DataUtils.GetPropertyGroupId(p) == m_column.Id);
                if (property?.Value == null)
                    continue;
                object value = property.Value;
                if (value is DateTime)
                    rendered = m_writer.SetCellDateValue(rowIndex, columnIndex, (DateTime)value, GridDateTimeFormat.ShortDateTime24);
                else if (value is bool)
                    rendered = m_writer.SetCellBooleanValue(rowIndex, columnIndex, (bool)value);
                else if (value is int)
                    rendered = m_writer.SetCellIntegerValue(rowIndex, columnIndex, (int)value);
                else if (value is double && property.Format == PropertyFormat.Currency)
                    rendered = m_writer.SetCellCurrencyValue(rowIndex, columnIndex, (double)value, null);
                else if (value is double && property.Format == PropertyFormat.Percentage)
                    rendered = m_writer.SetCellPercentageValue(rowIndex, columnIndex, (double)value, null);
                else if (value is double)
                    rendered = m_writer.SetCellRealValue(rowIndex, columnIndex, (double)value, null);
                else
                    rendered = m_writer.SetCellTextValue(rowIndex, columnIndex, Convert.ToString(value), true);
                if (rendered == false)
                {
                    break;
                }
            }
            return rendered;
        }

        /// <summary>The format's name as the column titles and the properties page show it (looked up under each of the
        /// format's names, as an aliased value may print as any of them, e.g. PLAIN_TEXT for Text).</summary>
        internal static string GetPropertyFormatTitle(PropertyFormat format)
        {
            return Enum.GetNames(typeof(PropertyFormat)).Where(n => (PropertyFormat)Enum.Parse(typeof(PropertyFormat), n) == format)
                .Select(n => Resources.ResourceManager.GetString("PropertyFormat_" + n, Resources.Culture)).FirstOrDefault(t => t != null) ?? format.ToString();
        }
    }
}
