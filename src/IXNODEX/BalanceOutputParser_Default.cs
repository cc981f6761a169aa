/*
 * Parses a weight from text output by finding the last complete line that holds a number followed
 * by kg or g. If no such line exists and unitless values are allowed, it takes a bare number and
 * appends the default unit. The chosen text is handed to WeightValue.TryFromString.
 */
using log4net;
using System;
using System.Text.RegularExpressions;

namespace IXNODEX
{
    public class BalanceOutputParser_Default : IDeviceOutputParser<WeightValue>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BalanceOutputParser_Default));

        public WeightUnit DefaultUnit { get; set; }

        public bool AllowNoUnit { get; set; }

        /// <summary>
        /// A match needs a CR or LF on both sides, so a line still missing its terminator is not
        /// matched yet. For example, "\r\n+ 12.5 g\r\n" captures "+ 12.5 g". The decimal separator
        /// may be '.' or ','.
        /// </summary>
        protected Regex regEx = new Regex(@"[\r\n][^\r\n]*?(?<code>[+-]?\s*(\d+[.,])?\d+\s*(kg|g))[^\r\n]*?[\r\n]",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        protected Regex regExNoUnit = new Regex(@"[\r\n][^\r\n]*?(?<code>[+-]?\s*(\d+[.,])?\d+\s*)[^\r\n]*?[\r\n]",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

        public int MinBufferLengthToParse { get { return (AllowNoUnit ? 1 : 3);} }

        public WeightValue Parse(byte[] rawData, string dataAsString)
        {
            bool noUnit = false;
            string cleanData = CleanOutput(dataAsString);
            var matches = regEx.Matches(cleanData);

            if (matches.Count == 0 && AllowNoUnit)
            {
                matches = regExNoUnit.Matches(cleanData);
                noUnit = true;
            }

            if(matches.Count > 0)
            {
                // The last match is the most recent reading in the buffer.
                var match = matches[matches.Count - 1];

                var weightString = match.Groups["code"].Value;
                weightString = weightString.ToLower().TrimWithNewlines();

                // If DefaultUnit is null, nothing is appended.
                if(noUnit) weightString += DefaultUnit?.ToString();

                return WeightValue.TryFromString(weightString);
            }
            else
            {
                return null;
            }
        }

        private string CleanOutput(string output)
        {
            // Brackets and slashes are stripped before matching, so they cannot break up the
            // number or its unit.
            output = output.RemoveAnyOf(new char[]{'[', ']', '/'});
            return output;
        }
    }
}
