namespace TelmeTro
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Extension methods for inherited arrays of data.
    /// </summary>
    public static class LinqExt
    {
        /// <summary>
        /// Method returns index of an object in the collection of objects.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> items, Predicate<T> predicate)
        {
            // Returns the position of the first match. When nothing matches, the result equals the
            // item count rather than -1.
            int index = 0;

            foreach (T item in items)
            {
                if (predicate(item))
                {
                    break;
                }
                ++index;
            }

            return index;
        }

        /// <summary>
        /// Runs the action on each item of the collection.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Method combines different item hast codes.
        /// </summary>
        public static int GetSequenceHashCode<TItem>(this IEnumerable<TItem> list)
        {
            if (list == null)
            {
                return 0;
            }

            // Each step multiplies by 397 and adds the item hash, and default items add 0. With
            // one item whose hash is 5, the result is seed*397+5, which wraps on overflow in an
            // unchecked context.
            const int seed = 757602046;

            return
                list.Aggregate(seed, (current, item) => 
                    (current * 397) + (object.Equals(item, default(TItem)) ? 0 : item.GetHashCode()));
        }
    }
}
