using System.Collections.Generic;
using System.Collections;
using DraraVan.Columns;
using DraraVan.Connectors;

namespace DraraVan.Data
{
    /// <summary>
    /// Used for finding, creating, upgrading, and managing data types for create, upgrade, deleting, and migrating
    /// </summary>
    public class Factory
    {
        #region Static Methods
        /// <summary>
        /// Builds the data class matching the content type of the item
        /// </summary>
        /// <param name="item">The SharePoint item to convert</param>
        /// <returns>The data class, or null when the content type is not supported</returns>
        public static BaseData ToClass(Item item)
        {
            // Throws when the item has no ContentType key. Only the Task content type maps to a
            // class; every other content type yields null.
            switch (item.KeyValuePairs["ContentType"])
            {
                case Query.cContentTypeTask:
                    return new TaskData(item);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the data class for a new item in the given container
        /// </summary>
        /// <param name="container">The list holding the item</param>
        /// <param name="keyValuePairs">The column values of the item</param>
        /// <returns>The data class, or null when the content type is not supported</returns>
        public static BaseData ToClass(List container, SortedList<BaseColumn, object> keyValuePairs)
        {
            // This local is never read; the item is built straight from the column values.
            SingleText sTitle = new SingleText(BaseData.cContentType);
            Item xItem = new Item(null, container, keyValuePairs);
            return ToClass(xItem);
        }

        /// <summary>
        /// Builds the data class for a new item in the given container
        /// </summary>
        /// <param name="container">The list holding the item</param>
        /// <param name="keyValuePairs">The column values of the item</param>
        /// <returns>The data class, or null when the content type is not supported</returns>
        public static BaseData ToClass(List container, SortedList<string, string> keyValuePairs)
        {
            // Column values keyed by plain strings go through the same content-type dispatch as
            // the overload that takes columns.
            Item item = new Item(null, container, keyValuePairs);
            return ToClass(item);
        }
        #endregion Static Methods
    }
}
