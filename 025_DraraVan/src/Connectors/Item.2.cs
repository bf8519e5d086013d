using DraraVan.Columns;

namespace DraraVan.Connectors
{
    public partial class Item
    {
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
    }
}
