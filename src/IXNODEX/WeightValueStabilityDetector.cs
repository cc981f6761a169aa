/*
 * Specializes the unit-value stability detector for weights and exposes the tolerance as a
 * WeightValue. The new property hides the base double only through this type and converts to and
 * from the base number, so both views share one stored tolerance.
 */
using System;


namespace IXNODEX
{
    public class WeightValueStabilityDetector : UnitValueStabilityDetector<WeightValue>
    {
        #region Properties

        /// <summary>
        /// Default tolerance for the values recorded within the stability window as weight.
        /// </summary>
        public new WeightValue DefaultStabilityTolerance
        {
            get { return WeightValue.FromBaseValue(base.DefaultStabilityTolerance); }
            set { base.DefaultStabilityTolerance = value.Value; }
        }

        #endregion
        #region ctor

        public WeightValueStabilityDetector(TimeSpan stabilityTime, WeightValue stabilityTolerance, int numberOfValuesWithinStabilityWindowRequired, TimeSpan? valueReceivedTimeout)
            : base(stabilityTime, stabilityTolerance, numberOfValuesWithinStabilityWindowRequired, valueReceivedTimeout)
        {
        }

        #endregion
    }



}
