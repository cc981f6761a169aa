/*
 * Adapts the time-window stability detector to typed unit values and lets a caller block until a
 * stable reading appears. Incoming values go through ValueReceived to the base detector as plain
 * numbers. Whenever HasListeners is true, the base tests the window after each value and, if it is
 * stable, calls OnValueIsStable, which converts the average back to a unit value, stores it with
 * its time under _lastValueLock and raises ValueIsStable. GetNextStableIndication raises
 * HasListeners through a flag, clears the stored result and polls it until a newer stable value
 * arrives, the timeout passes or values stop arriving.
 */
using System;
using System.Threading;
using log4net;


namespace IXNODEX
{
    public abstract class UnitValueStabilityDetector<UnitValueType> : StabilityDetector_TimeBased
        where UnitValueType : class, IUnitValue
    {
        #region Members

        private static readonly ILog _logger = LogManager.GetLogger(typeof(UnitValueStabilityDetector<UnitValueType>));

        /// <summary>
        /// Volatile because it is written by the waiting caller and read through HasListeners on
        /// the thread that delivers values.
        /// </summary>
        private volatile bool _isWaitingForStableValue = false;

        #endregion
        #region Events

        public delegate void ValueIsStableEvent(UnitValueType weight);

        public event ValueIsStableEvent ValueIsStable;

        #endregion
        #region Properties

        public UnitValueType LastStableWeightValue { get; private set; }

        public DateTime? LastStableWeightValueDate { get; private set; }

        public override bool HasListeners
        {
            // True while a caller waits or anyone is subscribed; when false, the base records
            // values but skips the stability test.
            get { return _isWaitingForStableValue || ValueIsStable != null; }
        }

        #endregion
        #region ctor

        public UnitValueStabilityDetector(TimeSpan stabilityTime, UnitValueType stabilityTolerance, int numberOfValuesWithinStabilityWindowRequired, TimeSpan? valueReceivedTimeout)
            : base(stabilityTime, stabilityTolerance.Value, numberOfValuesWithinStabilityWindowRequired, valueReceivedTimeout)
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Waits for the next stable value using the given stability time and tolerance.
        /// The previous settings are restored afterwards.
        /// </summary>
        public UnitValueType GetNextStableIndication(TimeSpan stabilityTimeout, UnitValueType targetValueMaybe, UnitValueType targetValueTolerance, TimeSpan? stabilityTime, UnitValueType stabilityTolerance)
        {
            var oldStabilityTime = MaxStabilityTime;
            var oldStabilityTolerance = DefaultStabilityTolerance;

            if (stabilityTime.HasValue)
            {
                // While the time is shortened, each incoming value prunes the base queue to the
                // shorter window, so older entries are gone even after the setting is restored.
                if (stabilityTime > MaxStabilityTime)
                    throw new Exception("Given stability time is longer than the data we have.");

                MaxStabilityTime = stabilityTime.Value;
            }

            if (stabilityTolerance != null)
            {
                if (stabilityTolerance.Value.Is0())
                {
                    // The try block below has not started yet, so the stability time changed above
                    // is restored by hand before throwing.
                    MaxStabilityTime = oldStabilityTime;
                    throw new IXNODEXInconsistentDataException("Given stability tolerance is 0. Not supported.");
                }

                DefaultStabilityTolerance = stabilityTolerance.Value;
            }

            try
            {
                return GetNextStableIndication(stabilityTimeout, targetValueMaybe, targetValueTolerance);
            }
            finally
            {
                MaxStabilityTime = oldStabilityTime;
                DefaultStabilityTolerance = oldStabilityTolerance;
            }
        }

        /// <summary>
        /// Waits until a stable value is detected or the stabilityTimeout has passed.
        /// If targetValueMaybe is given, only a stable value near it (within targetValueTolerance) is returned.
        /// Returns null on timeout.
        /// </summary>
        /// <exception cref="IXNODEXTimeoutException">if no value was received within LastValueReceivedTimeout</exception>
        public UnitValueType GetNextStableIndication(TimeSpan stabilityTimeout, UnitValueType targetValueMaybe, UnitValueType targetValueTolerance)
        {
            _isWaitingForStableValue = true;

            lock (_lastValueLock)
            {
                // Clearing the result means a value stored before this call cannot satisfy the
                // wait.
                LastStableWeightValueDate = null;
                LastStableWeightValue = null;
            }

            try
            {
                var startTime = DateTime.Now;
                var endTime = startTime + stabilityTimeout;

                while (DateTime.Now < endTime)
                {
                    lock (_lastValueLock)
                    {
                        // A null date compares false, so only a stable value detected at or after
                        // startTime counts. A value outside the target tolerance is skipped, and
                        // the loop waits for a later stable value to overwrite it.
                        if (LastStableWeightValueDate >= startTime)
                        {
                            if (targetValueMaybe == null || LastStableWeightValue.ApproximateEquals(targetValueMaybe, targetValueTolerance))
                                return LastStableWeightValue;
                        }

                        if (LastValueReceivedTimeout.HasValue)
                        {
                            // If no value has ever arrived, _lastValueReceivedDate is still
                            // DateTime.MinValue, so with a timeout set this throws on the first
                            // pass.
                            if (DateTime.Now > _lastValueReceivedDate + LastValueReceivedTimeout.Value)
                                throw new IXNODEXTimeoutException("LastValueReceivedTimeout: last value = " + _lastValueReceivedDate.ToString());
                        }
                    }

                    // Polling every 10 ms means a stored stable value is noticed up to about that
                    // long after it is stored.
                    Thread.Sleep(10);
                }

                _logger.Warn("GetNextStableIndication timeout. Start: " + startTime
                    + " - Timeout: " + endTime
                    + " - Target value: " + targetValueMaybe
                    + " - Target value tolerance: " + targetValueTolerance
                    + ". Last stable value: " + LastStableWeightValue
                    + " - " + LastStableWeightValueDate);

                return null;
            }
            finally
            {
                // Resets the flag so that, without subscribers, the base stops testing stability
                // on each value.
                _isWaitingForStableValue = false;
            }
        }

        public void ValueReceived(UnitValueType value)
        {
            OnValueReceived(value);
        }

        #endregion
        #region Protected Methods

        protected void OnValueReceived(UnitValueType value)
        {
            base.OnValueReceived(value.Value);
        }

        protected override void OnValueIsStable(double stableValue)
        {
            // The base passes the window average as a plain number, which is rebuilt here into the
            // typed value.
            var stableUnitValue = UnitValue.FromBaseValue<UnitValueType>(stableValue);

            lock (_lastValueLock)
            {
                LastStableWeightValue = stableUnitValue;
                LastStableWeightValueDate = DateTime.Now;
            }

            ValueIsStable?.Invoke(stableUnitValue);
        }

        #endregion
    }



}
