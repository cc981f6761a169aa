/*
 * Static extension methods for sequences, collections, dictionaries, arrays and flag enums, with
 * no shared state between calls. Most of them either guard against null or empty input and then
 * hand off to LINQ, or loop over an ICollection and mutate it in place. Several methods build on
 * one another: ToStringGroupedNice depends on IsSuccessive, which depends on RemoveDuplicates; the
 * comma-separated list overloads all funnel into one five-argument worker; and HasSameElementsAs
 * on sequences materializes both inputs and then uses the IList version. Many results are deferred
 * LINQ queries, so the source is read again each time the result is enumerated.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
	public static class ExtensionsList
	{
		/// <summary>
		/// Array.Copy throws when index or length runs past the source array, so callers must keep
		/// index + length within data.Length.
		/// </summary>
		public static T[] SubArray<T>(this T[] data, int index, int length)
		{
			if (data == null) throw new ArgumentNullException("SubArray: data is null");
			T[] result = new T[length];
			Array.Copy(data, index, result, 0, length);
			return result;
		}
		/// <summary>
		/// Any() is checked first because LINQ Min and Max throw on an empty sequence of
		/// non-nullable values. The source is enumerated twice, so a one-shot sequence would be
		/// exhausted by Any().
		/// </summary>
		public static R Min<T,R>(this IEnumerable<T> lst, Func<T,R> f, R def) { return lst.Any() ? lst.Min(f) : def; }
		public static R Max<T, R>(this IEnumerable<T> lst, Func<T, R> f, R def)	{ return lst.Any() ? lst.Max(f) : def; }

		/// <summary>
		/// Unlike LINQ Last, a null sequence gets the same exception as an empty one, with the
		/// caller's text appended to make the failure traceable.
		/// </summary>
		public static T Last<T>(this IEnumerable<T> lst, string errorMessage)
		{
			if (lst == null || !lst.Any())
				throw new Exception("no element in enumeration: " + errorMessage);
			return lst.Last();
		}

		public static T First<T>(this IEnumerable<T> lst, string errorMessage)
		{
			if (lst == null || !lst.Any())
				throw new Exception("no element in enumeration: " + errorMessage);
			return lst.First();
		}

		public static T First<T>(this IEnumerable<T> lst, Func<T,bool> predicate, string errorMessage)
		{
			if (lst == null || !lst.Any(predicate))
				throw new Exception("no element in enumeration: " + errorMessage);
			return lst.First(predicate);
		}

		/// <summary>
		/// Count() walks the whole sequence, so the result is default(T) both for an empty sequence
		/// and for two or more elements. For example, [7] gives 7, while [] and [7,8] both give 0
		/// for int.
		/// </summary>
		public static T FirstIfSingle<T>(this IEnumerable<T> lst)
		{
			if (lst == null)
				return default(T);
			if (lst.Count() == 1)
				return lst.First();
			return default(T);
		}

		public static T FirstIfSingle<T>(this IEnumerable<T> lst, Func<T, bool> sel)
		{
			if (lst == null)
				return default(T);
			// The filtered matches are materialized once so that counting them and taking the
			// first does not evaluate the predicate twice.
			var l2 = lst.Where(sel).ToList();
			if (l2.Count() == 1)
				return l2.First();
			return default(T);
		}

		/// <summary>
		/// This behaves like FirstIfSingle but falls back to def instead of default(T): [5] gives
		/// 5, and [5,6] gives def.
		/// </summary>
		public static T FirstOrThis<T>(this IEnumerable<T> lst, T def)
		{
			if (lst == null) return def;
			if (lst.Count() == 1) return lst.First();
			return def;
		}

		public static void UpdateList<T>(this ICollection<T> lst, IEnumerable<T> newLst)
		{
			// A null replacement clears the target; any other input is passed on to
			// Helper.Lists.UpdateList.
			if (newLst == null)
			{
				lst.Clear();
				return;
			}

			Helper.Lists.UpdateList(lst, newLst);
		}

		/// <summary>
		/// A negative index is rejected, and the upper bound is compared with Count(), which
		/// enumerates the whole sequence.
		/// </summary>
		public static bool IsValidIndex<T>(this IEnumerable<T> lst, int index)
		{
			if (lst == null) return false;
			if (index < 0) return false;
			if (index >= lst.Count()) return false;
			return true;
		}

		public static List<Y> ToList<T, Y>(this IEnumerable<T> lst, Func<T, Y> selector)
		{
			if (lst == null) return null;
			return new List<Y>(lst.Select(selector));
			
		}
		
		public static bool IsNullOrEmpty<T>(this IEnumerable<T> lst)
		{
			if (lst == null) return true;
			if (lst.Count() == 0) return true;
			return false;
		}

		/// <summary>
		/// Overload resolution picks this version for collections, so emptiness is read from the
		/// Count property rather than by enumerating.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this ICollection<T> lst)
		{
			if (lst == null) return true;
			if (lst.Count == 0) return true;
			return false;
		}

		/// <summary>
		/// With nullAsEmptyList false, a null input produces a one-element array that holds null.
		/// </summary>
		public static T[] InArray<T>(this T o, bool nullAsEmptyList = true)
		{
			if (o == null && nullAsEmptyList)
				return new T[] { };
			return new T[] { o };
		}

		public static List<T> InList<T>(this T o, bool nullAsEmptyList = true)
		{
			if (o == null && nullAsEmptyList)
				return new List<T>();
			return new List<T>() { o };
		}

		public static IEnumerable<T> InEnumerable<T>(this T o, bool nullAsEmptyList = true)
		{
			if (o == null && nullAsEmptyList)
				return new T[] { };
			return new T[] { o };
		}

		/// <summary>
		/// As an iterator this runs deferred, so a null lst only throws once the result is
		/// enumerated, not at the call.
		/// </summary>
		public static IEnumerable<T> ConcatSingle<T>(this IEnumerable<T> lst, T o)
		{
			foreach (var e in lst)
				yield return e;
			yield return o;
		}

		/// <summary>
		/// The loop repeats until the queue reports IsEmpty, so items enqueued by other threads
		/// while it runs are drained too.
		/// </summary>
		public static void DequeueAll<T>(this ConcurrentQueue<T> queue)
		{
			while (queue.IsEmpty == false)
				queue.TryDequeue(out _);
		}

		public static IEnumerable<T> SymmetricExcept<T>(this IEnumerable<T> lst1, IEnumerable<T> lst2)
		{
			// Union removes duplicates, so the result holds each element that appears in exactly
			// one input once. For example, [1,2,2,3] against [3,4] gives 1,2,4.
			return lst1.Except(lst2).Union(lst2.Except(lst1));
		}

		public static IEnumerable<T> SymmetricExcept<T>(this IEnumerable<T> lst1, IEnumerable<T> lst2, IEqualityComparer<T> comparer)
		{
			return lst1.Except(lst2, comparer).Union(lst2.Except(lst1, comparer));
		}

		public static IEnumerable<T> NotIntersect<T>(this IEnumerable<T> lst1, IEnumerable<T> lst2)
		{
			return lst1.SymmetricExcept(lst2);
		}

		public static IEnumerable<T> NotIntersect<T>(this IEnumerable<T> lst1, IEnumerable<T> lst2, IEqualityComparer<T> comparer)
		{
			return lst1.SymmetricExcept(lst2, comparer);
		}

		public static bool In<T>(this T source, params T[] list)
		{
			return source.In((IEnumerable<T>)list);
		}

		/// <summary>
		/// Membership uses the default equality of Contains. A null source or a null list throws
		/// instead of returning false.
		/// </summary>
		public static bool In<T>(this T source, IEnumerable<T> list)
		{
			if (null == source) throw new ArgumentNullException("source");
			if (list == null) throw new ArgumentNullException("list");
			return list.Contains(source);
		}
		/// <summary>
		/// object.Equals handles null on either side, so a null needle matches a null entry.
		/// Value-type elements are boxed for each comparison.
		/// </summary>
		public static bool Contains<T>(this T[] haystack, T needle)
		{
			if (haystack == null) return false;
			int cnt = haystack.Length;
			if (cnt == 0) return false;
			for (int i = 0; i < cnt; i++)
			{
				if (object.Equals(haystack[i], needle))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The callback receives the zero-based batch number, the total batch count and the batch.
		/// For total 10 and batchSize 4, allBatches is ceil(2.5) = 3, and the batches are 0,1,2
		/// with sizes 4,4,2.
		/// </summary>
		public static void DoBatch<T>(this IEnumerable<T> list, int batchSize, Action<int, int, IEnumerable<T>> func)
		{
			if (list == null) throw new ArgumentNullException("list");
			if (func == null) throw new ArgumentNullException("func");

			int total = list.Count();
			var rolling = list;
			int currentBatchNumber = 0;
			int allBatches = (int)Math.Ceiling((double)total / batchSize);
			while (true)
			{
				// rolling is a growing chain of Skip calls over the original sequence, so every
				// pass re-enumerates the source from the start. The batch handed to func is also
				// lazy and is re-read each time it is iterated.
				var current = rolling.Take(batchSize);
				if (!current.Any()) return;
				func(currentBatchNumber, allBatches, current);
				currentBatchNumber++;
				rolling = rolling.Skip(batchSize);
			}
		}

		/// <summary>
		/// A null haystack gives false, and an empty needles gives false, because Any over nothing
		/// is false.
		/// </summary>
		public static bool ContainsAnyOf<T>(this IEnumerable<T> haystack, IEnumerable<T> needles)
		{
			if (haystack == null) return false;
			if (needles == null) throw new ArgumentNullException("b");
			return needles.Any(needle => haystack.Contains(needle));
		}

		/// <summary>
		/// With an empty needles list, All returns true for any non-null haystack.
		/// </summary>
		public static bool ContainsAllOf<T>(this IEnumerable<T> haystack, IEnumerable<T> needles)
		{
			if (haystack == null) return false;
			if (needles == null) throw new ArgumentNullException("b");
			return needles.All(needle => haystack.Contains(needle));
		}

		public static string ToStringGroupedNice<T>(this IEnumerable<T> lst, Func<T, string> stringinator, Func<T, int> orderingator, bool mergeSuccessive)
		{
			return ToStringGroupedNice(lst, stringinator, orderingator, ", ", mergeSuccessive);
		}

		/// <summary>
		/// Items are grouped by their string form, and each group is ranked by the smallest
		/// ordering among its members. When mergeSuccessive is set and those rankings form a
		/// gap-free run, the output is collapsed to a range. For example, A(1), B(2), B(2), C(3)
		/// gives "A - C" with merging; otherwise it gives entries A, 2x B and C.
		/// </summary>
		public static string ToStringGroupedNice<T>(this IEnumerable<T> lst, Func<T, string> stringinator, Func<T, int> orderingator, string separator, bool mergeSuccessive)
		{
			var lst2 = new List<NicedStrings>();
			foreach (var o in lst)
			{
				lst2.Add(new NicedStrings() { StringValue = stringinator(o), Ordering = orderingator(o) });
			}
			var lst3 = lst2
				.GroupBy(str => str.StringValue)
				.Select(g => new { g = g, ordering = g.Min(x => x.Ordering) })
				.OrderBy(a => a.ordering)
				.Select(a => new { Group = a.g, Ordering = a.ordering })
				.ToList();
			// The Any() guard is needed because IsSuccessive reads First and Last, which throw on
			// an empty list.
			var successive = lst3.Any() && lst3.Select(x => x.Ordering).IsSuccessive();
			var amountGroups = lst3.Count();
			string res;
			if (amountGroups == 0)
				res = "";
			else if (amountGroups == 1 || mergeSuccessive == false || !successive)
			{
				var itz = new Itemization();
				foreach (var g in lst3)
				{
					// A count prefix is added only when more than one item shares the same text.
					var ct = g.Group.Count();
					var pre = "";
					if (ct > 1)
						pre = ct + "x ";
					itz += pre + g.Group.Key;
				}
				res = itz.ToString(separator);
			}
			else
			{
				// Only the keys of the lowest and highest ranked groups appear in a range; the
				// counts are dropped.
				var first = lst3.First().Group;
				var last = lst3.Last().Group;
				res = first.Key + " - " + last.Key;
			}
			return res;
		}

		/// <summary>
		/// Values are sorted and de-duplicated, and then the span is compared with the count.
		/// {3,1,2,2} becomes [1,2,3], and 3-1 == 3-1 gives true. {1,3} gives 2 != 1, which is
		/// false. The input must be non-empty.
		/// </summary>
		public static bool IsSuccessive(this IEnumerable<int> lst)
		{
			var l2 = lst.OrderBy(x => x).ToList().RemoveDuplicates();
			return l2.Last() - l2.First() == l2.Count - 1;
		}

		public static X MostFrequent<X>(this IEnumerable<X> lst, bool ignoreNulls = false) where X : class
		{
			return lst.MostFrequent(x => x, ignoreNulls);
		}

		/// <summary>
		/// OrderByDescending is stable, so on a tie the group whose key was seen first wins. An
		/// empty input gives null. Null keys form their own group unless ignoreNulls filters them
		/// out.
		/// </summary>
		public static Y MostFrequent<X, Y>(this IEnumerable<X> lst, Func<X, Y> selector, bool ignoreNulls = false) where X : class where Y : class
		{
			if (ignoreNulls)
				return lst.GroupBy(selector).Where(g => g.Key != null).OrderByDescending(g => g.Count()).FirstOrDefault()?.Key;
			else
				return lst.GroupBy(selector).OrderByDescending(g => g.Count()).FirstOrDefault()?.Key;
		}

		public static X LeastFrequent<X>(this IEnumerable<X> lst) where X : class
		{
			return lst.LeastFrequent(x => x);
		}

		/// <summary>
		/// OrderBy by group size picks the rarest key, and on a tie the one seen first.
		/// </summary>
		public static Y LeastFrequent<X, Y>(this IEnumerable<X> lst, Func<X, Y> selector) where X : class where Y : class
		{
			return lst.GroupBy(selector).OrderBy(g => g.Count()).FirstOrDefault()?.Key;
		}

		/// <summary>
		/// An existing IList is returned as the same instance, so changes to the result also affect
		/// the caller's list. A null input yields a new empty list.
		/// </summary>
		public static IList<T> ToListIfNotYet<T>(this IEnumerable<T> lst)
		{
			if (lst == null) return new List<T>();
			if (lst is IList<T>) return (IList<T>) lst;
			return lst.ToList();
		}

		/// <summary>
		/// An empty list becomes null, and a null list stays null.
		/// </summary>
		public static IList<T> ToNullIfEmpty<T>(this IList<T> lst)
		{
			if (lst == null || lst.Count > 0) return lst;
			return null;
		}

		public static ICollection<T> ToNullIfEmpty<T>(this ICollection<T> lst)
		{
			if (lst == null || lst.Count > 0) return lst;
			return null;
		}

		public static IList<string> Trim(this IEnumerable<string> lst)
		{
			if (lst == null) return null;
			return lst.Select(e => e.Trim()).ToList();
		}

		/// <summary>
		/// Each element of las is first paired with itself, and then with every element of lbs for
		/// which obj1.SafeEquals(obj2) is false. If SafeEquals treats equal ints as equal, [1,2]
		/// with [1,2,3] gives (1,1),(1,2),(1,3),(2,2),(2,1),(2,3).
		/// </summary>
		public static IList<Tuple<T, T>> CartesianProduct<T>(this IEnumerable<T> las, IEnumerable<T> lbs)
		{
			var out_ = new List<Tuple<T, T>>();
			foreach (var obj1 in las)
			{
				out_.Add(new Tuple<T, T>(obj1, obj1));
				foreach (var obj2 in lbs)
					if (obj1.SafeEquals(obj2))
						continue;
					else
						out_.Add(new Tuple<T, T>(obj1, obj2));
			}
			return out_;
		}

		public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(this IEnumerable<IEnumerable<T>> sequences)
		{
			// Null sequences are dropped. With none left, the empty input is returned; one sequence
			// gives one single-item combination per item.
			sequences = sequences.NotNull().ToList();
			if (sequences.Count() < 1)
				return sequences;
			// The seed is a single empty combination. Each Aggregate step extends every partial
			// combination with each item of the next sequence, so [1,2] with [a,b] gives
			// [1,a],[1,b],[2,a],[2,b]. Any empty sequence makes the whole product empty.
			IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };
			return sequences.Aggregate(
				emptyProduct,
				(accumulator, sequence) =>
					from accseq in accumulator
					from item in sequence
					select accseq.Concat(new[] { item }));
		}

		/// <summary>
		/// For value types, returning a nullable separates a missing key from a stored default such
		/// as 0.
		/// </summary>
		public static VT? TryGetValueOrNull<KT, VT>(this IDictionary<KT, VT> dict, KT key) where VT : struct
		{
			if (!dict.TryGetValue(key, out var res))
				return null;
			return res;
		}

		public static VT TryGetValue<KT, VT>(this IDictionary<KT, VT> dict, KT key, VT defaultValue)
		{
			if (!dict.TryGetValue(key, out var res))
				return defaultValue;
			return res;
		}

		public static VT TryGetValue<KT, VT>(this IDictionary<KT, VT> dict, KT key) where VT: class
		{
			if (!dict.TryGetValue(key, out var res))
				return null;
			return res;
		}

		/// <summary>
		/// The builder runs only on a miss. Its result is stored under the key, so later calls
		/// return the stored value.
		/// </summary>
		public static VT TryGetOrSetValue<KT, VT>(this IDictionary<KT, VT> dict, KT key, Func<KT, VT> builder)
		{
			if (!dict.TryGetValue(key, out var res))
			{
				res = builder(key);
				dict[key] = res;
			}
			return res;
		}

		/// <summary>
		/// The first occurrence of each element is kept in its original order. The linear Contains
		/// check makes this quadratic in the list length.
		/// </summary>
		public static List<T> RemoveDuplicates<T>(this IList<T> lst)
		{
			List<T> lst2 = new List<T>();
			foreach (var o in lst)
				if (!lst2.Contains(o)) lst2.Add(o);
			return lst2;
		}

		/// <summary>
		/// The first spelling is kept: ["A","a","b"] gives ["A","b"].
		/// </summary>
		public static List<string> RemoveDuplicatesCaseInsensitive(this IList<string> lst)
		{
			var lst2 = new List<string>();
			foreach (var o in lst)
				if (!lst2.Any(x => string.Compare(x, o, true) == 0)) lst2.Add(o);
			return lst2;
		}

		/// <summary>
		/// newValue is evaluated by the caller even when the key already exists; only
		/// TryGetOrSetValue defers building the value.
		/// </summary>
		public static VT GetOrAdd<KT, VT>(this Dictionary<KT, VT> dict, KT key, VT newValue)
		{
			if (dict.TryGetValue(key, out var value))
				return value;
			dict[key] = newValue;
			return newValue;
		}

		public static string ToCommaSeparatedList<TKey, TValue>(this IDictionary<TKey, TValue> dict)
		{
			return dict.ToCommaSeparatedList((k, v) => k + "=" + v);
		}

		public static string ToCommaSeparatedList<TKey, TValue>(this IDictionary<TKey, TValue> dict, Func<TKey, TValue, string> stringifier)
		{
			// Entries are formatted by the stringifier and always sorted, so {b:2, a:1} gives
			// "a=1,b=2".
			return dict.ToCommaSeparatedList(kvp => stringifier(kvp.Key, kvp.Value), ",", true);
		}

		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, bool order = false)
		{
			return objects.ToCommaSeparatedList(null, ",", order, false);
		}

		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, Func<T, string> stringifier, bool order = false)
		{
			return objects.ToCommaSeparatedList(stringifier, ",", order, false);
		}

		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, char separator, bool order = false)
		{
			return objects.ToCommaSeparatedList(null, separator.ToString(), order, false);
		}

		public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, string separator, bool order = false)
		{
			return objects.ToCommaSeparatedList(null, separator, order, false);
		}

		/// <summary>
		/// if stringifier == null, then we use ToString(). however, if also T is a string, then do not use ToString() but the object itself
		/// </summary>
		public static string ToCommaSeparatedList<T>(
			this IEnumerable<T> objects, 
			Func<T, string> stringifier, 
			string separator, 
			bool order = false , 
			bool distinct = false)
		{
			if (objects == null) return "";
			IEnumerable<string> lst;
			if (stringifier == null)
			{
				// String sequences are passed through unchanged, so null entries reach
				// string.Join, which writes them as empty text.
				if (objects is IEnumerable<string>)
				{
					if (distinct)
						lst = ((IEnumerable<string>)objects).Distinct();
					else
						lst = (IEnumerable<string>)objects;
				}
				else
				{
					// For other types, null elements become empty strings rather than throwing.
					stringifier = o => o?.ToString() ?? "";
					if (distinct)
						lst = objects.Select(stringifier).Distinct();
					else
						lst = objects.Select(stringifier);
				}
			}
			else
			{
				if (distinct)
					lst = objects.Select(stringifier).Distinct();
				else
					lst = objects.Select(stringifier);
			}
			// Ordering sorts the formatted strings with the default string comparer, not the
			// original values.
			if (order) return string.Join(separator, lst.OrderBy(x => x));
			return string.Join(separator, lst);
		}


		private static string DefaultStringifier<T>(T o)
		{
			if (o == null) return null;
			return o.ToString();
		}

		

		/// <summary>
		/// Groups are ranked by count in descending order, and ties keep their first-appearance
		/// order. For example, ["x","y","x"] gives "2x x, y".
		/// </summary>
		public static string ToCommaSeparatedListGrouped<T>(this IEnumerable<T> objects, bool withAmounts = true, Func<T, string> stringifier = null, string separator = ", ")
		{
			if (objects == null)
				return "";
			IEnumerable<string> straw;
			// String input without a stringifier is grouped as it is.
			if (stringifier == null && objects is IEnumerable<string>)
				straw = (IEnumerable<string>)objects;
			else
			{
				if (stringifier == null)
					stringifier = DefaultStringifier;
				straw = objects.Select(stringifier);
			}
			var lst = straw.GroupBy(s => s)
				.OrderByDescending(s => s.Count())
				.ToList();
			if (withAmounts)
			{
				// ret starts as null so the first entry gets no leading separator. For empty
				// input, this branch therefore returns null, while the withAmounts false branch
				// returns an empty string.
				string ret = null;
				foreach (var g in lst)
				{
					int cnt = g.Count();
					if (ret != null)
						ret += separator;
					if (cnt == 1)
						ret += g.Key;
					else
						ret += cnt.ToString() + "x " + g.Key;
				}
				return ret;
			}
			return string.Join(separator, lst.Select(g => g.Key));
		}

		/// <summary>
		/// The return value reports whether the object was actually added. With addIfNull false, a
		/// null object is refused before the duplicate check.
		/// </summary>
		public static bool AddNoDuplicate<T>(this ICollection<T> lst, T newObject, bool addIfNull = true)
		{
			if (!addIfNull && newObject == null) return false;
			if (!lst.Contains(newObject))
			{
				lst.Add(newObject);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Duplicates are found by scanning the whole collection with the supplied comparer, called
		/// as comparer(existing, new).
		/// </summary>
		public static bool AddNoDuplicate<T>(this ICollection<T> lst, T newObject, Func<T, T, bool> duplicateComparer, bool addIfNull = true)
		{
			if (!addIfNull && newObject == null) return false;
			if (!lst.Any(oldObject => duplicateComparer(oldObject, newObject)))
			{
				lst.Add(newObject);
				return true;
			}
			return false;
		}

		/// <summary>
		/// returns amount of added objects
		/// </summary>
		public static int AddRangeNoDuplicates<T>(this ICollection<T> lst, IEnumerable<T> newObjects)
		{
			if (newObjects == null) return 0;
			int added = 0;
			foreach (var newObject in newObjects)
			{
				if (!lst.Contains(newObject))
				{
					lst.Add(newObject);
					added++;
				}
			}
			return added;
		}

		/// <summary>
		/// returns amount of added objects
		/// </summary>
		public static int AddRangeNoDuplicates<T>(this ICollection<T> lst, IEnumerable<T> newObjects, Func<T, T, bool> duplicateComparer)
		{
			if (newObjects == null) return 0;
			int added = 0;
			foreach (var newObject in newObjects)
			{
				if (!lst.Any(oldObject => duplicateComparer(oldObject, newObject)))
				{
					lst.Add(newObject);
					added++;
				}
			}
			return added;
		}

		public static void AddRange<T>(this ICollection<T> lst, IEnumerable<T> newObjects)
		{
			if (newObjects == null) return;
			foreach (var newObject in newObjects)
				lst.Add(newObject);
		}

		/// <summary>
		/// Remove drops only the first match per element, so [a,a,b] minus [a] leaves [a,b].
		/// </summary>
		public static void RemoveSubtract<T>(this IList<T> lst, IEnumerable<T> toRemove)
		{
			foreach (var o in toRemove)
				lst.Remove(o);
		}

		public static bool HasSameElementsAs<T>(this IEnumerable<T> list1, IEnumerable<T> list2)
		{
			if (list1 == null) return list2 == null || !list2.Any();
			if (list2 == null) return !list1.Any();
			// Both inputs are materialized and compared by the IList overload.
			return HasSameElementsAs(list1.ToListIfNotYet(), list2.ToListIfNotYet());
		}

		public static bool HasDuplicates<T>(this IEnumerable<T> list)
		{
			if (list == null) return false;
			// Grouping uses default equality, so two nulls count as a duplicate.
			return list.GroupBy(x => x).Any(g => g.Count() > 1);
		}

		public static bool HasDuplicates<T>(this IEnumerable<T> list, Func<T, object> selector)
		{
			if (list == null) return false;
			if (selector == null) return list.HasDuplicates();
			return list.Select(selector).HasDuplicates();
		}

		/// <summary>
		/// Each element must occur equally often in both lists, so [a,a,b] and [a,b,b] differ.
		/// </summary>
		public static bool HasSameElementsAs<T>(this IList<T> list1, IList<T> list2)
		{
			if (list1 == null) return list2 == null || !list2.Any();
			if (list2 == null) return !list1.Any();
			if (list1.Count != list2.Count) return false;
			foreach (var o in list1)
				if (list1.Count(x => EqualityComparer<T>.Default.Equals(x, o)) != list2.Count(x => EqualityComparer<T>.Default.Equals(x, o)))
					return false;
			return true;
		}

		/// <summary>
		/// comparer is called as comparer(itemOfList1, itemOfList2), and each list1 item only needs
		/// one match in list2.
		/// </summary>
		public static bool HasSameElementsAs<T>(this IList<T> list1, IList<T> list2, Func<T, T, bool> comparer)
		{
			if (list1.Count != list2.Count) return false;
			foreach (var o1 in list1)
			{
				if (!list2.Any(o2 => comparer(o1, o2)))
					return false;
			}
			return true;
		}

		public static bool HasSameElementsAsCaseInsensitive(this IList<string> list1, IList<string> list2)
		{
			if (list1.Count != list2.Count) return false;
			foreach (var s in list1)
			{
				var found = false;
				foreach (var s2 in list2)
				{
					if (string.Compare(s, s2, true) == 0)
					{
						found = true;
						break;
					}
				}
				if (!found)
					return false;
			}
			return true;
		}

		/// <summary>
		/// nr is zero-based. Past the end, the result is default(T).
		/// </summary>
		public static T NthOrDefault<T>(this IEnumerable<T> lst, int nr)
		{
			if (lst == null) return default(T);
			return lst.Skip(nr).FirstOrDefault();
		}

		/// <summary>
		/// Keys are scanned in order with EqualsCaseInsensitive. A missing name yields the Value of
		/// a default pair, which is null.
		/// </summary>
		public static string SafeGet(this IDictionary<string, string> dict, string name)
		{
			if (dict == null) return null;
			return dict.FirstOrDefault(p => p.Key.EqualsCaseInsensitive(name)).Value;
		}

		public static IEnumerable<T> NotNull<T>(this IEnumerable<T> lst) where T : class
		{
			return lst.Where(e => e != null);
		}

		public static IEnumerable<string> NotNullOrWhitespace(this IEnumerable<string> lst)
		{
			return lst.Where(e => !e.IsNullOrWhitespace());
		}

		/// <summary>
		/// Remove is repeated until it fails, so the result is the number of occurrences removed.
		/// </summary>
		public static int RemoveAll<T>(this ICollection<T> list, T toRemove)
		{
			int removed = 0;
			while (list.Remove(toRemove)) removed++;
			return removed;
		}

		public static int RemoveAll<T>(this ICollection<T> list, IEnumerable<T> toRemove)
		{
			int removed = 0;
			foreach (var e in toRemove.ToListIfNotYet())
			{
				if (list.Remove(e))
					removed++;
			}
			return removed;
		}

		/// <returns>number of removed entries</returns>
		public static int RemoveFirst<T>(this ICollection<T> list, Func<T, bool> predicate, int amountToRemove = 1)
		{
			// Matches are copied into a list before removing, because removing while Where is
			// still enumerating the same collection would throw.
			var removeEntries = list.Where(l => predicate(l)).Take(amountToRemove).ToList();
			foreach (var e in removeEntries)
				list.Remove(e);
			return removeEntries.Count;
		}

		/// <returns>number of removed entries</returns>
		public static int RemoveAll<T>(this ICollection<T> list, Func<T, bool> predicate)
		{
			var removeEntries = list.Where(l => predicate(l)).ToList();
			foreach (var e in removeEntries)
				list.Remove(e);
			return removeEntries.Count;
		}
		/// <returns>number of removed entries</returns>
		public static int RemoveAll<KT, VT>(this IDictionary<KT, VT> list, Func<KT, VT, bool> predicate)
		{
			// Each pair is removed through the pair-based Remove of ICollection<KeyValuePair>,
			// after the matches have been collected first.
			var removeEntries = list.Where(l => predicate(l.Key, l.Value)).ToList();
			foreach (var e in removeEntries)
				list.Remove(e);
			return removeEntries.Count;
		}

		/// <summary>
		/// Within the limit, the same list instance is returned; otherwise the result is a new list
		/// of the first maxElements items.
		/// </summary>
		public static IList<T> TrimToCount<T>(this IList<T> lst, int maxElements)
		{
			if (lst.Count > maxElements) 
				return lst.Take(maxElements).ToList();
			return lst;
		}

		/// <summary>
		/// With no values, HasAnyFlag returns false and HasAllFlags returns true. Enum.HasFlag
		/// throws when a value is of a different enum type.
		/// </summary>
		public static bool HasAnyFlag(this Enum en, params Enum[] vals)
		{
			return vals.Any(v => en.HasFlag(v));
		}

		public static bool HasAllFlags(this Enum en, params Enum[] vals)
		{
			return vals.All(v => en.HasFlag(v));
		}

		public static PivotTable<TRow, TColumn, TData> ToPivotTable<T, TColumn, TRow, TData>
			(this IEnumerable<T> source, Func<T, TColumn> columnSelector,
			  System.Linq.Expressions.Expression<Func<T, TRow>> rowSelector, Func<IEnumerable<T>, TData> dataSelector)
		{
			return ToPivotTable(source, columnSelector, rowSelector, dataSelector, null, null);
		}

		/// <summary>
		/// rowSelector must be a plain member access such as x =&gt; x.Prop, because its body is
		/// cast to MemberExpression and any other shape throws InvalidCastException.
		/// </summary>
		public static PivotTable<TRow, TColumn, TData> ToPivotTable<T, TColumn, TRow, TData>
			(this IEnumerable<T> source, Func<T, TColumn> columnSelector,
			  System.Linq.Expressions.Expression<Func<T, TRow>> rowSelector, Func<IEnumerable<T>, TData> dataSelector, Func<TColumn, object> columnSorter = null, Func<TRow, object> rowSorter = null)
		{
			PivotTable<TRow, TColumn, TData> table
			   = new PivotTable<TRow, TColumn, TData>();
			// find name of row delegate
			string rowSelectorName = ((System.Linq.Expressions.MemberExpression)rowSelector.Body).Member.
					  Name;
			// columns is deferred, so Distinct and the optional sort run again each time it is
			// enumerated. This keeps the column headers and every row's data array in the same
			// order.
			var columns = source.Select(columnSelector)
					.Distinct();
			if (columnSorter != null)
				columns = columns.OrderBy(columnSorter);
			foreach (TColumn column in columns)
			{
				table.AddColumn(column.ToString(), column);
			}
			// For each row key, GroupJoin walks every column and passes that column's matching
			// elements to dataSelector. A column with no match gets an empty sequence, so Data[i]
			// always lines up with the i-th column added above.
			var rowSourceRows = source.GroupBy(rowSelector.Compile())
				.Select(
				  rowGroup => new
				  {
					  Key = rowGroup.Key,
					  Values = columns
						  .GroupJoin(rowGroup,
							 c => c,
							 rowElement => columnSelector(rowElement),
							 (c, columnGroup) =>
								dataSelector(columnGroup)
						   )
				  }
				);
			if (rowSorter != null)
				rowSourceRows = rowSourceRows.OrderBy(r => rowSorter(r.Key));
			foreach (var row in rowSourceRows)
			{
				var destRow = table.NewRow();
				destRow.Key = row.Key;
				// Values is evaluated here, which is when dataSelector runs for this row.
				destRow.Data = row.Values.ToArray();
			}
			return table;
		}

		/// <summary>
		/// Holds one item's display text and rank while ToStringGroupedNice groups items by text
		/// and orders the groups by their lowest rank.
		/// </summary>
		private class NicedStrings
		{
			public string StringValue { get; set; }
			public int Ordering { get; set; }
		}
	}
}
