/*
 * Holds one export entry with a type fixed at construction, a title and an optional id.
 */
using System;

namespace Elnerex.MmWordAddIn.Data
{
    internal class ExportDataItem
    {
        #region Properties

        internal string Id { get; set; } = string.Empty;

        internal string Title { get; set; } = string.Empty;

        internal int SortIndex { get; set; } = Int32.MaxValue;

        #endregion

        #region Constructor

        internal ExportDataItem(ExportDataItemType type, string title, string id = null)
        {
            Type = type;
            Title = title;
            // Null and empty ids both become string.Empty, so Id is non-null right after
            // construction.
            Id = string.IsNullOrEmpty(id) ? string.Empty : id;
        }

        #endregion

        #region Methods

        internal ExportDataItemType Type { get; }

        #endregion
    }
}
