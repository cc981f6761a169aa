/*
 * The part of FileRollingStrategy that NewOnOpenFileRollingStrategy and
 * NewOnReceiveFileRollingStrategy call to tell whether a file on disk could have been made from
 * their path pattern, and the list of strategies for the XML form of the settings that hold one.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Output
{
    [XmlInclude(typeof(NewOnOpenFileRollingStrategy))]
    [XmlInclude(typeof(NewOnReceiveFileRollingStrategy))]
    [XmlInclude(typeof(BatchFileRollingStrategy))]
    public abstract partial class FileRollingStrategy
    {
        /// <summary>
        /// True when actualFileName is what FillVariables and GetNextFreeFileName can make of
        /// filePathPattern: each placeholder stands for what it is filled with, and a running
        /// number (&lt;NR&gt;, or "-n" before the extension) may be there. Case is ignored.
        /// </summary>
        protected static bool DoesFileNameMatchPattern(string filePathPattern, string actualFileName)
        {
            if (filePathPattern == null || actualFileName == null)
                return false;

            var withNumber = filePathPattern.Contains(NumberVariableString) ? filePathPattern : InjectNumberVariableString(filePathPattern);
            return MatchesFilled(filePathPattern, actualFileName) || MatchesFilled(withNumber, actualFileName);
        }

        private static bool MatchesFilled(string pattern, string actualFileName)
        {
            var regex = Regex.Escape(pattern)
                .Replace(Regex.Escape("{DATE}"), @"\d{4}-\d{2}-\d{2}")
                .Replace(Regex.Escape("{TIME}"), @"\d{2}\.\d{2}\.\d{2}")
                .Replace(Regex.Escape("{YEAR}"), @"\d{4}")
                .Replace(Regex.Escape("{COMPUTERID}"), ".+")
                .Replace(Regex.Escape("{USERNAME}"), ".+")
                .Replace(Regex.Escape(NumberVariableString), @"\d+");
            foreach (var twoDigits in new[] { "{MONTH}", "{DAY}", "{HOUR}", "{MINUTE}", "{SECOND}" })
                regex = regex.Replace(Regex.Escape(twoDigits), @"\d{2}");

            return Regex.IsMatch(Path.GetFullPath(actualFileName), "^" + regex + "$", RegexOptions.IgnoreCase)
                || Regex.IsMatch(actualFileName, "^" + regex + "$", RegexOptions.IgnoreCase);
        }
    }
}
