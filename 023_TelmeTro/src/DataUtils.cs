/*
 * Checks a column against a list's designated assigned-to, description and categories columns, and
 * gathers category values either across a whole list or from a single item.
 */
using System;
using System.Collections.Generic;
using DraraVan.Columns;
using DraraVan.Connectors;
using DraraVan.Utilities;

namespace TelmeTro
{
    static class DataUtils
    {
        public static bool IsAssignedToColumn(List spList, BaseColumn column)
        {
            return column is PersonOrGroup && column.Name == spList?.AssignedToColumnName;
        }

        public static bool IsCategoriesColumn(List spList, BaseColumn column)
        {
            return spList?.CategoriesColumn == column;
        }

        public static bool IsDescriptionColumn(List spList, BaseColumn column)
        {
            return column is MultipleText && column.Name == spList?.DescriptionColumnName;
        }

        /// <summary>
        /// Seeds the set with a Choice column's fixed choices, then scans every item when the
        /// column is not a Choice or allows fill-in values. Example: choices A and B, fill-in
        /// allowed, and one item holding C give {A, B, C}. A null list or a list without a
        /// categories column returns an empty set.
        /// </summary>
        public static HashSet<string> GetCategories(List spList, Func<string, string> prepareCategory = null)
        {
            var result = new HashSet<string>();
            var categoriesColumn = spList?.CategoriesColumn;
            if (categoriesColumn is Choice)
                (categoriesColumn as Choice).Choices?.ForEach(ch => result.Add(prepareCategory == null ? ch : prepareCategory(ch)));
            // A Choice column without fill-in is trusted to hold only its declared choices, so the
            // per-item scan is skipped for it.
            if (categoriesColumn != null && (!(categoriesColumn is Choice) || (categoriesColumn as Choice).AllowFillIn))
                foreach (var spItem in spList.Items)
                {
                    var itemCategories = GetItemCategories(spItem, categoriesColumn, prepareCategory);
                    result.UnionWith(itemCategories);
                }
            return result;
        }

        /// <summary>
        /// A null categoriesColumn falls back to the categories column of the item's own list. A
        /// null item, no column or a blank value gives an empty set. Values pass through
        /// prepareCategory before they enter the set, so variants that it maps to the same string
        /// collapse into one entry.
        /// </summary>
        public static HashSet<string> GetItemCategories(Item spItem, BaseColumn categoriesColumn, Func<string, string> prepareCategory = null)
        {
            var result = new HashSet<string>();
            if (spItem != null)
            {
                var ccolumn = categoriesColumn ?? spItem.ContainingList?.CategoriesColumn;
                var categoriesStr = ccolumn == null ? string.Empty : spItem.GetAttributeValue(ccolumn, false);
                if (!string.IsNullOrWhiteSpace(categoriesStr))
                {
                    var categories = General.SplitCategories(categoriesStr);
                    foreach (var ctgr in categories)
                        result.Add(prepareCategory == null ? ctgr : prepareCategory(ctgr));
                }
            }
            return result;
        }
    }
}
