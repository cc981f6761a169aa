using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IXNODEX
{
	public static class ExtensionsString
	{

		/// <summary>
		/// More Safety: avoid Exception when this == null.
		/// </summary>
		[DebuggerStepThrough]
		public static bool EndsWithSafe(this string s, string start, StringComparison comparison = StringComparison.InvariantCulture)
		{
			if (s == null)
				return false;
			return s.EndsWith(start, comparison);
		}

		/// <summary>
		/// Trims any whitespace (newlines, tabs and spaces) at the start and end of this string.
		/// </summary>
		public static string TrimWithNewlines(this string s)
		{
			if (s == null)
				return null;

			s = s.EnsureNoCarriageReturn();
			s = s.Trim(' ', '\t', '\r','\n');
			return s;
		}

		/// <summary>
		/// Like string.Trim(), but returns null if the string is null or just whitespace.
		/// </summary>
		[DebuggerStepThrough]
		public static string TrimOrNullIfWhitespace(this string a)
		{
			if (string.IsNullOrWhiteSpace(a))
				return null;
			return a.Trim();
		}

		/// <summary>
		/// Removes newlines and tabs and spaces
		/// </summary>
		public static string TrimFull(this string s)
		{
			if (s == null)
				return "";
			s = Regex.Replace(s, @"[\t ]+$", "", RegexOptions.Multiline);
			s = Regex.Replace(s, @"^[\t ]+", "", RegexOptions.Multiline);
			s = Regex.Replace(s, @"[\t ]+", " ", RegexOptions.Multiline);
			return s;
		}

		/// <summary>
		/// More Safety: avoid Exception when this == null or length to low.
		/// </summary>
		[DebuggerStepThrough]
		public static string SubstringSafe(this string s, int from, int len = int.MaxValue)
		{
			if (s == null)
				return "";
			if (!(s.Length > from))
				return "";
			return s.Substring(from, Math.Min(len, s.Length - from));
		}

		public static string ToUpperIfNotNull(this string s)
		{
			if (s == null)
				return null;
			return s.ToUpperInvariant();
		}

		public static string ToLowerIfNotNull(this string s)
		{
			if (s == null)
				return null;
			return s.ToLowerInvariant();
		}



		[DebuggerStepThrough]
		public static bool EqualsCaseInsensitive(this string a, string b)
		{
			if (a.IsNullOrWhitespace()) {
				return b.IsNullOrWhitespace();
			}
			return a.Equals(b, StringComparison.InvariantCultureIgnoreCase);
		}


		/// <summary>
		/// Truncates a string if it is longer than <paramref name="maxLength"/> chars and adds ellipsis.
		/// </summary>
		/// <param name="maxLength">Maximum string length.</param>
		[DebuggerStepThrough]
		public static string Truncate(this string s, int maxLength)
		{
			return s.Truncate(maxLength, true);
		}

		/// <summary>
		/// Truncates a string if it is longer than <paramref name="maxLength"/> chars.
		/// </summary>
		/// <param name="maxLength">Maximum string length.</param>
		/// <param name="withEllipsis">Should ellipsis (three dots) be added to the end of the string.</param>
		[DebuggerStepThrough]
		public static string Truncate(this string s, int maxLength, bool withEllipsis)
		{
			return s.Truncate(maxLength, withEllipsis, "...");
		}

		/// <summary>
		/// Truncates a string if it is longer than <paramref name="maxLength"/> chars.
		/// </summary>
		/// <param name="maxLength">Maximum string length.</param>
		/// <param name="withEllipsis">Should ellipsis be added to the end of the string.</param>
		/// <param name="ellipsis">Ellipsis</param>
		[DebuggerStepThrough]
		public static string Truncate(this string s, int maxLength, bool withEllipsis, string ellipsis)
		{
			if (s == null)
				return "";
			if (!(s.Length > maxLength))
				return s;
			if (withEllipsis)
			{
				s = s.Substring(0, maxLength - ellipsis.Length);
				s += ellipsis;
			}
			else
				s = s.Substring(0, maxLength);
			return s;
		}

		/// <summary>
		/// More Safety: avoid Exception when this == null.
		/// </summary>
		/// <param name="a"></param>
		/// <returns>True, if the string is null or just Whitespace("	 ").</returns>
		[DebuggerStepThrough]
		public static bool IsNullOrWhitespace(this string a) {
			if (string.IsNullOrEmpty(a)) {
				// also checks a==null
				return true;
			}
			return (a.Trim()) == "";
		}

		/// <summary>
		/// Checks if the string is null or just whitespace. If yes, return alternative,
		/// otherwise return the original string.
		/// </summary>
		public static string IfNullOrWhitespace(this string s, string alternative) {
			return s.IsNullOrWhitespace() ? alternative : s;
		}

		/// <summary>
		/// Replace ignoring cases
		/// </summary>
		/// <param name="text"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		/// <returns></returns>
		public static string ReplaceCI(this string text, string oldValue, string newValue)
		{
			// http://stackoverflow.com/questions/6275980/string-replace-ignoring-case
			if (text.IsNullOrWhitespace())
				return text;

			var sb = new StringBuilder();

			var previousIndex = 0;
			var index = text.IndexOf(oldValue, StringComparison.OrdinalIgnoreCase);
			if (oldValue.Length == 0)
				return text;
			while (index != -1)
			{
				sb.Append(text.Substring(previousIndex, index - previousIndex));
				sb.Append(newValue);
				index += oldValue.Length;

				previousIndex = index;
				index = text.IndexOf(oldValue, index, StringComparison.OrdinalIgnoreCase);
			}
			sb.Append(text.Substring(previousIndex));

			return sb.ToString();
		}

		/// <summary>
		/// case insensitive
		/// </summary>
		[DebuggerStepThrough]
		public static bool ContainsCaseInsensitive(this IEnumerable<string> haystack, string needle)
		{
			// avoid exception at: haystack.Contains(needle, StringComparer.OrdinalIgnoreCase);
			if (haystack == null)
				return false;
			if (needle == null)
				throw new ArgumentNullException("needle");
			return haystack.Any(s => String.Compare(s, needle, true) == 0);
		}



		/// <summary>
		/// Makes sure carriage returns (CR) are just LF.
		/// </summary>
		public static string EnsureCarriageReturn(this string t, bool emptyIfNull = true)
		{
			if (t == null)
				return emptyIfNull ? string.Empty : null;

			t = t.Replace("\r\n", "\n");
			t = t.Replace("\r", "\n");
			t = t.Replace("\n", "\r\n");
			return t;
		}

		public static string EnsureNoCarriageReturn(this string t)
		{
			if (t == null)
				return string.Empty;
			return t.Replace("\r\n", "\n").Replace("\r", "\n");
		}


		public static List<string> SplitCSV(this string s)
		{
			if (s == null)
				return new List<string>();
			var list = s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			return list.Select(l => l.Trim()).ToList();
		}


		public static List<string> SplitCSV(this string s, string separator)
		{
			if (s == null)
				return new List<string>();
			var list = s.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
			return list.Select(l => l.Trim()).ToList();
		}



		public static string RemoveStartOrEndIfExists(this string text, string start, bool multiple = false)
		{
			text = text.RemoveStartIfExists(start, multiple);
			text = text.RemoveEndIfExists(start, multiple);
			return text;
		}

		/// <summary>
		/// Removes the start from the string if it exists there.
		/// Example: Pass "<" and the string "<asdf" results in "asdf".
		/// </summary>
		/// <param name="text"></param>
		/// <param name="start"></param>
		public static string RemoveStartIfExists(this string text, string start, bool multiple = false)
		{
			while (text.StartsWith(start)) {
				text = text.Substring(start.Length);
				if (multiple == false)
					break;
			}
			return text;
		}
		/// <summary>
		/// Removes the end from the string if it exists there.
		/// See RemoveStartIfExists!
		/// </summary>
		/// <param name="text"></param>
		/// <param name="end"></param>
		public static string RemoveEndIfExists(this string text, string end, bool multiple = false)
		{
			while (text.EndsWith(end)) {
				text = text.Substring(0, text.Length - end.Length);
				if (multiple == false)
					break;
			}
			return text;
		}

		public static string RemoveBlanksStartAndEndOfLines(this string s)
		{
			s = s.EnsureNoCarriageReturn();
			s = Regex.Replace(s, "^[ \\t]+", "", RegexOptions.Multiline);
			s = Regex.Replace(s, "[ \\t]+$", "", RegexOptions.Multiline);
			return s;
		}



		/// <summary>
		/// Counts how often a char is contained in a string.
		/// </summary>
		[DebuggerStepThrough]
		public static int Count(this string input, char charToCount)
		{
			if (input == null)
				return 0;
			int count = 0;
			foreach (var c in input)
				if (c == charToCount)
					count++;
			return count;
		}


		/// <summary>
		/// Returns true if the string contains any of the needles
		/// </summary>
		/// <param name="haystack"></param>
		/// <param name="needles">strings to look for</param>
		[DebuggerStepThrough]
		public static bool ContainsAnyOf(this string haystack, params string[] needles)
		{
			return haystack.ContainsAnyOf(false, needles);
		}

		[DebuggerStepThrough]
		public static bool ContainsAnyOf(this string haystack, bool caseInsensitive, params string[] needles) {
			return ReallyContainsAnyOf(haystack, caseInsensitive, needles);
		}

		private static bool ReallyContainsAnyOf(string haystack, bool caseInsensitive, IEnumerable<string> needles) {

			if (!needles.Any())
				return true;

			if (caseInsensitive)
				return needles.Any(needle => haystack.ContainsCaseInsensitive(needle));

			return needles.Any(needle => haystack.Contains(needle));

		}

		/// <summary>
		/// Case insensitive
		/// </summary>
		/// <param name="haystack"></param>
		/// <param name="needle"></param>
		/// <returns></returns>
		[DebuggerStepThrough]
		public static bool ContainsCaseInsensitive(this string haystack, string needle) {
			if (haystack == null)
				return false; // not null is true
			if (needle == null)
				throw new ArgumentNullException("needle");
			return haystack.IndexOf(needle, StringComparison.InvariantCultureIgnoreCase) >= 0;
		}



		/// <summary>
		/// Example: "01 02 0f" or "01-02-0f" becomes 1,2,15
		/// 
		/// </summary>
		public static byte[] HexStringToBytes(this string hex)
		{
			hex = Helper.RemoveAnyOf(hex, ' ', '-');
			return Enumerable.Range(0, hex.Length)
				.Where(x => x % 2 == 0)
				.Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
				.ToArray();
		}


	}
}
