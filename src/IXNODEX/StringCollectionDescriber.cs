/*
 * Joins a list of strings into one summary line that should fit a maximum length. Describe
 * optionally sorts the items and hands them to BuildDescription with the normal separator. If that
 * result overflows, it builds the text again with the short separator. An item that does not fit
 * may be cut and marked with the ellipsis, and a trailing ellipsis shows that items were left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXNODEX
{
    public class StringCollectionDescriber
    {
        [Flags]
        public enum Options
        {
            UseEllipsis = 1,
            UseWildcards = 2,
            UseOrdering = 4,

            /// <summary>
            /// The Describe overloads without an options argument use UseAll.
            /// </summary>
            UseAll = UseEllipsis | UseWildcards | UseOrdering
        }

        public string SeparatorNormal { get; set; }
        public string SeparatorShort { get; set; }
        public string Ellipsis { get; set; }

        public StringCollectionDescriber()
        {
            SeparatorNormal = ", ";
            SeparatorShort = ",";
            Ellipsis = "...";
        }

        public string Describe(string[] parts)
        {
            return Describe(parts, Options.UseAll, int.MaxValue);
        }

        public string Describe(string[] parts, int maxLength)
        {
            return Describe(parts, Options.UseAll, maxLength);
        }

        public string Describe(string[] parts, Options options)
        {
            return Describe(parts, options, int.MaxValue);
        }

        public string Describe(string[] parts, Options options, int maxLength)
        {
            bool dummy;
            return Describe(parts, options, maxLength, out dummy);
        }

        public string Describe(IEnumerable<string> parts, Options options, int maxLength, out bool lengthExceeded)
        {
            // Once BuildDescription sets lengthExceeded it is never reset, so after the retry with
            // the short separator it stays true even if the shorter text fits.
            lengthExceeded = false;

            if (parts == null)
                return "";

            int count = parts.Count();
            if (count == 0)
                return "";

            IEnumerable<string> enumerable = parts;

            if (options.HasFlag(Options.UseOrdering))
                enumerable = enumerable.OrderBy(p => p);

            bool withEllipsis = options.HasFlag(Options.UseEllipsis);
            string desc = BuildDescription(enumerable, withEllipsis, SeparatorNormal, maxLength, ref lengthExceeded);

            if (lengthExceeded)
                desc = BuildDescription(enumerable, withEllipsis, SeparatorShort, maxLength, ref lengthExceeded);

            return desc;
        }

        private string BuildDescription(IEnumerable<string> parts, bool withEllipsis, string separator, int maxLength, ref bool lengthExceeded)
        {
            int count = parts.Count();

            // Room for the ellipsis is set aside first; e.g. maxLength 20 with "..." leaves 17
            // characters for items and separators.
            int workLength = withEllipsis ? maxLength - Ellipsis.Length : maxLength;

            StringBuilder sb = new StringBuilder();

            int visible = 0;
            foreach (var p in parts)
            {
                if (visible > 0)
                    sb.Append(separator);

                // The separator has already been appended, so its length counts toward the limit.
                if (sb.Length + p.Length > workLength)
                {
                    // An item that does not fit is cut only when it comes first or the text so far
                    // fills less than 70% of the working length. Otherwise the loop stops and the
                    // item is dropped. E.g. with a working length of 17, text of 13 characters
                    // (about 0.76) drops the next item, while 4 characters (about 0.24) lets it be
                    // cut to 13.
                    lengthExceeded = true;
                    if (visible == 0 || sb.Length == 0 || sb.Length / (double)workLength < 0.7)
                    {
                        sb.Append(p.Substring(0, workLength - sb.Length));
                        if (withEllipsis)
                            sb.Append(Ellipsis);
                        visible++;
                        return sb.ToString();
                    }
                    sb.Length -= separator.Length;
                    break;
                }

                sb.Append(p);
                visible++;
            }

            // The trailing ellipsis marks that at least one item is missing and is added only when
            // UseEllipsis is set.
            if (withEllipsis && visible < count)
                sb.Append(Ellipsis);

            return sb.ToString();
        }
    }
}
