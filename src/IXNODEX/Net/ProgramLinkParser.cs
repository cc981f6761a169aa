/*
 * Parses a link of the form operation:name=value;name=value into a ProgramLink, where \; inside a
 * value stands for a literal semicolon.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.Net
{
    public static class ProgramLinkParser
    {
        public static ProgramLink Parse(string url)
        {
            if (url == null) return null;

            var ret = new ProgramLink();

            if (!url.Contains(":")) return null;

            int colon = url.IndexOf(':');

            ret.Operation = url.Substring(0, colon);

            var argString = url.Substring(colon + 1, url.Length - colon - 1);
            // Escaped semicolons are swapped for a placeholder before splitting and restored in
            // each value. So run:a=1;b=x\;y yields a = 1 and b = x;y.
            argString = argString.Replace("\\;", ":::::::::::::::");

            var dict = new Dictionary<string, string>();
            foreach (var arg in argString.Split(';'))
            {
                // A segment without '=' rejects the whole link, including the empty segment from
                // op: or from a trailing semicolon. A value is split at its first '=' only, and a
                // repeated name keeps its last value.
                if (!arg.Contains("=")) return null;

                int equal = arg.IndexOf('=');

                var name = arg.Substring(0, equal);
                var val = arg.Substring(equal + 1, arg.Length - equal - 1);
                val = val.Replace(":::::::::::::::", ";");

                dict[name] = val;
            }

            ret.Arguments = dict;

            return ret;
        }

        public class ProgramLink
        {
            public string Operation { get; set; }
            public Dictionary<string, string> Arguments { get; set; }
        }
    }
}
