// Stands in for the LinqToLists helper library (not served): the few enumerable extensions that
// 014_ElnerexIO calls, compiled into 014 as internal code.
using System;
using System.Collections.Generic;

namespace LinqToLists
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on every item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        /// <summary>
        /// Runs the function on every item with its index, stopping after the first call that
        /// returns false.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Func<T, int, bool> action)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (!action(item, index++))
                    break;
            }
        }

        /// <summary>
        /// Runs the action on every item with its index.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int index = 0;
            foreach (var item in source)
                action(item, index++);
        }

        /// <summary>
        /// The index of the first item that matches, or -1.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// The value of the key, or the default value when the key is missing.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
