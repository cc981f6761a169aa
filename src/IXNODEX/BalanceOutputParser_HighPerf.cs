/*
 * Reads the number on the last line, using a configurable line separator. It builds a weight from
 * that number, the optional digit count and the default unit, and needs no unit text in the
 * output.
 */
using log4net;

namespace IXNODEX
{
    public class BalanceOutputParser_HighPerf : IDeviceOutputParser<WeightValue>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BalanceOutputParser_HighPerf));

        public WeightUnit DefaultUnit { get; set; }

        public int? NumberOfDigits { get; set; }

        public char NewLineChar { get; set; } = '\n';

        public int MinBufferLengthToParse { get { return 3;} }

        public WeightValue Parse(byte[] rawData, string dataAsString)
        {
            var value = Helper.Numbers.ExtractNumberDigitOfLastLineInString(dataAsString, true, NewLineChar);
            // If no number can be extracted, the result is null.
            if(value == null) return null;

            return WeightValue.FromUnit(value.Value, NumberOfDigits, DefaultUnit);
        }
    }
}
