/*
 * Turns the last numeric line of a device's text output into a weight: it reads the raw number,
 * optionally maps it to a signed value, and scales it to milligrams by a fixed factor.
 */
using log4net;
using System;
using System.Linq;

namespace IXNODEX
{
    public class BalanceOutputParser_ADValue : IDeviceOutputParser<WeightValue>
    {
        #region SignedNumberNeg       - Threshold for negative numbers
        /// <summary>
        /// Threshold above which a value is treated as negative
        /// </summary>
        public const Int32 SignedNumberNegPointA = 8388608;
        #endregion

        #region SignedNumberNegPointB - Offset for negative numbers
        /// <summary>
        /// Offset subtracted from negative numbers
        /// </summary>
        public const Int32 SignedNumberNegPointB = 16777216;
        #endregion

        private static readonly ILog _logger = LogManager.GetLogger(typeof(BalanceOutputParser_ADValue));

        public double ADToWvFactor { get; private set; }

        public bool With16MioSignedNumbers { get; set; }

        /// <summary>
        /// At least five characters must be buffered before a parse is attempted.
        /// </summary>
        public int MinBufferLengthToParse { get { return 5;} }

        public BalanceOutputParser_ADValue(double adToWvFactor, bool with16MioSignedNumbers)
        {
            ADToWvFactor = adToWvFactor;
            With16MioSignedNumbers = with16MioSignedNumbers;
        }

        public WeightValue Parse(byte[] rawData, string dataAsString)
        {
            // A null result means no number could be read, and the parse then yields no weight.
            var value = Helper.Numbers.ExtractNumberDigitOfLastLineInString(dataAsString, false, '\n');
            if(value == null) return null;

            // With the option on, raw values above 8388608 (2^23) are treated as negative 24-bit
            // numbers. For example, 16777215 becomes 16777215 - 16777216 = -1.
            if (With16MioSignedNumbers && value.Value > SignedNumberNegPointA)
            {
                value = value.Value - SignedNumberNegPointB;
            }

            // The factor converts raw counts to milligrams. For example, a raw 12345 with factor
            // 0.1 gives 1234.5 mg.
            return WeightValue.FromMg(value.Value * ADToWvFactor, false);
        }
    }
}
