/*
 * Extension methods used across the code: null-tolerant wrappers that return a fallback instead of
 * throwing, guards that throw with the calling method's name, attribute lookups on enum values,
 * types and properties, and small conversions for points, images, stack traces and byte arrays.
 * Several helpers build on one another, for example the predicate form of HasAttribute feeds the
 * enum attribute lookup through If, and the Type form defers to the TypeInfo form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using static IXNODEX.Helper;
using log4net;

namespace IXNODEX
{
	public static class ExtensionsBase
	{
		public static bool ApproximateEquals(this double a, double b) => Helper.HelperDouble.ApproximateEquals(a, b);
		public static string PrependZeros(this int number, int desiredLength) => Helper.Numbers.PrependZeros(number, desiredLength);

		/// <summary>
		/// All four comparisons are strict, so points on any edge count as outside: with rc at
		/// (0,0) sized 10x10, (5,5) is inside but (0,5) and (10,5) are not.
		/// </summary>
		public static bool InRect(this Point p, Rectangle rc)
		{
			if (p.X > rc.Left
					&& p.X < rc.Right
					&& p.Y > rc.Top
					&& p.Y < rc.Bottom
			) return true;

			return false;
		}
		
		public static T ThrowIfNull<T>(this T value)
			where T : class
		{
			if (value == null)
			{
				// Frame 1 is the method that called ThrowIfNull, so the message names the place
				// where the null turned up rather than this helper.
				var mi = new System.Diagnostics.StackFrame(1).GetMethod();
				throw new ArgumentNullException(String.Format("unexpected null in {0}", mi.DeclaringType.FullName + " : " + mi.ToString()));
			}
			else
				return value;
		}

		public static T ThrowIfNull<T>(this T value, string variableName)
			where T : class
		{
			if (value == null)
			{
				var mi = new System.Diagnostics.StackFrame(1).GetMethod();
				throw new ArgumentNullException(String.Format("{0} is null in {1}", variableName, mi.DeclaringType.FullName + " : " + mi.ToString()));
			}
			else
				return value;
		}

		public static DateTime ValueOrThrow(this DateTime? nv, string messageIfNull)
		{
			if (!nv.HasValue)
			{
				var mi = new System.Diagnostics.StackFrame(1).GetMethod();
				// The format puts the calling method ({1}) before the supplied message ({0}).
				throw new ArgumentNullException(String.Format("Nullable is null in {1}: {0}", messageIfNull, mi.DeclaringType.FullName + " : " + mi.ToString()));
			}
			else
				return nv.Value;
		}

		public static string ToStringSafe(this object o, string defaultIfNull = null)
		{
			if (o == null)
				return defaultIfNull;
			return o.ToString();
		}

		public static TResult IfNotNull<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator, TResult defaultIfNull = default(TResult))
			where TInput : class
		{
			if (o == null)
				return defaultIfNull;
			return evaluator(o);
		}
		
		// cannot declare without _ here
		// because extension methods get priority
		// apparently :(
		public static TResult IfNotNull_<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator, TResult defaultIfNull = default(TResult))
			where TInput : class
		{
			if (o == null)
				return defaultIfNull;
			return evaluator(o);
		}

		/// <summary>
		/// Returns o itself when the predicate holds and defaultIfNotTrue when it fails, so it
		/// works as a filter in a call chain.
		/// </summary>
		public static TInput If<TInput>(this TInput o, Func<TInput, bool> evaluator, TInput defaultIfNotTrue = null, TInput defaultIfNull = null)
			where TInput : class
		{
			// A null input never reaches the predicate; it yields defaultIfNull, or
			// defaultIfNotTrue when no null default is given.
			if (o == null)
				return defaultIfNull ?? defaultIfNotTrue;

			return evaluator(o) ? o : defaultIfNotTrue;
		}

		/// <summary>
		/// Mirror of If: o is kept only when the predicate is false, and defaultIfTrue replaces it
		/// otherwise.
		/// </summary>
		public static TInput Unless<TInput>(this TInput o, Func<TInput, bool> evaluator, TInput defaultIfTrue = null, TInput defaultIfNull = null)
			where TInput : class
		{
			if (o == null)
				return defaultIfNull ?? defaultIfTrue;

			return evaluator(o) ? defaultIfTrue : o;
		}
		
		public static bool Fulfills<TInput>(this TInput o, Func<TInput, bool> evaluator, bool defaultIfNull = false)
			where TInput : class
		{
			if (o == null)
				return defaultIfNull;

			return evaluator(o);
		}

		public static int SafeHash(this object o)
		{
			if (o == null)
				return 0;

			return o.GetHashCode();
		}

		public static bool SafeAny<T>(this IEnumerable<T> lst)
		{
			if (lst == null)
				return false;
			return lst.Any();
		}

		public static bool SafeAny<T>(this IEnumerable<T> lst, Func<T, bool> predicate)
		{
			if (lst == null)
				return false;
			return lst.Any(predicate);
		}
		
		public static TOut NullSafe<TIn, TOut>(this TIn obj, Func<TIn, TOut> memberAction)
			where TIn : class
			where TOut : class
			=> obj == null ? null : memberAction(obj);

		/// <summary>
		/// Runs the action for its side effect and hands back the same object, so calls can be
		/// chained; a null input skips the action.
		/// </summary>
		public static TInput Do<TInput>(this TInput o, Action<TInput> action, TInput defaultIfNull = null) where TInput : class
		{
			if (o == null)
				return defaultIfNull;

			action(o);
			return o;
		}
		
		/// <summary>
		/// The returned MemoryStream belongs to the caller; its position is reset to 0 so a reader
		/// starts at the first byte of the encoded image.
		/// </summary>
		public static Stream ToStream(this Image image, ImageFormat formaw)
		{
			var stream = new MemoryStream();
			image.Save(stream, formaw);
			stream.Position = 0;
			return stream;
		}
		
		/// <summary>
		/// Returns the size of a rectangle, i. e. heigth x width
		/// </summary>
		public static int GetArea(this Size s) => s.Height * s.Width;

		/// <summary>
		/// Gets an attribute on an enum field value
		/// </summary>
		/// <typeparam name="T">The type of the attribute you want to retrieve</typeparam>
		/// <param name="enumVal">The enum value</param>
		/// <returns>The attribute of type T that exists on the enum value</returns>
		public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
		{
			var type = enumVal.GetType();
			// The member is looked up by the value's name; a value with no single named member,
			// such as an undefined number or a flags combination, matches nothing and gives null.
			var memInfo = type.GetMember(enumVal.ToString());
			if (memInfo.Length == 0)
				return null;
			// Inherited attributes are ignored, and when several match only the first one is
			// returned.
			var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
			return (attributes.Length > 0) ? (T)attributes[0] : null;
		}

		/// <summary>
		/// Returns true if an attribute of type AttributeType is present in the enum value.
		/// </summary>
		public static bool HasAttribute<T>(this Enum enumVal) where T : System.Attribute
		{
			return enumVal.GetAttributeOfType<T>() != null;
		}

		/// <summary>
		/// Returns true if a particular attribute with certain values is present in the enum value.
		/// </summary>
		public static bool HasAttribute<T>(this Enum enumVal, Func<T, bool> predicate) where T : System.Attribute
		{
			// If returns null both for a missing attribute and for one failing the predicate, so
			// either case gives false.
			return enumVal.GetAttributeOfType<T>().If(predicate) != null;
		}
		
		/// <summary>
		/// Returns true if an attribute of type AttributeType is present in the type.
		/// </summary>
		public static bool HasAttribute<AttributeType>(this Type type, bool inherit = true)
			where AttributeType : System.Attribute
		{
			return type.GetTypeInfo().HasAttribute<AttributeType>(inherit);
		}

		public static bool HasAttribute<AttributeType>(this TypeInfo type, bool inherit = true)
			where AttributeType : System.Attribute
		{
			return type.GetCustomAttributes(typeof(AttributeType), inherit).Length > 0;
		}

		public static bool HasAttribute<AttributeType>(this PropertyInfo property, bool inherit)
			where AttributeType : System.Attribute
		{
			return property.GetCustomAttributes(typeof(AttributeType), inherit).Length > 0;
		}

		public static string ToReadableString(this StackTrace stackTrace)
		{
			var sb = new StringBuilder(256);
			var stackFrames = stackTrace.GetFrames();
			// GetFrames can return null, which the loop condition treats as an empty trace.
			for (var i = 0; stackFrames != null && i < stackFrames.Length; i++)
			{
				var sf = stackFrames[i];
				var mb = sf.GetMethod();
				var line = sf.GetFileLineNumber();
				var file = sf.GetFileName();
				var col = sf.GetFileColumnNumber();
				// Without symbol files the file name is null and line and column are 0, so only
				// the type and method names are informative.
				sb.AppendLine(string.Format("{0}:[{1},{2}], {3}.{4}", file, line, col, mb.ReflectedType != null ? mb.ReflectedType.Name : string.Empty, mb.Name));
			}
			return sb.ToString();
		}
		
		public static bool StartsWith(this byte[] haystack, byte[] needles)
		{
			if (haystack == null) throw new ArgumentNullException("Haystack is null.");
			if (needles == null) throw new ArgumentNullException("Needles is null.");
			// A shorter array cannot start with needles; an empty needles array always matches.
			if (haystack.Length < needles.Length) return false;

			for (var i = 0; i < needles.Length; i++)
				if (haystack[i] != needles[i])
					return false;

			return true;
		}
		
	}
}
