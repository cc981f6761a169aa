/*
 * Extension methods for strings, plus a few for doubles, byte arrays and string sequences, grouped
 * into substring and truncation helpers, comparisons, multi-term searches, removal and
 * replacement, line and CSV splitting, whitespace cleanup, hex conversion and hash-based Guids.
 * Most methods treat a null input as an empty string, or hand null back, instead of throwing. The
 * line and CSV helpers build on each other: SplitIntoLines runs RemoveUselessNewlines and
 * RemoveCarriageReturn, which rely on EnsureNoCarriageReturn, and SplitCSVMultiline then splits
 * each line with SplitCSV. The class holds no state, so call order only matters inside these
 * chains.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;


namespace IXNODEX
{
    /// <summary>
    /// All members are static and stateless; the DebuggerStepThrough methods are skipped when
    /// stepping through code in the debugger.
    /// </summary>
    public static class ExtensionsString
    {
        /// <summary>"ManualInput" gives "Manual Input".</summary>
        public static string SplitCamelCase(this string s) => s == null ? null : System.Text.RegularExpressions.Regex.Replace(s, "(?<=[a-z0-9])(?=[A-Z])", " ");
        /// <summary>
        /// Clamps the requested range to the string, so "hello".SubstringSafe(3) gives "lo",
        /// SubstringSafe(3, 99) also gives "lo", and a start at or past the end gives "" instead of
        /// throwing.
        /// </summary>
        [DebuggerStepThrough]
        public static string SubstringSafe(this string s, int from, int len = int.MaxValue)
        {
            if (s == null) return "";
            if (s.Length <= from) return "";
            return s.Substring(from, Math.Min(len, s.Length - from));
        }

        [DebuggerStepThrough]
        public static string Truncate(this string s, int maxLength)
        {
            return s.Truncate(maxLength, true);
        }

        [DebuggerStepThrough]
        public static string Truncate(this string s, int maxLength, bool withEllipsis)
        {
            return s.Truncate(maxLength, withEllipsis, "...");
        }

        /// <summary>
        /// The ellipsis counts toward maxLength, so "abcdefghij".Truncate(6) gives "abc" plus "..."
        /// for six characters in total; a null input gives "".
        /// </summary>
        [DebuggerStepThrough]
        public static string Truncate(this string s, int maxLength, bool withEllipsis, string ellipsis)
        {
            if (s == null) return "";
            if (s.Length <= maxLength) return s;

            if (withEllipsis)
            {
                s = s.Substring(0, maxLength - ellipsis.Length);
                s += ellipsis;
            }
            else s = s.Substring(0, maxLength);
            return s;
        }

        /// <summary>
        /// Keeps a third of maxLength from the start and the rest from the end, with "..." added
        /// between them, so the three dots come on top of maxLength: for a 20-character input and
        /// maxLength 10, 3 leading chars, "..." and 7 trailing chars make 13 chars.
        /// </summary>
        [DebuggerStepThrough]
        public static string TruncateMiddle(this string s, int maxLength)
        {
            if (s == null) return "";
            if (s.Length <= maxLength) return s;

            // first part will be /3, second part will be *2/3

            var ellipsis = "...";
            int firstTruncLength = maxLength / 3;
            int secondTruncLength = maxLength - firstTruncLength;

            var firstHalf = s.Substring(0, firstTruncLength);
            firstHalf += ellipsis;
            firstHalf += s.Substring(s.Length - secondTruncLength);
            return firstHalf;

        }

        /// <summary>
        /// Turns each char into a one-character string and hands off to the string overload.
        /// </summary>
        public static string RemoveInnerDuplicates(this string s, params char[] chars)
        {
            return s.RemoveInnerDuplicates(chars.Select(c => c.ToString()).ToArray());
        }

        /// <summary>
        /// One Replace pass is not enough, because Replace works on non-overlapping matches:
        /// "a---b" with "-" becomes "a--b" after one pass, so the loop runs again until the length
        /// stops shrinking and gives "a-b".
        /// </summary>
        public static string RemoveInnerDuplicates(this string s, params string[] chars)
        {
            foreach (var c in chars)
                while (true)
                {
                    var originalLength = s.Length;
                    s = s.Replace(c + c, c);
                    if (s.Length == originalLength) break;
                }
            return s;
        }

        /// <summary>
        /// Zero and positive values get a leading "+", for example 0 gives "+0"; negative values
        /// keep the minus sign from ToString, which formats with the current culture.
        /// </summary>
        [DebuggerStepThrough]
        public static string ToStringWithSign(this double d)
        {
            var s = d.ToString();
            if (d < 0) return s;
            return "+" + s;

        }

        [DebuggerStepThrough]
        public static string TrimOrNullIfWhitespace(this string a)
        {
            if (string.IsNullOrWhiteSpace(a)) return null;
            return a.Trim();
        }

        [DebuggerStepThrough]
        public static string NullIfWhitespace(this string a)
        {
            if (string.IsNullOrWhiteSpace(a)) return null;
            return a;
        }


        /// <summary>
        /// string.Trim removes spaces, tabs, CR and LF, so any text made only of those counts as
        /// blank.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsNullOrWhitespace(this string a)
        {
            if (string.IsNullOrEmpty(a)) return true;
            return a.Trim() == "";
        }

        
        /// <param name="ignoreControlCharsLikeNewlines">ignores \n \r \a but not \t (to avoid IsNOullOrWhitespace returniung false with content that only consists of those chars)</param>
        [DebuggerStepThrough]
        public static bool IsNullOrWhitespace(this string a, bool ignoreControlCharsLikeNewlines)
        {
            if (string.IsNullOrEmpty(a)) return true;
            if (ignoreControlCharsLikeNewlines)
            {
                a = a.Replace("\r", "");
                a = a.Replace("\n", "");
                a = a.Replace("\a", "");
            }
            return a.Trim() == "";
        }


        /// <summary>
        /// Compares with InvariantCulture by default, not ordinally; a null s gives false instead
        /// of throwing.
        /// </summary>
        [DebuggerStepThrough]
        public static bool StartsWithSafe(this string s, string start, StringComparison comparison = StringComparison.InvariantCulture)
        {
            if (s == null) return false;
            return s.StartsWith(start, comparison);
        }
        [DebuggerStepThrough]
        public static bool EndsWithSafe(this string s, string start, StringComparison comparison = StringComparison.InvariantCulture)
        {
            if (s == null) return false;
            return s.EndsWith(start, comparison);
        }


        /// <summary>
        /// Two blank values (null, empty or whitespace-only) count as equal; otherwise both sides
        /// are trimmed and compared ignoring case, so " Foo" equals "foo ".
        /// </summary>
        [DebuggerStepThrough]
        public static bool EqualsCaseInsensitiveTrimmed(this string a, string b)
        {
            if (a.IsNullOrWhitespace())
                return b.IsNullOrWhitespace();
            if (b == null) return false;
            return a.Trim().Equals(b.Trim(), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A blank a matches any blank b, so null equals "  "; otherwise no trimming is done, so
        /// "foo" does not equal "foo ".
        /// </summary>
        [DebuggerStepThrough]
        public static bool EqualsCaseInsensitive(this string a, string b)
        {
            if (a.IsNullOrWhitespace())
                return b.IsNullOrWhitespace();
            return a.Equals(b, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// True if a matches b, c or any of d, ignoring case; a blank a matches as soon as any
        /// candidate is blank.
        /// </summary>
        [DebuggerStepThrough]
        public static bool EqualsCaseInsensitive(this string a, string b, string c, params string[] d)
        {
            if (a.IsNullOrWhitespace())
                return b.IsNullOrWhitespace() || c.IsNullOrWhitespace() || d.Any(x => x.IsNullOrWhitespace());

            if (a.Equals(b, StringComparison.InvariantCultureIgnoreCase)) return true;
            if (a.Equals(c, StringComparison.InvariantCultureIgnoreCase)) return true;
            return d.Any(x => a.Equals(x, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Both sides are reduced by MakeTolerant before the case-insensitive compare, so "B0L-1"
        /// and "boll" count as equal.
        /// </summary>
        [DebuggerStepThrough]
        public static bool EqualsTolerant(this string a, string b)
        {
            string ma = MakeTolerant(a) ?? "";
            string mb = MakeTolerant(b) ?? "";
            return ma.Equals(mb, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// After the call to Helper.Strings, the regex drops everything that is not an ASCII letter
        /// or digit, then Translate maps "0" and "O" to "o" and "I", "L" and "1" to "l". Translate
        /// is case-sensitive here, so lowercase "i" is left as it is. Example: "B0L-1" becomes
        /// "B0L1", then "BoL1", then "Boll".
        /// </summary>
        public static string MakeTolerant(string s)
        {
            if (s == null) return "";
            var tmp = Helper.Strings.RemoveNonAlphaNumeric(s, true);
            tmp = System.Text.RegularExpressions.Regex.Replace(tmp, "[^A-Za-z0-9]+", "");

            // translate O 0 l 1
            tmp = tmp.Translate("0O", 'o');
            tmp = tmp.Translate("IL1", 'l');
            return tmp;
        }


        /// <summary>
        /// Splits on each single whitespace char, so two spaces in a row yield an empty entry;
        /// minLength 1 drops those, minLength 0 keeps them. A null input gives null, not an empty
        /// list.
        /// </summary>
        public static List<string> SplitIntoWords(this string str, int minLength = 1)
        {
            if (str == null) return null;

            return System.Text.RegularExpressions.Regex.Split(str, @"\s", RegexOptions.Singleline)
                    .Where(s => s.Length >= minLength).ToList();
        }

        /// <summary>
        /// A null haystack gives false, but a null needle throws.
        /// </summary>
        [DebuggerStepThrough]
        public static bool ContainsSafe(this string haystack, string needle)
        {
            if (haystack == null) return false;
            if (needle == null) throw new ArgumentNullException("needle");
            return haystack.Contains(needle);
        }

        [DebuggerStepThrough]
        public static bool ContainsCaseInsensitive(this string haystack, string needle)
        {
            if (haystack == null) return false;
            if (needle == null) throw new ArgumentNullException("needle");
            return haystack.IndexOf(needle, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }


        /// <summary>
        /// Matches whole elements, not substrings, using string.Compare with ignoreCase, which
        /// follows the current culture.
        /// </summary>
        [DebuggerStepThrough]
        public static bool ContainsCaseInsensitive(this IEnumerable<string> haystack, string needle)
        {
            if (haystack == null) return false;
            if (needle == null) throw new ArgumentNullException("needle");
            return haystack.Any(s => string.Compare(s, needle, true) == 0);
        }



        [DebuggerStepThrough]
        public static bool ContainsAnyOf(this string haystack, params string[] needles)
        {
            return ContainsAnyOf(haystack, false, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAnyOf(this string haystack, bool caseInsensitive, params string[] needles)
        {


            return ReallyContainsAnyOf(haystack, caseInsensitive, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAnyOf(this string haystack, IEnumerable<string> needles)
        {
            return ContainsAnyOf(haystack, false, needles);
        }
        [DebuggerStepThrough]
        public static bool ContainsAnyOf(this string haystack, bool caseInsensitive, IEnumerable<string> needles)
        {
            return ReallyContainsAnyOf(haystack, caseInsensitive, needles);
        }

        /// <summary>
        /// An empty needle list counts as a match and returns true. The case-sensitive branch calls
        /// string.Contains directly, so it throws on a null haystack, while the case-insensitive
        /// branch goes through ContainsCaseInsensitive and gives false.
        /// </summary>
        static bool ReallyContainsAnyOf(string haystack, bool caseInsensitive, IEnumerable<string> needles)
        {
            if (!needles.Any()) return true;
            if (caseInsensitive)
                return needles.Any(needle => haystack.ContainsCaseInsensitive(needle));
            else return needles.Any(needle => haystack.Contains(needle));
        }


        [DebuggerStepThrough]
        public static bool ContainsAllOf(this string haystack, params string[] needles)
        {
            return ContainsAllOf(haystack, false, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAllOf(this string haystack, bool caseInsensitive, params string[] needles)
        {
            return ReallyContainsAllOf(haystack, caseInsensitive, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAllOf(this string haystack, IEnumerable<string> needles)
        {
            return ContainsAllOf(haystack, false, needles);
        }

        [DebuggerStepThrough]
        public static bool ContainsAllOf(this string haystack, bool caseInsensitive, IEnumerable<string> needles)
        {
            return ReallyContainsAllOf(haystack, caseInsensitive, needles);
        }

        /// <summary>
        /// Same rules as ReallyContainsAnyOf, including true for an empty needle list, but every
        /// needle must be found.
        /// </summary>
        static bool ReallyContainsAllOf(string haystack, bool caseInsensitive, IEnumerable<string> needles)
        {
            if (!needles.Any()) return true;
            if (caseInsensitive)
                return needles.All(needle => haystack.ContainsCaseInsensitive(needle));
            else return needles.All(needle => haystack.Contains(needle));
        }




        /// <summary>
        /// Counts every occurrence of the char by a linear scan; null input gives 0.
        /// </summary>
        [DebuggerStepThrough]
        public static int Count(this string input, char charToCount)
        {
            if (input == null) return 0;
            int nr = 0;
            foreach (var c in input)
                if (c == charToCount)
                    nr++;

            return nr;
        }


        /// <summary>
        /// Replaces every char found anywhere in from with the single char to, so
        /// "I0l".Translate("0O", 'o') gives "Iol".
        /// </summary>
        [DebuggerStepThrough]
        public static string Translate(this string input, string from, char to)
        {
            var sb = new StringBuilder();
            foreach (var c in input)
            {
                var fromIndex = from.IndexOf(c);
                if (fromIndex < 0)
                    sb.Append(c);
                else sb.Append(to);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps by position: the char at index i in from becomes to[i], and indexes past the end of
        /// to use to's last char, so "abc".Translate("abc", "xy") gives "xyy". When caseInsensitive
        /// is set, matching ignores case and unmatched chars are kept as they are.
        /// </summary>
        [DebuggerStepThrough]
        public static string Translate(this string input, string from, string to, bool caseInsensitive = false)
        {
            if (caseInsensitive) from = from.ToUpper();

            var sb = new StringBuilder();
            foreach (var cOrg in input)
            {
                var c = caseInsensitive ? char.ToUpper(cOrg) : cOrg;
                var fromIndex = from.IndexOf(c);
                if (fromIndex < 0)
                    sb.Append(cOrg);
                else
                {
                    if (fromIndex >= to.Length) fromIndex = to.Length - 1;
                    sb.Append(to[fromIndex]);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Returns the text before the first occurrence of end, so "key=value" with "=" gives
        /// "key"; if end is not found, the whole input is returned.
        /// </summary>
        public static string GetStartUpTo(this string input, string end)
        {
            var endIndex = input.IndexOf(end);
            if (endIndex < 0) return input;
            return input.Substring(0, endIndex);
        }

        /// <summary>
        /// Unlike Truncate, a null input stays null, and no ellipsis is added.
        /// </summary>
        public static string LimitLength(this string s, int maxLength)
        {
            if (s == null) return s;
            return s.Substring(0, Math.Min(s.Length, maxLength));
        }

        /// <summary>
        /// Only LF-based breaks are recognised: CRLF and LFCR each become one comma, so "a\r\nb"
        /// gives "a,b", while a lone CR is left in the text.
        /// </summary>
        public static string FlattenMultilines(this string s)
        {
            if (s == null) return null;

            s = s.Replace("\r\n", "\n");
            s = s.Replace("\n\r", "\n");
            s = s.Replace("\n", ",");
            return s;
        }

        /// <summary>
        /// replaces blanks at end, beginning, multiple blanks to one,
        /// ignores newlines
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string TrimFull(this string s)
        {
            // Works line by line through Multiline anchors: first trailing, then leading tabs and
            // spaces are removed, then each remaining run becomes one space; the newlines
            // themselves stay.
            if (s == null) return "";
            s = Regex.Replace(s, @"[\t ]+$", "", RegexOptions.Multiline);
            s = Regex.Replace(s, @"^[\t ]+", "", RegexOptions.Multiline);
            s = Regex.Replace(s, @"[\t ]+", " ", RegexOptions.Multiline);
            return s;
        }

        /// <summary>
        /// With no separators given, CR is treated as a newline, so CRLF first becomes two LFs,
        /// which RemoveUselessNewlines then collapses into one. Empty lines are dropped by
        /// RemoveEmptyEntries, but lines made only of blanks are kept. A null input gives a
        /// one-element array holding "".
        /// </summary>
        public static string[] SplitIntoLines(this string s, params string[] charsInterpretedAsNewline)
        {
            if (charsInterpretedAsNewline.Length == 0) charsInterpretedAsNewline = new string[] { "\r" }; // backwards-compatible
            if (s == null) return new string[] { "" };

            foreach (var n in charsInterpretedAsNewline)  // affects VERY few apps
                s = s.Replace(n, "\n");

            s = s.RemoveUselessNewlines();
            s = s.RemoveCarriageReturn();  
            return s.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string ToUpperIfNotNull(this string s)
        {
            if (s == null) return null;
            return s.ToUpperInvariant();
        }

        public static string ToLowerIfNotNull(this string s)
        {
            if (s == null) return null;
            return s.ToLowerInvariant();
        }

        /// <summary>
        /// Empty entries are removed before trimming, so "a, ,b" gives "a", "" and "b": the
        /// whitespace-only part is kept as an empty string. A null input gives an empty list.
        /// </summary>
        public static List<string> SplitCSV(this string s)
        {
            if (s == null) return new List<string>();
            var arr = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return arr.Select(l => l.Trim()).ToList();
        }

        /// <summary>
        /// Treats both comma and semicolon as separators when tolerantSeparator is true; false
        /// falls back to comma only.
        /// </summary>
        public static List<string> SplitCSV(this string s, bool tolerantSeparator)
        {
            if (tolerantSeparator == false) return SplitCSV(s);
            if (s == null) return new List<string>();
            var arr = s.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries); // 11129
            return arr.Select(l => l.Trim()).ToList();
        }

        /// <summary>
        /// The separator can be several chars long and must match exactly; each part is trimmed
        /// after splitting.
        /// </summary>
        public static List<string> SplitCSV(this string s, string separator)
        {
            if (s == null) return new List<string>();
            var arr = s.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
            return arr.Select(l => l.Trim()).ToList();
        }


        public static List<string> SplitCSV(this string s, char separator)
        {
            return s.SplitCSV(separator.ToString());
        }

        /// <summary>
        /// Splits into lines first and then each line into parts, skipping lines that are blank; a
        /// null input reaches SplitIntoLines, whose single "" line is then skipped, so the result
        /// is an empty list.
        /// </summary>
        public static List<string[]> SplitCSVMultiline(this string s, string linePartSeparator, params string[] charsInterpretedAsNewline)
        {
            var result = new List<string[]>();
            var arr = s.SplitIntoLines(charsInterpretedAsNewline);
            foreach (var line in arr)
            {
                if (line.IsNullOrWhitespace())
                {
                    continue;
                }
                var lineParts = line.SplitCSV(linePartSeparator).ToArray();
                result.Add(lineParts);
            }
            return result;
        }

        /// <summary>
        /// Line breaks are first unified to LF; then spaces, tabs and newlines are cut from both
        /// ends only, while inner blank lines stay.
        /// </summary>
        public static string TrimWithNewlines(this string s)
        {
            if (s == null) return null;
            s = s.EnsureNoCarriageReturn();

            s = s.Trim(new char[] { ' ', '\t', '\r', '\n' });
            return s;
        }

        /// <summary>
        /// \s already matches LF, so leading and trailing whitespace of any kind goes, and runs of
        /// two or more LFs become one, which removes empty lines; lines made only of spaces still
        /// stay. A null input gives "".
        /// </summary>
        public static string RemoveUselessBlanks(this string s)
        {
            s = s.EnsureNoCarriageReturn();

            s = System.Text.RegularExpressions.Regex.Replace(s, @"^[\s\r\n]+", "", RegexOptions.Singleline);
            s = System.Text.RegularExpressions.Regex.Replace(s, @"[\s\r\n]+$", "", RegexOptions.Singleline);
            s = System.Text.RegularExpressions.Regex.Replace(s, @"[\n]{2,}", "\n", RegexOptions.Singleline);

            return s;
        }

        /// <summary>
        /// Like RemoveUselessBlanks, but only newlines are trimmed at the ends, so spaces around
        /// the text stay.
        /// </summary>
        public static string RemoveUselessNewlines(this string s)
        {
            s = s.EnsureNoCarriageReturn();

            s = System.Text.RegularExpressions.Regex.Replace(s, @"^[\r\n]+", "", RegexOptions.Singleline);
            s = System.Text.RegularExpressions.Regex.Replace(s, @"[\r\n]+$", "", RegexOptions.Singleline);
            s = System.Text.RegularExpressions.Regex.Replace(s, @"[\n]{2,}", "\n", RegexOptions.Singleline);

            return s;
        }

        /// <summary>
        /// After unifying to LF, the Multiline anchors strip spaces and tabs at the start and end
        /// of every line; null comes back as "".
        /// </summary>
        public static string RemoveBlanksStartAndEndOfLines(this string s)
        {
            s = s.EnsureNoCarriageReturn();

            s = Regex.Replace(s, @"^[ \t]+", "", RegexOptions.Multiline);
            s = Regex.Replace(s, @"[ \t]+$", "", RegexOptions.Multiline);
            return s;
        }


        /// <summary>
        /// Deletes CRs instead of converting them, so a lone CR joins the two lines around it;
        /// compare EnsureNoCarriageReturn.
        /// </summary>
        public static string RemoveCarriageReturn(this string t)
        {
            if (t == null) return "";
            return t.Replace("\r", "");
        }

        /// <summary>
        /// The order matters: CRLF is first reduced to LF so it does not turn into CR CR LF later,
        /// then lone CRs become LF, and finally every LF becomes CRLF, so "a\rb\r\nc" gives
        /// "a\r\nb\r\nc".
        /// </summary>
        public static string EnsureCarriageReturn(this string t, bool emptyIfNull = true)
        {
            if (t == null) return emptyIfNull ? "" : null;

            t = t.Replace("\r\n", "\n");
            t = t.Replace("\r", "\n");
            t = t.Replace("\n", "\r\n");
            return t;
        }

        /// <summary>
        /// CRLF is replaced before lone CR so each pair becomes one LF, not two.
        /// </summary>
        public static string EnsureNoCarriageReturn(this string t)
        {
            if (t == null) return "";
            return t.Replace("\r\n", "\n").Replace("\r", "\n");
        }

        /// <summary>
        /// Example: "  foo \n\n bar " becomes "foo\n\nbar" after TrimFull and "foo\nbar" after
        /// RemoveUselessNewlines; with flatten it gives "foo, bar", without it only the first line
        /// "foo", and either result is then cut to maxLength.
        /// </summary>
        public static string Shorten(this string t, bool flatten, int maxLength)
        {
            if (t == null) return "";
            t = t.TrimFull();
            t = t.RemoveUselessNewlines();
            t = t.RemoveCarriageReturn();
            if (flatten)
                t = t.Replace("\n", ", ");
            else if (t.Contains("\n")) t = t.Substring(0, t.IndexOf("\n"));
            return t.Substring(0, Math.Min(t.Length, maxLength));
        }


        /// <summary>
        /// Only null and "" become "-"; whitespace-only text is returned as it is.
        /// </summary>
        public static string DashIfEmpty(this string s)
        {
            return (s == null || s == "") ? "-" : s;
        }

        public static string IfNullOrWhitespace(this string s, string alternative)
        {
            return s.IsNullOrWhitespace() ? alternative : s;
        }

        /// <summary>
        /// Removes spaces and tabs only; newlines and other whitespace stay.
        /// </summary>
        public static string RemoveAnyBlanks(this string text)
        {
            if (text == null) return null;
            return text.Replace(" ", "").Replace("\t", "");
        }

        /// <summary>
        /// Strips the same text from both ends, not from one end or the other:
        /// "-a-".RemoveStartOrEndIfExists("-") gives "a".
        /// </summary>
        public static string RemoveStartOrEndIfExists(this string text, string start, bool multiple = false)
        {
            text = text.RemoveStartIfExists(start, multiple);
            text = text.RemoveEndIfExists(start, multiple);
            return text;
        }

        /// <summary>
        /// With multiple, the prefix is removed again as long as the text still starts with it, so
        /// "xxa" with "x" gives "a"; without it only one copy is removed.
        /// </summary>
        public static string RemoveStartIfExists(this string text, string start, bool multiple = false)
        {
            while (text.StartsWith(start))
            {
                text = text.Substring(start.Length);
                if (!multiple) break;
            }
            return text;
        }


        /// <summary>
        /// Mirrors RemoveStartIfExists at the end of the text.
        /// </summary>
        public static string RemoveEndIfExists(this string text, string end, bool multiple = false)
        {
            while (text.EndsWith(end))
            {
                text = text.Substring(0, text.Length - end.Length);
                if (!multiple) break;
            }
            return text;
        }

        /// <summary>
        /// BitConverter writes bytes as "0A-FF"; the dashes become spaces, giving "0A FF", which
        /// HexStringToBytes accepts back.
        /// </summary>
        public static string ToHexString(this byte[] ba)
        {
            var hexString = BitConverter.ToString(ba);
            return hexString.Replace("-", " ");
        }

        /// <summary>
        /// Spaces and dashes are removed first, and each pair of hex digits at an even index
        /// becomes one byte; an odd digit count makes the last two-character Substring run past the
        /// end and throw.
        /// </summary>
        public static byte[] HexStringToBytes(this string hex)
        {
            hex = hex.RemoveAnyOf(' ', '-');
            return Enumerable.Range(0, hex.Length)
                         .Where(x => x % 2 == 0)
                         .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                         .ToArray();
        }


        // 11193
        public static Guid GetDeterministicGuid(this string input)
        {
            // Null and "" both map to Guid.Empty.
            if (string.IsNullOrEmpty(input))
                return Guid.Empty;

            using (var provider = new System.Security.Cryptography.MD5CryptoServiceProvider())
            {
                // The MD5 hash is 16 bytes, exactly the size a Guid needs. The bytes come from
                // Encoding.Default, the system code page, so the same text gives the same Guid
                // wherever that code page is the same.
                var bytes = System.Text.Encoding.Default.GetBytes(input);
                var hashBytes = provider.ComputeHash(bytes);
                return new Guid(hashBytes);
            }
        }

        // we dont support regex anymore
        public static string RemoveAnyOf(this string text, params char[] toRemove)
        {
            return text.RemoveAnyOf(toRemove.AsEnumerable());

        }

        /// <summary>
        /// Keeps every char that is not in toRemove; the membership test scans toRemove once for
        /// each char of text.
        /// </summary>
        public static string RemoveAnyOf(this string text, IEnumerable<char> toRemove)
        {
            var sb = new StringBuilder(text.Length);
            foreach (var c in text)
                if (!toRemove.Contains(c))
                    sb.Append(c);
            return sb.ToString();

        }


        // we dont support regex anymore
        public static string RemoveAnyOf(this string text, params string[] toRemove)
        {
            return text.RemoveAnyOf(toRemove.AsEnumerable());

        }

        /// <summary>
        /// Each string is removed in the given order, and the result is trimmed, which the
        /// case-insensitive overload does not do.
        /// </summary>
        public static string RemoveAnyOf(this string text, IEnumerable<string> toRemove)
        {
            foreach (var remove in toRemove)
                text = text.Replace(remove, "");
            return text.Trim();
        }

        /// <summary>
        /// Case-insensitive removal goes through ReplaceCI and, unlike the case-sensitive path,
        /// leaves the surrounding blanks in place.
        /// </summary>
        public static string RemoveAnyOf(this string text, bool caseInsensitive, params string[] toRemove)
        {
            if (!caseInsensitive) return text.RemoveAnyOf(toRemove);
            foreach (var needle in toRemove)
                text = text.ReplaceCI(needle, "");
            return text;
        }


        // we dont support regex anymore
        public static string RemoveTextBeforeInclusive(this string text, string needle, bool lastOne = false)
        {
            // Cuts away everything up to and including the needle: "a=b=c" with "=" gives "b=c",
            // with lastOne "c"; if the needle is not found, the text is unchanged.
            if (text == null) return null;
            int loc;
            if (lastOne) loc = text.LastIndexOf(needle);
            else loc = text.IndexOf(needle);
            if (loc < 0) return text;
            return text.SubstringSafe(loc + needle.Length);
        }

        // we dont support regex anymore
        public static string RemoveTextAfterInclusive(this string text, string needle, bool lastOne = false)
        {
            // Keeps only the text before the needle: "a=b=c" gives "a", with lastOne "a=b".
            if (text == null) return null;
            int loc;
            if (lastOne) loc = text.LastIndexOf(needle);
            else loc = text.IndexOf(needle);
            if (loc < 0) return text;
            return text.Substring(0, loc);
        }

        public static string RemoveAnyOf(this string text, bool caseInsensitive, bool regexes, params string[] toRemoveRegexes)
        {
            return text.RemoveAnyOf(caseInsensitive, regexes, false, toRemoveRegexes);
        }

        /// <summary>
        /// In regex mode each pattern is wrapped in \b when fullWords is set and applied in turn;
        /// without regexes, fullWords is not supported and throws NotImplementedException.
        /// </summary>
        public static string RemoveAnyOf(this string text, bool caseInsensitive, bool regexes, bool fullWords, params string[] toRemoveRegexes)
        {
            if (!regexes)
            {
                if (fullWords) throw new NotImplementedException();
                return text.RemoveAnyOf(caseInsensitive, toRemoveRegexes);
            }
            foreach (var pattern in toRemoveRegexes)
            {
                var regex = pattern;
                if (fullWords) regex = @"\b" + regex + @"\b";
                text = Regex.Replace(text, regex, "", caseInsensitive ? RegexOptions.IgnoreCase : RegexOptions.None);
            }
            return text;

        }


        // we dont support regex anymore
        public static string ReplaceCI(this string text, string oldValue, string newValue)
        {
            // Blank text is returned unchanged. Matching is ordinal and ignores case, and the
            // search resumes after each match, so inserted text is never searched again: "aXbxc"
            // with "x" and "-" gives "a-b-c".
            if (text.IsNullOrWhitespace()) return text;
            if (oldValue == "") return text;
            var sb = new StringBuilder();

            int previousIndex = 0;
            for (var index = text.IndexOf(oldValue, StringComparison.OrdinalIgnoreCase);
                !index.Equals(-1);
                index = text.IndexOf(oldValue, index, StringComparison.OrdinalIgnoreCase)
            )
            {
                sb.Append(text.Substring(previousIndex, index - previousIndex));
                sb.Append(newValue);
                index += oldValue.Length;
                previousIndex = index;
            }
            sb.Append(text.Substring(previousIndex));
            return sb.ToString();
        }

        // like ExtensionsIEnum.Join(), but appends to a string instead of IEnum
        public static string AppendSeparatedSep(this string s, string separator, params object[] appendices)
        {
            return s.AppendSeparatedInSurrounders(separator, null, null, appendices);
        }

        public static string AppendSeparatedInParentheses(this string s, params object[] appendices)
        {
            return s.AppendSeparatedInSurrounders(", ", "(", ")", appendices);
        }

        public static string AppendSeparatedInParenthesesSep(this string s, string separator, params object[] appendices)
        {
            return s.AppendSeparatedInSurrounders(separator, "(", ")", appendices);
        }

        public static string AppendSeparatedInBrackets(this string s, params object[] appendices)
        {
            return s.AppendSeparatedInSurrounders(", ", "[", "]", appendices);
        }

        public static string AppendSeparatedInBracketsSep(this string s, string separator, params object[] appendices)
        {
            return s.AppendSeparatedInSurrounders(separator, "[", "]", appendices);
        }

        /// <summary>
        /// Null and blank appendices are skipped. Without surrounders, the parts are joined to the
        /// base with the separator: "A".AppendSeparatedSep(", ", "B", null, "C") gives "A, B, C".
        /// With surrounders, they are added directly: "Name".AppendSeparatedInParentheses("x", "y")
        /// gives "Name(x, y)", and a null base gives just "(x, y)".
        /// </summary>
        public static string AppendSeparatedInSurrounders(this string baseString, string separator, string surroundLeft, string surroundRight, params object[] appendices)
        {
            if (appendices == null || appendices.Length == 0) return baseString ?? "";
            string append = null;
            foreach (var x in appendices)
            {
                if (x == null) continue;
                var s = x.ToString();
                if (s.IsNullOrWhitespace()) continue;
                if (append != null) append += separator;
                append += s;
            }
            if (append == null) return baseString ?? "";
            if (surroundLeft == null && surroundRight == null)
            {
                if (baseString == null) return append;
                else return baseString + separator + append;
            }
            else return baseString + surroundLeft + append + surroundRight;
        }

        /// <summary>
        /// Finds the first char that is in matches; with useLastMatchOfFirstGroup it goes on
        /// through the run of matching chars and returns the last one, so "ab,,;c" with ',' and ';'
        /// gives 4 instead of 2. Returns -1 if no char matches.
        /// </summary>
        public static int IndexOfFirst(this string s, bool useLastMatchOfFirstGroup, params char[] matches)
        {
            int loc = 0;
            var firstMatch = -1;
            foreach (var c in s)
            {
                if (ExtensionsList.Contains(matches, c))
                {
                    firstMatch = loc;
                    if (!useLastMatchOfFirstGroup) return loc;
                }
                else if (firstMatch != -1) return firstMatch;
                loc++;
            }
            return firstMatch;
        }


        // IXNODEX 11172 - returns the index of the nth occurance of needle in s
        public static int IndexOfNth(this string s, string needle, int nrOccurance1based)
        {
            // The search resumes one char after each hit, so overlapping hits count: "aaa" with
            // "aa" and n 2 gives 1. An n of zero or below skips the loop and reaches the
            // exception.
            int loc = 0;
            for (int i = 0; i < nrOccurance1based; i++)
            {
                loc = s.IndexOf(needle, loc);
                if (loc < 0) return -1; // happens when for plaintext "foobar" you search for second occurance of "oba"
                if (i == nrOccurance1based - 1) return loc;
                loc++;
            }
            throw new IXNODEXLogicException("huh?");

        }
    }
}
