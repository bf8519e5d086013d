/*
 * Collects custom property names without regard to letter case and keeps the order in which each
 * distinct name was first added, so the names can become columns in a stable order. Each entry is
 * keyed by the lower-cased name and holds the first spelling seen together with its insertion
 * index.
 */
using System.Collections.Generic;

namespace Elnerex.MmExcelExportAddIn
{
    internal class CustomAttributeNames
    {
        /// <summary>
        /// Maps a lower-cased name to its first spelling and its zero-based insertion index;
        /// indices run densely from 0 to Count-1 because entries are only ever added.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, int>> _names = new Dictionary<string, KeyValuePair<string, int>>();

        public int Count
        {
            get
            {
                return this._names.Count;
            }
        }
        public string[] GetNamesSortedByIndex()
        {
            string[] strArrays = new string[this._names.Count];
            foreach (KeyValuePair<string, int> value in this._names.Values)
            {
                // Each index is unique and below Count, so every slot gets filled: adding "Cost",
                // then "cost", then "Owner" yields ["Cost", "Owner"].
                strArrays[value.Value] = value.Key;
            }
            return strArrays;
        }
        public bool Add(string name)
        {
            string lowerInvariant = name.ToLower();
            if (this._names.ContainsKey(lowerInvariant))
            {
                return false;
            }
            this._names.Add(lowerInvariant, new KeyValuePair<string, int>(name, this._names.Count));
            return true;
        }
        public int IndexOfName(string name)
        {
            string lowerInvariant = name.ToLower();
            KeyValuePair<string, int> keyValuePair = new KeyValuePair<string, int>();
            if (this._names.TryGetValue(lowerInvariant, out keyValuePair))
            {
                return keyValuePair.Value;
            }
            return -1;
        }
    }
}
