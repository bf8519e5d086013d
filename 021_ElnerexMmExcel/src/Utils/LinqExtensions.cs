using System;
using System.Collections.Generic;

namespace Elnerex.MmExcel
{
	/// <summary>
	/// The enumerable and dictionary extensions the add-in calls (written from their callers): in the add-in's root
	/// namespace so that every file of the add-in sees them.
	/// </summary>
	internal static class LinqExtensions
	{
		internal static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source)
				action(item);
		}

		internal static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
		{
			int index = 0;
			foreach (var item in source)
				action(item, index++);
		}

		/// <summary>Runs the function on every item, stopping at the first false; true when none returned false.</summary>
		internal static bool ForEach<T>(this IEnumerable<T> source, Func<T, bool> action)
		{
			foreach (var item in source)
			{
				if (!action(item))
					return false;
			}
			return true;
		}

		/// <summary>Runs the function on every item with its index, stopping at the first false; true when none returned false.</summary>
		internal static bool ForEach<T>(this IEnumerable<T> source, Func<T, int, bool> action)
		{
			int index = 0;
			foreach (var item in source)
			{
				if (!action(item, index++))
					return false;
			}
			return true;
		}

		/// <summary>Runs the action on every item and hands the items on.</summary>
		internal static IEnumerable<T> ForEachIterable<T>(this IEnumerable<T> source, Action<T> action)
		{
			var items = new List<T>(source);
			items.ForEach(action);
			return items;
		}

		internal static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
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

		internal static T? GetNullable<T>(this AddInLibrary.FormatValue<T> value, bool theme, bool custom) where T : struct
		{
			return AddInLibrary.FormatValueExtensions.GetNullable(value, theme, custom);
		}

		internal static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
		{
			TValue value;
			return dictionary.TryGetValue(key, out value) ? value : defaultValue;
		}
	}
}
