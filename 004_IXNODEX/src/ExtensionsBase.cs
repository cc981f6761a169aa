/*
 * Small stateless extension helpers used across the library: a strict point-in-rectangle test,
 * null guards that name their caller, attribute lookups on enum members and types, null-tolerant
 * wrappers, a compact stack-trace formatter and a byte-prefix test. The Type overload of
 * HasAttribute forwards to the TypeInfo overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;




namespace IXNODEX
{
    public static class ExtensionsBase
    {
        public static bool InRect(this Point p, Rectangle rc)
        {
            // All four comparisons are strict, so points on the border count as outside. For a
            // rectangle at (0,0) of size 10x10, (0,5) and (10,5) return false while (1,5) returns
            // true.
            if (p.X > rc.Left && p.X < rc.Right && p.Y > rc.Top && p.Y < rc.Bottom)
                return true;
            return false;
        }

        public static T ThrowIfNull<T>(this T value) where T : class
        {
            if (value == null)
            {
                // Frame 1 is the method that called ThrowIfNull, so the message names that
                // caller's type and signature rather than this helper.
                var stackFrame = new System.Diagnostics.StackFrame(1);
                var cm = stackFrame.GetMethod();
                throw new ArgumentNullException(
                    string.Format("unexpected null in {0}", cm.DeclaringType.FullName + " : " + cm.ToString()));
            }
            // Returning the value lets the guard sit inline, as in x = arg.ThrowIfNull().
            return value;
        }

        public static T ThrowIfNull<T>(this T value, string variableName) where T : class
        {
            if (value == null)
            {
                var stackFrame = new System.Diagnostics.StackFrame(1);
                var cm = stackFrame.GetMethod();
                throw new ArgumentNullException(string.Format("{0} is null in {1}", variableName,
                    cm.DeclaringType.FullName + " : " + cm.ToString()));
            }
            return value;
        }

        public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
        {
            var type = enumVal.GetType();
            // GetMember looks up the name that ToString returns, so enumVal must be a single
            // declared member. A combined flag value or an undefined number yields no member, and
            // null is returned.
            var memInfo = type.GetMember(enumVal.ToString());
            if (memInfo.Length == 0)
                return null;
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            // Only the first matching attribute is returned, and null when the member has none.
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }

        /// <summary>Returns true if an attribute of the given type is attached to this element.</summary>
        /// <typeparam name="AttributeType">The type of attribute to look for.</typeparam>
        /// <param name="type">This Type instance.</param>
        /// <param name="inherit">Look for inherited attributes.</param>
        /// <returns>True if such an attribute was found.</returns>
        public static bool HasAttribute<AttributeType>(this Type type, bool inherit = true)
            where AttributeType : Attribute
        { 
            return type.GetTypeInfo().HasAttribute<AttributeType>(inherit);
        }

        /// <summary>Returns true if an attribute of the given type is attached to this type info.</summary>
        /// <typeparam name="AttributeType">The type of attribute to look for.</typeparam>
        /// <param name="type">This TypeInfo instance.</param>
        /// <param name="inherit">Look for inherited attributes.</param>
        /// <returns>True if such an attribute was found.</returns>
        public static bool HasAttribute<AttributeType>(this TypeInfo type, bool inherit = true)
            where AttributeType : Attribute 
        {
            // Matches AttributeType and its subclasses; with inherit set, base classes are
            // searched as well.
            return type.GetCustomAttributes(typeof(AttributeType), inherit).Length > 0;
        }

        public static TResult IfNotNull<TInput, TResult>(this TInput o, Func<TInput, TResult> evaluator,
            TResult defaultIfNull = default(TResult))
            where TInput : class
        {
            // Example: person.IfNotNull(p => p.Name, "?") returns "?" for a null person and never
            // calls the evaluator.
            if (o == null) return defaultIfNull;
            else return evaluator(o);
        }

        public static bool SafeAny<T>(this IEnumerable<T> lst)
        {
            if (lst == null) return false;
            // A null sequence is treated as empty; otherwise Any stops at the first element.
            return lst.Any();
        }
        public static string ToReadableString(this System.Diagnostics.StackTrace stackTrace)
        {
            StringBuilder sb = new StringBuilder(256);
            System.Diagnostics.StackFrame[] stackFrames = stackTrace.GetFrames();
            for (int iStackFrameIndex = 0; iStackFrameIndex < stackFrames.Length; iStackFrameIndex++)
            {
                System.Diagnostics.StackFrame stackFrame = stackFrames[iStackFrameIndex];
                System.Reflection.MethodBase methodBase = stackFrame.GetMethod();
                // Without debug symbols the file name is null and line and column are 0, so an
                // entry reads like ":[0,0], Type.Method".
                int nLineNumber = stackFrame.GetFileLineNumber();
                String sFileName = stackFrame.GetFileName();
                int nColumnNumber = stackFrame.GetFileColumnNumber();
                // ReflectedType can be null for global or dynamic methods, which leaves the type
                // part empty before the dot.
                sb.AppendLine(string.Format("{0}:[{1},{2}], {3}.{4}", sFileName, nLineNumber, nColumnNumber, methodBase.ReflectedType != null ? methodBase.ReflectedType.Name : string.Empty, methodBase.Name));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Test if the haystack starts with all needles
        /// </summary>
        /// <param name="haystack">should contain at least the bytes from needles</param>
        public static bool StartsWith(this byte[] haystack, byte[] needles)
        {
            if (haystack == null) throw new ArgumentNullException("Haystack is null.");
            if (needles == null) throw new ArgumentNullException("Needles is null.");
            // A shorter haystack can never match, and an empty needles array matches any haystack.
            // For haystack {1,2,3}, needles {1,2} returns true, while {1,3} fails at index 1.
            if (haystack.Length < needles.Length)
                return false;

            for (var i = 0; i < needles.Length; ++i)
                if (haystack[i] != needles[i])
                    return false;

            return true;
        }
    }
}
