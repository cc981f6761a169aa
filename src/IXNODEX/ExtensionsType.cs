using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Management;
using System.Reflection;
using System.Xml.Serialization;

namespace IXNODEX
{
	public static class ExtensionsType
	{
		/// <summary>
		/// Returns true if a type is nullable (either reference or value)
		/// </summary>
		public static bool IsNullable(this Type type)
		{
			// Not a value type --> must be a reference type, which is always nullable
			if (!type.IsValueType)
				return true;

			// Value type, but nullable? Check for Nullable<> attribute
			if (Nullable.GetUnderlyingType(type) != null)
				return true;

			// Value type, not nullable
			return false;
		}
			
		/// <summary>
		/// Returns true if the two objects are equal under a == but using Equals() method.
		/// This handles null-objects properly.
		/// </summary>
		public static bool SafeEquals<T>(this T a, T b)
		{
			if (a == null) return b == null;
			return a.Equals(b);
		}

		/// <summary>
		/// Returns true if the two objects are equal under a == but using Equals() method.
		/// This handles null-objects properly.
		/// </summary>
		public static bool SafeEquals<X>(this IEquatable<X> a, IEquatable<X> b)
		{
			if (a == null) return b == null;
			return a.Equals(b);
		}

		public static int SafeCompareTo<X>(this IComparable<X> a, X b)
		{
			// nulls first, nulls are equal
			if (a == null)
			{
				if (b == null)
					return 0;
				return -100000;
			}

			return a.CompareTo(b);
		}

		public static int SafeCompareTo<X, Y>(this Nullable<X> a, Nullable<Y> b)    
			where X : struct, IComparable<Y>
			where Y : struct
		{
			// nulls first, nulls are equal
			if (!a.HasValue)
			{
				if (!b.HasValue)
					return 0;
				return -100000;
			}

			if (!b.HasValue)
				return 100000;

			return a.Value.CompareTo(b.Value);
		}







		public static object GetValueSafe(this PropertyInfo pi, object obj)
		{
			try
			{
				return pi.GetValue(obj);
			}
			catch (Exception ex)
			{
				return "Exception: " + ex.Message;
			}
		}



	}
}
