/*
 * Pairs an export data item with its value and groups such pairs in a disposable collection.
 * Disposing a pair disposes its value when that value is IDisposable. The collection casts Items
 * to a List to add, merge and reorder entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnerex.AddInLibrary;
using Elnerex.MmWordAddIn.Data;

namespace Elnerex.MmWordAddIn.Core
{
    class DataValueProperty : IDisposable
    {
        internal DataValueProperty(ExportDataItem dataItem, Object value)
        {
            DataItem = dataItem;
            Value = value;
        }

        internal ExportDataItem DataItem { get; set; }

        internal Object Value { get; set; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A value that is not disposable is left in place. A disposable one is released, and
            // its reference is set to null.
            if (disposing && (Value is IDisposable))
            {
                (Value as IDisposable).Dispose();
                Value = null;
            }
        }
    }

    class DataValueProperties : DisposableCollection<DataValueProperty>
    {
        internal DataValueProperties() : base(new List<DataValueProperty>())
        {
        }

        internal void Add(DataValueProperty dataValue)
        {
            (Items as List<DataValueProperty>).Add(dataValue);
        }

        /// <summary>
        /// Moves every entry of the other collection into this one. It empties the other's list
        /// before disposing it, so the moved entries are held only here.
        /// </summary>
        internal void Merge(DataValueProperties dataValueProperties)
        {
            (Items as List<DataValueProperty>).AddRange(dataValueProperties);
            (dataValueProperties.Items as List<DataValueProperty>).Clear();
            dataValueProperties.Dispose();
        }

        internal void Sort()
        {
            // OrderBy is stable, so entries with equal SortIndex keep their relative order, and a
            // null Items stays null.
            Items = Items?.OrderBy(kvp => kvp.DataItem.SortIndex).ToList();
        }
    }
}
