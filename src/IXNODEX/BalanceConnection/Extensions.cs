using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace IXNODEX.BalanceConnection
{
    public static class Extensions
    {
        public static FileInfo Combine(this FileInfo fi, string comb) {
            return new FileInfo(Path.Combine(fi.FullName, comb));
        }

        public static string TrimToNull(this string s) {
            if (s == null) return null;
            string t = s.Trim();
            if (t == "") return null;
            return t;
        }

        /// <summary>
        /// Throws ArgumentNullException if x is null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <returns></returns>
        public static T ThrowIfNull<T>(this T x) {
            if (x == null) throw new ArgumentNullException();
            return x;
        }

        /// <summary>
        /// Throws ArgumentNullException
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static T ThrowIfNull<T>(this T x, string name) {
            if (x == null) throw new ArgumentNullException(name);
            return x;
        }

        /// <summary>
        /// Should the item be within a list of objects? For example: x = (someNumber).In(3, 5, 7);
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="source">Object to look for in the list</param>
        /// <param name="list">List of objects in which to search</param>
        /// <returns>Bool whether source appears in list</returns>
        public static bool In<T>(this T source, params T[] list) {
            if (source == null) throw new ArgumentNullException("source");
            return list.Contains(source);
        }

        /// <summary>
        /// Does the point fall in a rectangle? Edges are exclusive.
        /// </summary>
        /// <param name="p">The point in question</param>
        /// <param name="rc">The rectangle on which it should falls</param>
        /// <returns>Bool if the rectangle contains the point exclusive edges</returns>
        public static bool InRect(this System.Drawing.Point p, System.Drawing.Rectangle rc) {
            return p.X > rc.Left && p.X < rc.Right && p.Y > rc.Top && p.Y < rc.Bottom;
        }

        /// <summary>
        /// Test whether Value is null, empty or whitespace only
        /// </summary>
        /// <param name="s">String on which this function can be called</param>
        /// <returns>Whether or not the string is null or whitespace</returns>
        public static bool IsNullOrWhiteSpace(this string s) {
            if (String.IsNullOrEmpty(s)) return true;
            if (s.Trim() == "") return true;
            return false;
        }

        /// <summary>
        /// Return the string if not whitespace, else return something else
        /// </summary>
        /// <param name="s">Original string</param>
        /// <param name="ifNullOrWS">replacement value in case s is null or whitespace</param>
        /// <returns>s if not null or whitespace, else ifNullOrWS</returns>
        public static string IfNullOrWhiteSpace(this string s, string ifNullOrWS) {
            return s.IsNullOrWhiteSpace() ? ifNullOrWS : s;
        }

        /// <summary>
        /// Are there any items in the collection bigger than 0
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <returns></returns>
        public static bool SafeAny<T>(this IEnumerable<T> a) {
            if (a == null) return false;
            return a.Any();
        }
        
        public static bool SafeEquals<T>(this T a, T b) {
            if (a == null) return b == null;
            return a.Equals(b);
        }
 
        public static bool SafeEquals<X>(this System.IEquatable<X> a, System.IEquatable<X> b) {
            if (a == null) return b == null;
            return a.Equals(b);
        }
    
        /// <summary>
        /// Runs the given action on the object, but only if the object isn't null.
        /// <code>myObject.Do(x => Console.WriteLine("Worked: " + x);</code>
        /// </summary>
        /// <typeparam name="TInput"></typeparam>
        /// <param name="o"></param>
        /// <param name="action"></param>
        /// <param name="defaultIfNull">An alternative to return when the object was null</param>
        /// <returns></returns>
        public static TResult IfNotNull<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator, TResult defaultIfNull = null)
            where TInput : class
            where TResult : class
        {
            if (o == null) return defaultIfNull;
            return evaluator(o);
        }

        /// <summary>
        /// Runs a statement checking for some boolean condition. Returns the object if
        /// the boolean condition is true.
        /// What it actually does: Return the object if some statement is true, else
        /// return null or defaultIfNull if the object itself is null.
        /// defaultIfNull has higher precedence over defaultIfNotTrue.
        /// </summary>
        /// <typeparam name="TInput"></typeparam>
        /// <param name="o">The object which might be null, thus the defaults</param>
        /// <param name="evaluator">The condition that the object is tested for</param>
        /// <param name="defaultIfNotTrue">Object returned if the condition is not met. Defaults to null.</param>
        /// <param name="defaultIfNull">Alternative return when the object is null. Defaults to null.</param>
        /// <returns></returns>
        public static TInput If<TInput>(this TInput o, 
            Func<TInput, bool> evaluator, 
            TInput defaultIfNotTrue = null, 
            TInput defaultIfNull = null)
            where TInput : class {

            if (o == null) return defaultIfNull ?? defaultIfNotTrue;

            return evaluator(o) ? o : defaultIfNotTrue;
        }

        /// <summary>
        /// Does nothing but return the given value if the condition evaluates to false.
        /// If the object was null, returns defaultIfNull or defaultIfTrue, in that order.
        /// Pass an evaluator which returns true and the condition will never fail, but then
        /// use evaluateIfNull to handle the null condition.
        /// </summary>
        /// <typeparam name="TInput"></typeparam>
        /// <param name="o"></param>
        /// <param name="evaluator"></param>
        /// <param name="defaultIfTrue"></param>
        /// <param name="defaultIfNull"></param>
        /// <returns></returns>
        public static TInput Unless<TInput>(this TInput o, Func<TInput, bool> evaluator,
            TInput defaultIfTrue = null, TInput defaultIfNull = null) where TInput : class {
                
            if (o == null) return defaultIfNull ?? defaultIfTrue;

            return evaluator(o) ? defaultIfTrue : o;
        }

        /// <summary>
        /// Runs the action on the object if it isn't null and returns the object.
        /// Returns defaultIfNull if the object is null.
        /// </summary>
        /// <typeparam name="TInput"></typeparam>
        /// <param name="o"></param>
        /// <param name="evaluator"></param>
        /// <param name="defaultIfNull"></param>
        /// <returns></returns>
        public static TInput Do<TInput>(this TInput o, Action<TInput> action, TInput defaultIfNull = null)
            where TInput : class
        {
            if (o == null) return defaultIfNull;
            action(o);
            return o;
        }

        /// <summary>
        /// If the enumerable is not empty, returns the min value from specified selector
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="lst"></param>
        /// <param name="f"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static R Min<T, R>(this IEnumerable<T> lst, Func<T, R> f, R def) {
            if (!lst.Any()) return def;
            return lst.Min(f);
        }

        public static R Max<T, R>(this IEnumerable<T> lst, Func<T, R> f, R def) {
            if (!lst.Any()) return def;
            return lst.Max(f);
        }

        /// <summary>
        /// If the enumerable has one item, return that items. In all other cases, return the default.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <returns></returns>
        public static T FirstIfSingle<T>(this IEnumerable<T> lst) {

            if (lst == null) return default(T);
            if (lst.Count() == 1) return lst.First();

            return default(T);
        }

        /// <summary>
        /// If the enumerable has one item, return that item. In all other cases, return the default.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <returns></returns>
        public static T FirstOrThis<T>(this IEnumerable<T> lst, T def) {
            if (lst == null) return def;
            if (lst.Count() == 1) return lst.First();
            return def;
        }


        /// <summary>
        /// Determines whether or not the enumerable equals null or has no items
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> lst) {
            if (lst == null) return true;
            if (lst.Count() == 0) return true;
            return false;
        }

        /// <summary>
        /// Determines whether or not the enumerable equals null or has no items
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this ICollection<T> lst) {
            if (lst == null) return true;
            if (lst.Count == 0) return true;
            return false;
        }

        /// <summary>
        /// Return [obj]
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        public static T[] InArray<T>(this T o) {
            return new T[] { o };
        }

        /// <summary>
        /// Return a list containing o
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        public static List<T> InList<T>(this T o) {
            return new List<T>() { o };
        }

        /// <summary>
        /// Return o in an enumerable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        public static IEnumerable<T> InEnumerable<T>(this T o) {
            return new T[] { o };
        }

        /// <summary>
        /// Deprecated because too dangerous especially when being called on enumerables
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o"></param>
        /// <returns></returns>
        [Obsolete("Use InEnumerable")]
        public static IEnumerable<T> ToEnumerable<T>(this T o) {
            return new T[] { o };
        }

        /// <summary>
        /// Concatenates an enumerable with a single item
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        public static IEnumerable<T> ConcatSingle<T>(this IEnumerable<T> lst, T o) {
            foreach (T x in lst) {
                yield return x;
            }

            yield return o;
        }

        /// <summary>
        /// Return whether or not a array contains a given object similar to a list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="haystack"></param>
        /// <param name="needle"></param>
        /// <returns></returns>
        public static bool Contains<T>(this T[] haystack, T needle) {
            if (haystack == null) return false;
            int nlen = haystack.Length;
            if (nlen == 0) return false;

            for (int i = 0; i < nlen; i++) {
                if (object.Equals(haystack[i], needle)) return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether or not a at least one item of b is in a
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool ContainsAnyOf<T>(this IEnumerable<T> haystack, IEnumerable<T> needles) {
            if (haystack == null) return false;
            if (needles == null) throw new ArgumentNullException("b");
            return needles.Any(needle => haystack.Contains(needle));
        }

        /// <summary>
        /// Returns a list of words in an enumerable, seperated by comma.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <param name="stringinator"></param>
        /// <param name="orderingator"></param>
        /// <param name="autodistinct"></param>
        /// <returns></returns>
        public static string ToStringGroupedNice<T>(this IEnumerable<T> lst, Func<T, string> stringinator, Func<T, int> orderingator, bool mergeSuccessive) {
            return ToStringGroupedNice(lst, stringinator, orderingator, ", ", mergeSuccessive);
        }

        /// <summary>
        /// Creates a grouped list of words out of a list of words
        /// enumerable(
        ///     <object0:staff, position:2>
        ///     <object1:waiter, position:1>
        ///     <object2:waiter, position:1>
        ///     <object3:boss, position:0>
        /// ) %key=x=>x.position #strinanator=x=>x.string, 
        ///        => "boss, 2x waiter, staff"
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <param name="stringinator"></param>
        /// <param name="orderingator"></param>
        /// <param name="separator"></param>
        /// <param name="mergeSuccessive"></param>
        /// <returns></returns>
        public static string ToStringGroupedNice<T>(this IEnumerable<T> lst, Func<T, string> stringinator, Func<T, int> orderingator, string separator, bool mergeSuccessive) {


            //create a list that contains the objects with the correct NICE string
            List<NicedStrings> nicedStrings = new List<NicedStrings>();
            foreach (T item in lst) {
                nicedStrings.Add(
                    new NicedStrings() { 
                        StringValue = stringinator(item), 
                        Ordering = orderingator(item) 
                    }
                );
            }

            //just choose the min ordering with each group. no biggie.
            var items = from a in
                            (from str in nicedStrings
                             group str by str.StringValue into g
                             select new { g, ordering = g.Min(x => x.Ordering) })
                        orderby a.ordering
                        select new { @group = a.g, ordering = a.ordering };

            bool m = items.Select(x => x.ordering).IsSuccessive();
            int count = items.Count();

            string result;

            if (count == 0) {
                result = "";
            } else if (count == 1 || mergeSuccessive == false || !m) {

                List<string> itemz = new List<string>();
                foreach (var x in items) {
                    int iCount = x.group.Count();
                    string prefix = "";
                    if (iCount > 1) prefix = "" + iCount + "x ";
                    itemz.Add(prefix + x.group.Key);
                }
                result = String.Join(separator, itemz);

            } else {
                result = items.First().group.Key + " - " + items.Last().group.Key;
            }

            return result;
        }

        public static bool IsSuccessive(this IEnumerable<int> lst) {
            var lwithoutdupes = lst.OrderBy(x => x).ToList().RemoveDuplicates();
            if (lwithoutdupes.Count == 0) return true;
            return (lwithoutdupes.Last() - lwithoutdupes.First()) == (lwithoutdupes.Count - 1);            
        }

        private class NicedStrings { public string StringValue { get; set; } public int Ordering { get; set; } }

        /// <summary>
        /// E.g. of usage: var furi = lstAtomicWords.MostFrequent(x=>x.furigana);
        /// </summary>
        /// <typeparam name="X"></typeparam>
        /// <param name="lst"></param>
        /// <returns></returns>
        public static X MostFrequent<X>(this IEnumerable<X> lst, bool ignoreNulls = false) where X : class {
            return MostFrequent<X, X>(lst, x => x, ignoreNulls);
        }

        /// <summary>
        /// X = object, Y = object value -- selector gets the object value that is compared -&gt; returns the object value that occurs most frequently.
        /// E.g. of usage: var furi = lstAtomicWords.MostFrequent(x=>x.furigana);
        /// </summary>
        public static Y MostFrequent<X, Y>(this IEnumerable<X> lst, Func<X, Y> selector, bool ignoreNulls = false) where X : class where Y : class {

            if (ignoreNulls) {
                return lst.GroupBy(selector).OrderByDescending(g => g.Count()).FirstOrDefault(g => g.Key != null).IfNotNull(g => g.Key);
            } else {
                return lst.GroupBy(selector).OrderByDescending(g => g.Count()).FirstOrDefault().IfNotNull(g => g.Key);
            }
        }

        /// <summary>
        /// See MostFrequent.
        /// </summary>
        public static X LeastFrequent<X>(this IEnumerable<X> lst) where X : class {
            return LeastFrequent<X, X>(lst, x => x);
        }

        /// <summary>
        /// See MostFrequent.
        /// </summary>
        public static Y LeastFrequent<X, Y>(this IEnumerable<X> lst, Func<X, Y> selector) where X : class where Y : class {
            return lst.GroupBy(selector).OrderBy(g => g.Count()).FirstOrDefault().IfNotNull(g => g.Key);
        }

        /// <summary>
        /// Returns the enumerable itself if it already is a list, else a new list with its items.
        /// Returns an empty list if the enumerable is null.
        /// </summary>
        public static IList<T> ToListIfNotYet<T>(this IEnumerable<T> lst) {
            if (lst == null) return new List<T>();
            if (lst is IList<T>) return (IList<T>)lst;
            return lst.ToList();
        }

        /// <summary>
        /// Returns null if the list has no items, else the list itself
        /// </summary>
        public static IList<T> ToNullIfEmpty<T>(this IList<T> lst) {
            if (lst == null || lst.Count > 0) return lst;
            return null;
        }

        /// <summary>
        /// Returns null if the collection has no items, else the collection itself
        /// </summary>
        public static ICollection<T> ToNullIfEmpty<T>(this ICollection<T> lst) {
            if (lst == null || lst.Count > 0) return lst;
            return null;
        }

        /// <summary>
        /// Trims every string of the enumerable
        /// </summary>
        public static IList<string> Trim(this IEnumerable<string> lst) {
            if (lst == null) return null;
            return lst.Select(e => e.Trim()).ToList();
        }

        /// <summary>
        /// Pairs every item of las with itself and with every item of lbs that is not equal to it
        /// </summary>
        public static IList<Tuple<T, T>> CartesianProduct<T>(this IEnumerable<T> las, IEnumerable<T> lbs) {
            var result = new List<Tuple<T, T>>();
            foreach (T a in las) {
                result.Add(new Tuple<T, T>(a, a));
                foreach (T b in lbs) {
                    if (!a.SafeEquals(b)) result.Add(new Tuple<T, T>(a, b));
                }
            }
            return result;
        }

        /// <summary>
        /// Builds every combination taking one item out of each sequence. Null sequences are ignored.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(this IEnumerable<IEnumerable<T>> sequences) {
            sequences = sequences.NotNull().ToList();
            if (sequences.Count() < 1) return sequences;

            IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };
            return sequences.Aggregate(emptyProduct, (accumulator, sequence) =>
                from accseq in accumulator
                from item in sequence
                select accseq.Concat(new[] { item }));
        }

        /// <summary>
        /// Returns the value of the key or the default if the key doesn't exist
        /// </summary>
        public static VT TryGetValue<KT, VT>(this IDictionary<KT, VT> dict, KT key) {
            VT value;
            dict.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Returns the value of the key. If the key doesn't exist, the value is built and stored first.
        /// </summary>
        public static VT TryGetOrSetValue<KT, VT>(this IDictionary<KT, VT> dict, KT key, Func<KT, VT> builder) {
            VT value;
            if (!dict.TryGetValue(key, out value)) {
                value = builder(key);
                dict[key] = value;
            }
            return value;
        }

        /// <summary>
        /// Returns a new list without duplicates, keeping the original order
        /// </summary>
        public static List<T> RemoveDuplicates<T>(this IList<T> lst) {
            var result = new List<T>();
            foreach (T item in lst) {
                if (!result.Contains(item)) result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Returns a new list without duplicates ignoring the case, keeping the original order
        /// </summary>
        public static List<string> RemoveDuplicatesCaseInsensitive(this IList<string> lst) {
            var result = new List<string>();
            foreach (string item in lst) {
                if (!result.Any(x => String.Compare(x, item, true) == 0)) result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Returns the value of the key. If the key doesn't exist, newValue is stored and returned.
        /// </summary>
        public static VT GetOrAdd<KT, VT>(this Dictionary<KT, VT> dict, KT key, VT newValue) {
            VT value;
            if (dict.TryGetValue(key, out value)) return value;
            dict[key] = newValue;
            return newValue;
        }

        public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, bool order = false) {
            return ToCommaSeparatedList(objects, null, ",", order, false);
        }

        public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, Func<T, string> stringifier, bool order = false) {
            return ToCommaSeparatedList(objects, stringifier, ",", order, false);
        }

        public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, string separator, bool order = false) {
            return ToCommaSeparatedList(objects, null, separator, order, false);
        }

        /// <summary>
        /// Joins the objects into a single string, optionally ordered and without duplicates
        /// </summary>
        public static string ToCommaSeparatedList<T>(this IEnumerable<T> objects, Func<T, string> stringifier, string separator, bool order = false, bool distinct = false) {
            if (objects == null) return "";

            IEnumerable<string> strings;
            if (stringifier == null && objects is IEnumerable<string>) {
                strings = (IEnumerable<string>)objects;
            } else {
                if (stringifier == null) stringifier = o => o.ToString();
                strings = objects.Select(stringifier);
            }

            if (distinct) strings = strings.Distinct();

            if (order) return String.Join(separator, strings.OrderBy(x => x));
            return String.Join(separator, strings);
        }

        private static string DefaultStringifier<T>(T o) {
            if (o == null) return null;
            return o.ToString();
        }

        /// <summary>
        /// Joins equal objects into groups, most frequent first, e.g. "3x apple, pear"
        /// </summary>
        public static string ToCommaSeparatedListGrouped<T>(this IEnumerable<T> objects, bool withAmounts = true, Func<T, string> stringifier = null, string separator = ", ") {
            if (objects == null) return "";

            IEnumerable<string> strings;
            if (stringifier == null && objects is IEnumerable<string>) {
                strings = (IEnumerable<string>)objects;
            } else {
                if (stringifier == null) stringifier = DefaultStringifier;
                strings = objects.Select(stringifier);
            }

            var groups = strings.GroupBy(s => s).OrderByDescending(g => g.Count());

            if (!withAmounts) throw new NotSupportedException();

            string result = null;
            foreach (var g in groups) {
                int amount = g.Count();
                if (result != null) result += separator;
                if (amount == 1) result += g.Key;
                else result = result + amount + "x " + g.Key;
            }

            return result;
        }

        /// <summary>
        /// Checks whenever an element already exists, before adding
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <param name="newObject"></param>
        /// <returns></returns>
        public static bool AddNoDuplicate<T>(this ICollection<T> lst, T newObject) {
            if (lst.Contains(newObject) == false) {
                lst.Add(newObject);
                return true;
            } else return false;
        }

        public static bool AddNoDuplicate<T>(this ICollection<T> lst, T newObject, Func<T, T, bool> duplicateComparer) {
            if (lst.Any(oldObject => duplicateComparer(oldObject, newObject)) == false) {
                lst.Add(newObject);
                return true;
            } else return false;
        }

        public static void AddRangeNoDuplicates<T>(this ICollection<T> lst, IEnumerable<T> newObjects) {
            if (newObjects == null) return;
            foreach (T newObject in newObjects) {
                if (lst.Contains(newObject) == false) lst.Add(newObject);
            }
        }

        public static void AddRangeNoDuplicates<T>(this ICollection<T> lst, IEnumerable<T> newObjects, Func<T, T, bool> duplicateComparer) {
            if (newObjects == null) return;
            foreach (T newObject in newObjects) {
                if (lst.Any(oldObject => duplicateComparer(oldObject, newObject)) == false) lst.Add(newObject);            
            }
        }

        public static void AddRange<T>(this ICollection<T> lst, IEnumerable<T> newObjects) {
            if (newObjects == null) return; //it won't fail if somebody passes null accidentially
            foreach (T newObject in newObjects) lst.Add(newObject);
        }

        /// <summary>
        /// Removes elements from the list that exist in "toSubstract"
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <param name="toSubstract"></param>
        /// <returns></returns>
        public static void RemoveSubtract<T>(this IList<T> lst, IEnumerable<T> toRemove) {
            foreach (T item in toRemove) lst.Remove(item);
        }

        /// <summary>
        /// Are list1 and list2 essentially equal in content? Does not mean they are equal! If you don't want to run ToLists yourself, call this function instead.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static bool HasSameElementsAs<T>(this IEnumerable<T> list1, IEnumerable<T> list2) {
            if (list1 == null) return (list2 == null || list2.Any() == false);
            if (list2 == null) return !list1.Any();
            
            return HasSameElementsAs(list1.ToListIfNotYet(), list2.ToListIfNotYet());
        }

        /// <summary>
        /// Are list1 and list2 essentially equal in content? Does not mean they are equal!
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static bool HasSameElementsAs<T>(this IList<T> list1, IList<T> list2) {
            if (list1 == null) return (list2 == null || list2.Any() == false);
            if (list2 == null) return !list1.Any();

            if (list1.Count != list2.Count) return false;

            foreach (T item1 in list1) {
                if (list2.Contains(item1) == false) return false;
            }

            return true;
        }

        public static bool HasSameElementsAs<T>(this IList<T> list1, IList<T> list2, Func<T, T, bool> comparer) {

            if (list1.Count != list2.Count) return false;

            foreach (T item1 in list1) {
                if (list2.Any(item2 => comparer(item1, item2)) == false) return false;
            }

            return true;
        }

        /// <summary>
        /// Deep comparison between list1 and list2 ignoring any case sensitivity issues
        /// </summary>
        public static bool HasSameElementsAsCaseInsensitive(this IList<string> list1, IList<string> list2) {

            if (list1.Count != list2.Count) return false;

            foreach (string item1 in list1) {

                bool found = false;

                foreach (string item2 in list2) {
                    if (String.Compare(item1, item2, true) == 0) {
                        found = true;
                        break;
                    }
                }

                if (!found) return false;
            }

            return true;
        }

        /// <summary>
        /// Similar to LINQElementAt but with null safety
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <returns></returns>
        public static T NthOrDefault<T>(this IEnumerable<T> lst, int nr) {
            if (lst == null) return default(T);
            return lst.Skip(nr).FirstOrDefault();
        }

        public static string SafeGet(this IDictionary<string, string> dict, string name) {
            if (dict == null) return null;
            return dict.FirstOrDefault(p => p.Key.EqualsCaseInsensitive(name)).Value;
        }

        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> lst) where T : class {
            return lst.Where(e => e != null);
        }

        public static IEnumerable<string> NotNullOrWhitespace(this IEnumerable<string> lst) {
            return lst.Where(e => !e.IsNullOrWhitespace());
        }

        /// <summary>
        /// Removes any amount of an element that is in the collection
        /// </summary>
        /// <returns>The amount of elements that were removed</returns>
        public static int RemoveAll<T>(this ICollection<T> list, T toRemove) {
            int count = 0;

            while (list.Remove(toRemove)) count++;
            
            return count;
        }

        /// <summary>
        /// Removes everything from this collection that is in "toRemove"
        /// </summary>
        /// <returns>The amount of elements that were removed</returns>
        public static int RemoveAll<T>(this ICollection<T> list, IEnumerable<T> toRemove) {
            int count = 0;

            foreach (T o in toRemove.ToListIfNotYet()) {
                if (list.Remove(o)) count++;
            }

            return count;
        }

        public static int RemoveAll<T>(this ICollection<T> list, Func<T, bool> predicate) {
            var l = (from x in list where predicate.Invoke(x) select x).ToList<T>();
            foreach (T x in l) list.Remove(x);
            return l.Count;
        }

        public static int RemoveAll<KT, VT>(this IDictionary<KT, VT> list, Func<KT, VT, bool> predicate) {
            var l = (from x in list where predicate.Invoke(x.Key, x.Value) select x).ToList<KeyValuePair<KT, VT>>();
            foreach (KeyValuePair<KT, VT> x in l) list.Remove(x);
            return l.Count;
        }

        /// <summary>
        /// Do(x=>x.Name.StartsWith("x")), then there is Call and Assert :)
        /// </summary>
        /// <typeparam name="TInput"></typeparam>
        /// <param name="o"></param>
        /// <param name="action"></param>
        /// <param name="defaultIfNull"></param>
        /// <returns></returns>
        public static bool Fulfills<TInput>(this TInput o, Func<TInput, bool> evaluator, bool defaultIfNull = false)
            where TInput : class {
            if (o == null) return defaultIfNull;
            return evaluator(o);
        }

        /// <summary>
        /// Allows accessing members deeper in class hierarchies without knowing whether or not
        /// a reference inbetween is null. If one reference in-between is null then this function
        /// will return null, too.
        /// 
        /// Implemented in a way that does not loose intellisense even for the returned types (which would be lost for methods using dynamics)
        /// </summary>
        /// <typeparam name="TIn">The type of the object whose properties or methods etc. we want access of</typeparam>
        /// <typeparam name="TOut">The type of what is returned by that property or method</typeparam>
        /// <param name="obj">The object whose properties or methods etc. we want access of</param>
        /// <param name="memberAction">The method (or property) of the object to call</param>
        /// <returns>The type returned by the called method or property</returns>
        public static TOut NullSafe<TIn, TOut>(this TIn obj, Func<TIn, TOut> memberAction)
            where TIn : class
            where TOut : class {

            return obj == null ? null : memberAction(obj);    
        }

        /// <summary>
        /// Saves the image into a new stream in the given format
        /// </summary>
        /// <param name="image"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static Stream ToStream(this Image image, ImageFormat format) {
            var ms = new MemoryStream();
            image.Save(ms, format);
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Area in square pixels
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static int GetArea(this Size s) {
            return s.Height * s.Width;
        }

        public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute {
            var type = enumVal.GetType();
            MemberInfo[] memInfo = type.GetMember(enumVal.ToString());
            if (memInfo.Length == 0) return null;
            object[] attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }

        /// <summary>
        /// Null-Safe, Error-Tolerant Substring method
        /// </summary>
        /// <param name="s"></param>
        /// <param name="from"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static string SubstringSafe(this string s, int from, int len = System.Int32.MaxValue) {
            if (s == null) return "";
            if (s.Length <= from) return ""; //not "return s"
            return s.Substring(from, Math.Min(len, s.Length - from));
        }

        [DebuggerStepThrough]
        public static string Truncate(this string s, int maxLength) {
            return s.Truncate(maxLength, true);
        }

        [DebuggerStepThrough]
        public static string Truncate(this string s, int maxLength, bool withEllipsis) {
            return s.Truncate(maxLength, withEllipsis, "...");
        }

        [DebuggerStepThrough]
        public static string Truncate(this string s, int maxLength, bool withEllipsis, string ellipsis) {
            if (s == null) return "";
            if (s.Length <= maxLength) return s;

            if (withEllipsis) {
                s = s.Substring(0, maxLength - ellipsis.Length);
                s += ellipsis;
            } else {
                s = s.Substring(0, maxLength);
            }

            return s;
        }

        /// <summary>
        /// Normally used with chars greater than 3bytesize such as chinese characters
        /// </summary>
        /// <param name="s"></param>
        /// <param name="chars"></param>
        /// <returns></returns>
        public static string RemoveInnerDuplicates(this string s, params char[] chars) {
            return s.RemoveInnerDuplicates(chars.Select(c => c.ToString()).ToArray());
        }

        public static string RemoveInnerDuplicates(this string s, params string[] chars) {
            foreach (string c in chars) {
                while (true) {
                    int len = s.Length;
                    s = s.Replace(c + c, c);
                    if (s.Length == len) break;
                }
            }

            return s;
        }

        /// <summary>
        /// Append the + sign to doubles as well. By default this isn't done.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static string ToStringWithSign(this double d) {
            string result = d.ToString();
            if (d < 0) return result;
            return "+" + result;
        }

        [DebuggerStepThrough]
        public static string TrimOrNullIfWhitespace(this string a) {
            if (String.IsNullOrWhiteSpace(a)) return null;
            return a.Trim();
        }

        [DebuggerStepThrough]
        public static string NullIfWhitespace(this string a) {
            if (String.IsNullOrWhiteSpace(a)) return null;
            return a;
        }

        [DebuggerStepThrough]
        public static bool IsNullOrWhitespace(this string a) {
            if (String.IsNullOrEmpty(a)) return true;
            return a.Trim() == "";
        }

        [DebuggerStepThrough]
        public static bool IsNullOrWhitespace(this string a, bool ignoreControlCharsLikeNewlines) {
            if (String.IsNullOrEmpty(a)) return true;

            if (ignoreControlCharsLikeNewlines) {
                a = a.Replace("\r", "");
                a = a.Replace("\n", "");
                a = a.Replace(((char)7).ToString(), "");
            }

            return a.Trim() == "";                
        }

        [DebuggerStepThrough]
        public static bool EqualsCaseInsensitive(this string a, string b) {
            if (a == null) return b == null;
            return a.Equals(b, StringComparison.InvariantCultureIgnoreCase);
        }

        [DebuggerStepThrough]
        public static bool EqualsTolerant(this string a, string b) {
            var aa = MakeTolerant(a);
            var bb = MakeTolerant(b);
            return aa.Equals(bb, StringComparison.InvariantCultureIgnoreCase);
        }

        private static string MakeTolerant(string s) {
            return Regex.Replace(s, "[^A-Za-z0-9]+", "");
        }

        [DebuggerStepThrough]
        public static bool ContainsCaseInsensitive(this string haystack, string needle) {
            return haystack.IndexOf(needle, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        [DebuggerStepThrough]
        public static bool ContainsAnyOf(this string haystack, params string [] needles) {
            return ContainsAnyOf(haystack, false, needles); 
        }
 
        [DebuggerStepThrough]
        public static bool ContainsAnyOf(this string haystack, bool caseInsensitive, params string [] needles) {
            return ReallyContainsAnyOf(haystack, caseInsensitive, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAnyOf(this string haystack, IEnumerable<string> needles) {
            return ContainsAnyOf(haystack, false, needles);
        }
 
        [DebuggerStepThrough]
        public static bool ContainsAnyOf(this string haystack, bool caseInsensitive, IEnumerable<string> needles) {
            return ReallyContainsAnyOf(haystack, caseInsensitive, needles);
        }

        private static bool ReallyContainsAnyOf(string haystack, bool caseInsensitive, IEnumerable<string> needles) {
            if (!needles.Any()) return true;
            if (caseInsensitive) return needles.Any(needle => haystack.ContainsCaseInsensitive(needle));
            return needles.Any(needle => haystack.Contains(needle));            
        }

        [DebuggerStepThrough]
        public static bool ContainsAllOf(this string haystack, params string[] needles) {
            return ContainsAllOf(haystack, false, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAllOf(this string haystack, bool caseInsensitive, params string[] needles) {
            return ReallyContainsAllOf(haystack, caseInsensitive, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAllOf(this string haystack, IEnumerable<string> needles) {
            return ContainsAllOf(haystack, false, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAllOf(this string haystack, bool caseInsensitive, IEnumerable<string> needles) {
            return ReallyContainsAllOf(haystack, caseInsensitive, needles);
        }

        private static bool ReallyContainsAllOf(string haystack, bool caseInsensitive, IEnumerable<string> needles) {
            if (!needles.Any()) return true;
            if (caseInsensitive) return needles.All(needle => haystack.ContainsCaseInsensitive(needle));
            return needles.All(needle => haystack.Contains(needle));
        }

        /// <summary>
        /// Counts how often the given character occurs in the string
        /// </summary>
        /// <param name="input"></param>
        /// <param name="charToCount"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static int Count(this string input, char charToCount) {
            if (input == null) return 0;
            int result = 0;
            foreach (char c in input) {
                if (c == charToCount) result++;
            }
            return result;
        }

        /// <summary>
        /// Sort of C-STYLE strstr translator. Translates every symbol in "from" to "to".
        /// </summary>
        /// <param name="input"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        [DebuggerStepThrough]
        public static string Translate(this string input, string from, char to) {
            StringBuilder result = new StringBuilder();
            
            foreach (char i in input) {
                int n = from.IndexOf(i);
                if (n < 0) result.Append(i);
                else result.Append(to);
            }

            return result.ToString();
        }

        [DebuggerStepThrough]
        public static string Translate(this string input, string from, string to, bool caseInsensitive = false) {
            if (caseInsensitive) from = from.ToUpper();
            StringBuilder result = new StringBuilder();

            foreach (char ii in input) {
                char i = (caseInsensitive ? Char.ToUpper(ii) : ii);
                int n = from.IndexOf(i);
                if (n < 0) result.Append(ii);
                else {
                    if (n >= to.Length) n = to.Length - 1;
                    result.Append(to[n]);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns the start string up to the given end character.
        /// If the given end character cannot be found, returns the original string.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static string GetStartUpTo(this string input, string end) {
            int pos = input.IndexOf(end);
            if (pos < 0) return input;
            return input.Substring(0, pos);
        }

        public static string LimitLength(this string s, int maxLength) {
            if (s == null) return s;
            return s.Substring(0, Math.Min(s.Length, maxLength));
        }

        public static string FlattenMultilines(this string s) {
            if (s == null) return null;
            s = s.Replace("\r\n", "\n");
            s = s.Replace("\n\r", "\n");
            s = s.Replace("\n", ",");
            return s;
        }

        public static string TrimFull(this string s) {
            if (s == null) return "";

            //remove whitespace(not newlines) before and after each line
            s = Regex.Replace(s, @"[ \t]+$", "", RegexOptions.Multiline);
            s = Regex.Replace(s, @"^[ \t]+", "", RegexOptions.Multiline);
            s = Regex.Replace(s, @"[\t ]+", " ", RegexOptions.Multiline);

            return s;
        }

        /// <summary>
        /// Splits the string into lines no matter what the original line separator were.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="charsInterpretedAsNewline"></param>
        /// <returns></returns>
        public static string[] SplitIntoLines(this string s, params string[] charsInterpretedAsNewline) {
            if (charsInterpretedAsNewline.Length == 0)
                charsInterpretedAsNewline = new[] { "\r" };

            if (s == null) return new string[] { "" };

            foreach (string c in charsInterpretedAsNewline)
                s = s.Replace(c, "\n");

            s = RemoveUselessNewlines(s);
            s = EnsureNoCarriageReturn(s);

            return s.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string ToUpperIfNotNull(this string s) {
            if (s == null) return null;
            return s.ToUpperInvariant();
        }

        public static string ToLowerIfNotNull(this string s) {
            if (s == null) return null;
            return s.ToLowerInvariant();
        }

        public static string[] SplitCSV(this string s) {
            if (s == null) return new string[] { };
            var lines = s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return lines.Select(l => l.Trim()).ToArray();
        }

        public static string[] SplitCSV(this string s, string separator) {
            if (s == null) return new string[] { };
            var lines = s.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
            return lines.Select(l => l.Trim()).ToArray();
        }

        /// <summary>
        /// Removes any whitespace and newlines from the start and the end of the string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string TrimWithNewlines(this string s) {
            s = EnsureNoCarriageReturn(s);
            s = Regex.Replace(s, @"^[\s\r\n]+", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"[\s\r\n]+$", "", RegexOptions.Singleline);
            return s;
        }


        /// <summary>
        /// Removes multiple newlines from the string, only leaving one.
        /// Also removes any whitespace and newlines from the start and the end of the string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string RemoveUselessBlanks(this string s) {
            s = EnsureNoCarriageReturn(s);
            s = Regex.Replace(s, @"^[\s\r\n]+", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"[\s\r\n]+$", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"[\n]{2,}", "\n", RegexOptions.Singleline);

            return s;
        }

        /// <summary>
        /// Removes multiple newlines from the string, only leaving one.
        /// Also removes any newlines from the start and the end of the string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string RemoveUselessNewlines(this string s) {
            s = EnsureNoCarriageReturn(s);
            s = Regex.Replace(s, @"^[\r\n]+", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"[\r\n]+$", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"[\n]{2,}", "\n", RegexOptions.Singleline);

            return s;
        }

        /// <summary>
        /// Removes newlines from the start and the end of the string and
        /// collapses multiple newlines into one. \t and ' ' are kept.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string RemoveBlanksStartAndEndOfLines(this string s) {
            s = EnsureNoCarriageReturn(s);
            s = Regex.Replace(s, @"^[\r\n]+", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"[\r\n]+$", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"[\n]{2,}", "\n", RegexOptions.Singleline);

            return s;
        }

        public static string EnsureNoCarriageReturn(this string t) {
            if (t == null) return "";
            return t.Replace("\r\n", "\n").Replace("\r", "\n");
        }

        public static string EnsureCarriageReturn(this string t, bool emptyIfNull=true) {
            if (t == null) return (emptyIfNull ? "" : null);
            t = t.Replace("\r\n", "\n"); t = t.Replace("\r", "\n"); t = t.Replace("\n", "\r\n");
            return t;
        }

        public static string Shorten(this string t, bool flatten, int maxLength) {
            if (t == null) return "";
            t = t.TrimFull();
            t = t.RemoveUselessNewlines();
            t = t.EnsureNoCarriageReturn();
            if (flatten) t = t.Replace("\n", ", ");
            else {
                if (t.Contains("\n")) t = t.Substring(0, t.IndexOf("\n"));
            }
            return t.Substring(0, Math.Min(t.Length, maxLength));
        }

        /// <summary>
        /// Returns a single "-" if the string is null or ''. Else returns the string.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string DashIfEmpty(this string s) {
            return (s == null || s == "") ? "-" : s;
        }

        /// <summary>
        /// Returns the string unless it's null, empty or whitespace.
        /// Else returns the alternative.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="alternative"></param>
        /// <returns></returns>
        public static string IfNullOrWhitespace(this string s, string alternative) {
            return s.IsNullOrWhitespace() ? alternative : s;
        }

        /// <summary>
        /// Removes blanks and tabs only! \n and \r will be kept
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string RemoveAnyBlanks(this string text) {
            return text.Replace(" ", "").Replace("\t", "");
        }

        public static string RemoveStartOrEndIfExists(this string text, string start, bool multiple = false) {
            text = text.RemoveStartIfExists(start, multiple);
            text = text.RemoveEndIfExists(start, multiple);
            return text;
        }

        public static string RemoveStartIfExists(this string text, string start, bool multiple = false) {

            while (text.StartsWith(start)) {

                text = text.Substring(start.Length);
                if (!multiple) break;

            }

            return text;
        }

        public static string RemoveEndIfExists(this string text, string end, bool multiple = false) {

            while (text.EndsWith(end)) {

                text = text.Substring(0, text.Length - end.Length);
                if (!multiple) break;

            }

            return text;
        }

        /// <summary>
        /// Removes those characters, returns the remaining text
        /// 
        /// </summary>
        public static string RemoveAnyOf(this string text, params char[] toRemove) {

            return text.RemoveAnyOf(toRemove.AsEnumerable());
        }

        /// <summary>
        /// Removes those characters, returns the remaining text
        /// 
        /// In all cases, the resulting string will only contain characters that were not passed to the function as "toRemove"
        /// </summary>
        public static string RemoveAnyOf(this string text, IEnumerable<char> toRemove) {
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
                if (!toRemove.Contains(c)) result.Append(c);

            return result.ToString();
        }

        /// <summary>
        /// Removes every occurance of the supplied sequences, returns the remaining text trimmed.
        /// </summary>
        public static string RemoveAnyOf(this string text, params string[] toRemove) {
            foreach (string t in toRemove) {
                text = text.Replace(t, "");
            }

            return text.Trim();            
        }

        public static string RemoveAnyOf(this string text, bool caseInsensitive, params string[] toRemove) {

            if (!caseInsensitive) return text.RemoveAnyOf(toRemove);
            foreach (string t in toRemove) {
                text = text.ReplaceCI(t, "");
            }

            return text;
        }

        public static string RemoveAnyOf(this string text, bool caseInsensitive, bool regexes, params string[] toRemoveRegexes) {
            return text.RemoveAnyOf(caseInsensitive, regexes, false, toRemoveRegexes);
        }

        public static string RemoveAnyOf(this string text, bool caseInsensitive, bool regexes, bool fullWords, params string[] toRemoveRegexes) {

            if (!regexes) {

                if (fullWords) throw new NotSupportedException();
                return text.RemoveAnyOf(caseInsensitive, toRemoveRegexes);

            } else {

                foreach (string t in toRemoveRegexes) {

                    string regex = t;
                    if (fullWords) regex = @"\b" + regex + @"\b";

                    text = Regex.Replace(text, regex, "", caseInsensitive ? RegexOptions.IgnoreCase : RegexOptions.None);

                }

                return text;
            }

        }


        public static string ReplaceCI(this string text, string oldValue, string newValue)
        {
          
            StringBuilder result = new StringBuilder();
            int pos = 0;

            for (int i = text.IndexOf(oldValue, StringComparison.OrdinalIgnoreCase); i != -1; i = text.IndexOf(oldValue, i, StringComparison.OrdinalIgnoreCase))
            {
                result.Append(text.Substring(pos, i - pos));
                result.Append(newValue);
                i += oldValue.Length;
                pos = i;
            }
            result.Append(text.Substring(pos));
            return result.ToString();
        }

        /// <summary>
        /// Converts a string into a byte array out of a byte-one-byte representation (so each two chars make one byte for example).
        /// Ignores the characters ' ' and '-'.
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public static byte[] HexStringToBytes(this string hex) {
            hex = hex.RemoveAnyOf(' ', '-');
            return (from x in Enumerable.Range(0, hex.Length)
                    where x % 2 == 0
                    select Convert.ToByte(hex.Substring(x, 2), 16))
                   .ToArray<byte>();
        }

        /// <summary>
        /// Converts a byte array into a hex string (in form of bytes separated by a whitespace)
        /// </summary>
        /// <param name="ba">A byte array</param>
        /// <returns></returns>
        public static string ToHexString(this byte[] ba) {
            string hex = BitConverter.ToString(ba);
            return hex.Replace("-", " ");
        }

        /// <summary>
        /// Converts the Exception and by default all of its inner exceptions into a readable string.
        /// That string can be quite long and should only seldom be printed, e.g. only in Debug-mode.
        /// </summary>
        public static string FlatMessage(this Exception ex) {
            if (ex == null) return null;
            string msg = null;
            do {
                msg += ex.Message + "\n";
                ex = ex.InnerException;
            } while (ex != null);
            return msg;
        }

 
    }
}
