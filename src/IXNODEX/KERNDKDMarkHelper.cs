/*
 * Splits the prefix-and-serial part of a calibration mark and strips the trailing lab digits from
 * a prefix.
 */
using System.Text.RegularExpressions;

namespace IXNODEX
{
    public static class KERNDKDMarkHelper
    {
        public static bool ParseIXNODEXPrefix(string numberString, out string prefix, out int number)
        {
            var subStrings = numberString.Split('-');
            if (subStrings.Length != 2)
            {
                prefix = null;
                number = 0;
                return false;
            }
            
            prefix = subStrings[0].Trim();
            if (!int.TryParse(subStrings[1], out number))
            {
                return false;
            }
            
            if (prefix.Length == 0)
            {
                return false;
            }
            
            // The serial must parse as an integer from 0 to 9999; "A-B-1" already fails at the
            // split because it has three pieces.
            if (number < 0 || number > 9999)
            {
                return false;
            }

            return true;
        }

        public static string GetPrefixWithoutLabNum(string prefix)
        {
            // The match is unanchored and takes the first letters-then-digits run, so "HH3" gives
            // "HH" and "A1B2" gives "A". A prefix with no such run comes back unchanged.
            var regex = new Regex(@"(?<prefix>\D+)(?<labnr>\d+)");
            var match = regex.Match(prefix);
            return match.Success ?
                match.Groups["prefix"].Value :
                prefix;
        }
    }
}
