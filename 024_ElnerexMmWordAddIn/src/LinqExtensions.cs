using System;
using System.Collections.Generic;

namespace Elnerex.MmWordAddIn
{
    /// <summary>
    /// List helpers the add-in calls on any sequence (ForEach, FindIndex).
    /// </summary>
    internal static class LinqExtensions
    {
        internal static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        /// <summary>Calls the action with each item and its index.</summary>
        internal static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int index = 0;
            foreach (var item in source)
                action(item, index++);
        }

        /// <summary>The index of the first item that matches, or -1.</summary>
        internal static int FindIndex<T>(this IEnumerable<T> source, Predicate<T> match)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (match(item))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
