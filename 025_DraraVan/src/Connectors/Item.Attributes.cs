using DraraVan.Columns;

namespace DraraVan.Connectors
{
    public partial class Item
    {
        /// <summary>Whether the item's description (notes) could not be written back as text.</summary>
        public bool ReadOnlyDescription { get; set; }

        /// <summary>The list holding this item, through any folders; null when there is none.</summary>
        public List ContainingList
        {
            get
            {
                for (BaseConnector c = mContainer; c != null; c = c.Container)
                    if (c is List)
                        return c as List;
                return null;
            }
        }

        /// <summary>The column's value, as stored or as the column formats it for display.</summary>
        public string GetAttributeValue(BaseColumn column, bool formatted)
        {
            string value = GetAttributeValue(column.Name);
            return formatted ? column.GetFormattedValue(value) : value;
        }

        /// <summary>The value of the column of that name; formatted by the list's column of that name when there is one.</summary>
        public string GetAttributeValue(string columnName, bool formatted)
        {
            List list = ContainingList;
            BaseColumn column = formatted && list != null ? list.FindSchemaColumn(columnName, false) : null;
            return column == null ? GetAttributeValue(columnName) : GetAttributeValue(column, true);
        }
    }
}
