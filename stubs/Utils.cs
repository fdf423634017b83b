// Small working replacement for the vendor library BelsaTra.Utils,
// written from its callers, with only the members the product calls.

using System;
using System.Collections;
using System.Collections.Generic;

namespace BelsaTra.Utils
{
	/// <summary>
	/// Thread-safe collection kept sorted when T is comparable, else in insertion order.
	/// </summary>
	public class SortedCollectionTs<T> : IEnumerable<T>
	{
		private static readonly bool isComparable =
			typeof(IComparable<T>).IsAssignableFrom(typeof(T)) || typeof(IComparable).IsAssignableFrom(typeof(T));

		private readonly object sync = new object();
		private readonly List<T> items = new List<T>();

		/// <summary>Whether an item already held may be added again.</summary>
		public bool AllowDuplicates { get; set; }

		/// <summary>Number of items held.</summary>
		public int Count
		{
			get
			{
				lock (sync)
				{
					return items.Count;
				}
			}
		}

		/// <summary>Adds the given items.</summary>
		public void Add(IEnumerable<T> newItems)
		{
			lock (sync)
			{
				foreach (T item in newItems)
				{
					if (!AllowDuplicates && items.Contains(item))
					{
						continue;
					}
					if (isComparable)
					{
						items.Insert(UpperBound(item), item);
					}
					else
					{
						items.Add(item);
					}
				}
			}
		}

		/// <summary>Removes one occurrence of each given item.</summary>
		public void Remove(IEnumerable<T> oldItems)
		{
			lock (sync)
			{
				foreach (T item in oldItems)
				{
					items.Remove(item);
				}
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			List<T> snapshot;
			lock (sync)
			{
				snapshot = new List<T>(items);
			}
			return snapshot.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private int UpperBound(T item)
		{
			Comparer<T> comparer = Comparer<T>.Default;
			int low = 0;
			int high = items.Count;
			while (low < high)
			{
				int mid = (low + high) / 2;
				if (comparer.Compare(items[mid], item) <= 0)
				{
					low = mid + 1;
				}
				else
				{
					high = mid;
				}
			}
			return low;
		}
	}

	/// <summary>Small helper extensions.</summary>
	public static class Extensions
	{
		/// <summary>Runs the action on each item.</summary>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (T item in source)
			{
				action(item);
			}
		}

		/// <summary>Items for which the predicate is false.</summary>
		public static IEnumerable<T> WhereNot<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			foreach (T item in source)
			{
				if (!predicate(item))
				{
					yield return item;
				}
			}
		}

		/// <summary>Null for a null or empty string, else the string.</summary>
		public static string ToNullIfEmpty(this string s)
		{
			return string.IsNullOrEmpty(s) ? null : s;
		}
	}
}
