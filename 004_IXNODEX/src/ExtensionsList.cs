using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
	/**
	 * String/list conversions
	 */
	public static class ExtensionsList
	{
		/// <summary>
		/// Nicely converts a dictionary to a comma separated string.
		/// </summary>
		public static string ToCommaSeparatedList<TKey, TValue>(this IDictionary<TKey, TValue> dict) {
			return dict.ToCommaSeparatedList((k, v) => k + "=" + v);
		}

		/// <summary>
		/// Nicely converts a dictionary to a comma separated string.
		/// </summary>
		public static string ToCommaSeparatedList<TKey, TValue>(this IDictionary<TKey, TValue> dict, Func<TKey, TValue, string> stringifier)
		{
			return dict.ToCommaSeparatedList(kvp => stringifier(kvp.Key, kvp.Value), ",", true, false);
		}

		/// <summary>
		/// Converts an <see cref="IEnumerable{T}"/> to a comma separated string, uses the <see cref="T.ToString"/> method for conversion if no stringifier method was set.
		/// </summary>
		/// <param name="objects">Collection of objects.</param>
		/// <param name="order">Whether or not the list should be ordered.</param>
		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, bool order = false)
		{
			return objects.ToCommaSeparatedList((Func<T, string>)null, ",", order, false);
		}

		/// <summary>
		/// Converts an <see cref="IEnumerable{T}"/> to a comma separated string.
		/// </summary>
		/// <param name="objects">Collection of objects.</param>
		/// <param name="stringifier">Function for how the elements should be converted to a string.</param>
		/// <param name="order">Whether or not the list should be ordered.</param>
		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, Func<T, string> stringifier, bool order = false)
		{
			return objects.ToCommaSeparatedList(stringifier, ",", order, false);
		}

		/// <summary>
		/// Converts an <see cref="IEnumerable{T}"/> to a comma separated string, uses the <see cref="T.ToString"/> method for conversation.
		/// </summary>
		/// <param name="objects">Collection of objects.</param>
		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, char separator, bool order = false)
		{
			return objects.ToCommaSeparatedList(null, separator.ToString(), order, false);
		}

		/// <summary>
		/// Converts an <see cref="IEnumerable{T}"/> to a comma separated string, uses the <see cref="T.ToString"/> method for conversation.
		/// </summary>
		/// <param name="objects">Collection of objects.</param>
		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, string separator, bool order = false)
		{
			return objects.ToCommaSeparatedList(null, separator, order, false);
		}

		/// <summary>
		/// Converts an <see cref="IEnumerable{T}"/> to a comma separated string.
		/// </summary>
		/// <param name="objects">Collection of objects.</param>
		/// <param name="stringifier">Function for how the elements should be converted to a string.</param>
		/// <param name="order">Whether or not the list should be ordered.</param>
		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, Func<T, string> stringifier, string separator, bool order = false, bool distinct = false)
		{
			if (objects == null)
				return "";

			IEnumerable<string> stringified;

			if (stringifier == null)
			{
				if (objects is IEnumerable<string>)
				{
					if (distinct)
						stringified = ((IEnumerable<string>)objects).Distinct();
					else
						stringified = ((IEnumerable<string>)objects);
				}
				else
				{
					stringifier = o => o.ToString();

					if (distinct)
						stringified = objects.Select(stringifier).Distinct();
					else
						stringified = objects.Select(stringifier);
				}
			}
			else
			{
				if (distinct)
					stringified = objects.Select(stringifier).Distinct();
				else
					stringified = objects.Select(stringifier);
			}

			if (order)
				return string.Join(separator, stringified.OrderBy(x => x));

			return string.Join(separator, stringified);
		}



		public static VT TryGetValue<KT, VT>(this IDictionary<KT, VT> dict, KT key) where VT : class
		{
			VT value;
			if (!dict.TryGetValue(key, out value))
				return null;
			return value;
		}

		/// <summary>
		/// Checks whether the two lists contain the same amount of same elements in any order.
		/// </summary>
		/// <remarks>Treats null and empty lists equal</remarks>
		public static bool HasSameElementsAs<T>(this IList<T> list1, IList<T> list2)
		{
			if (list1 == null)
				return list2 == null || !list2.Any();

			if (list2 == null)
				return !list1.Any();

			if (list1.Count != list2.Count)
				return false;

			foreach (var e in list1)
				if (Enumerable.Count(list1, x => EqualityComparer<T>.Default.Equals(x, e)) != Enumerable.Count(list2, x => EqualityComparer<T>.Default.Equals(x, e)))
					return false;

			return true;
		}



		public static void AddRange<T>(this ICollection<T> lst, IEnumerable<T> newObjects)
		{
			if (newObjects == null)
				return;

			foreach (var o in newObjects)
				lst.Add(o);
		}



		/// <summary>
		/// Adds elements from newObjects to this list while checking that it is not already in the list.
		/// </summary>
		/// <returns>Returns the amount of added objects.</returns>
		public static int AddRangeNoDuplicates<T>(this ICollection<T> lst, IEnumerable<T> newObjects)
		{
			if (newObjects == null)
				return 0;

			int addedCount = 0;
			foreach (var newO in newObjects)
			{
				if (!lst.Contains(newO))
				{
					lst.Add(newO);
					addedCount++;
				}
			}
			return addedCount;
		}

		/// <summary>
		/// Adds the item to the list if it is not already in the list.
		/// </summary>
		/// <returns>True if the item was added</returns>
		public static bool AddNoDuplicate<T>(this ICollection<T> lst, T newObject, bool addIfNull = true)
		{
			if (!addIfNull && newObject == null)
				return false;

			if (!lst.Contains(newObject))
			{
				lst.Add(newObject);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if this element is in the specified list.
		/// </summary>
		public static bool In<T>(this T source, params T[] list)
		{
			return source.In((IEnumerable<T>)list);
		}

		/// <summary>
		/// Checks if this element is in the specified list.
		/// </summary>
		public static bool In<T>(this T source, IEnumerable<T> list)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (list == null)
				throw new ArgumentNullException("list");
			return list.Contains(source);
		}


		public static List<T> InList<T>(this T o, bool nullAsEmptyList = true)
		{
			if (o == null && nullAsEmptyList)
				return new List<T>();
			return new List<T>() { o };
		}
		public static IEnumerable<T> NotNull<T>(this IEnumerable<T> lst) where T : class
		{
			return lst.Where(e => e != null);
		}

		public static bool IsNullOrEmpty<T>(this ICollection<T> lst)
		{
			if (lst == null)
				return true;
			if (lst.Count == 0)
				return true;
			return false;
		}

	}
}
