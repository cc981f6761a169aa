using System;
using System.Collections.Generic;
using System.Linq;
using log4net;


namespace IXNODEX
{
    public abstract class StabilityDetector_TimeBased
    {
        #region LEs

        public class Entry
        {
            #region Ctor

            public Entry(DateTime time, double value)
            {
                RecordTime = time;
                Value = value;
            }

            #endregion
            #region Properties

            public DateTime RecordTime { get; set; }
            public double Value { get; set; }
            #endregion
        }

        #endregion
        #region Members
        protected DateTime _lastValueReceivedDate;

        #endregion
        #region Properties
        /// <summary>
        /// The timeout for LastValueReceived.
        /// If receiving the last value took longer than this timeout then a IXNODEXTimeoutException is thrown.
        /// Default no timeout.
        /// </summary>
        public TimeSpan? LastValueReceivedTimeout { get; set; }

        public abstract bool HasListeners { get; }

        /// <summary>
        /// Time to check backwards in time for possibly stable values.
        /// Length of the time window.
        /// </summary>
        public TimeSpan MaxStabilityTime { get; set; }

        /// <summary>
        /// Default tolerance for the values recorded within the stability window.
        /// abs(average - [value1...n]) <= Tolerance --> Stable.
        /// </summary>
        public double DefaultStabilityTolerance { get; set; }
        /// <summary>
        /// Number of values within the stability window (MaxStabilityTime; start = Date.Now - MaxStabilityTime)
        /// that are required before the values are analyzed.
        /// </summary>
        public int NumberOfValuesWithinStabilityWindowRequired { get; set; }

        /// <summary>
        /// NumberOfValuesWithinStabilityWindowRequired may be overwritten by this value if not null.
        /// Because the windows may become smaller it may never reach NumberOfValuesWithinStabilityWindowRequired.
        /// </summary>
        public int? NumberOfValuesWithinStabilityWindowRequiredAdapted { get; set; } = null;

        #endregion
        #region ctor

        public StabilityDetector_TimeBased(TimeSpan maxStabilityTime, double defaultStabilityTolerance, int numberOfValuesWithinStabilityWindowRequired, TimeSpan? valueReceivedTimeout)
        {
            MaxStabilityTime = maxStabilityTime;
            DefaultStabilityTolerance = defaultStabilityTolerance;
            NumberOfValuesWithinStabilityWindowRequired = numberOfValuesWithinStabilityWindowRequired;
            LastValueReceivedTimeout = valueReceivedTimeout;
        }
        #endregion





        /// <summary>
        /// Ordered by date ascending, oldest first.
        /// </summary>
        private Queue<StabilityDetector_TimeBased.Entry> _entriesInWindow = new Queue<Entry>();

        protected object _lastValueLock = new object();

        #region Private Methods

        protected void OnValueReceived(double newValue)
        {
            // record entry
            var now = DateTime.Now;

            var entry = new Entry(now, newValue);

            lock (_entriesInWindow)
            {
                _entriesInWindow.Enqueue(entry);
            }


            lock(_lastValueLock)
            {
                _lastValueReceivedDate = now;
            }

            var oldestValidDateTime = now - MaxStabilityTime;

            // Remove old entries 
            lock (_entriesInWindow)
            {
                while (true)
                {
                    var e = _entriesInWindow.Peek();

                    if (e.RecordTime < oldestValidDateTime)
                        _entriesInWindow.Dequeue();
                    else
                        break;
                }
            }

            if (HasListeners)
            {
                // tell event listeners (weightValueIsStable).
                double tmp;
                var isStable = TestValuesStable(out tmp);
                if (isStable)
                    OnValueIsStable(tmp);
            }
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Checks if the values are stable using MaxStabilityTime and DefaultStabilityTolerance
        /// This may need a lot of time and should always be called from a worker thread.
        /// </summary>
        public bool IsValuesStable()
        {
            return IsValuesStable(MaxStabilityTime, DefaultStabilityTolerance);
        }

        /// <summary>
        /// Checks if the values are stable for given stabilityTime and stabilityTolerance.
        /// This may need a lot of time and should always be called from a worker thread.
        /// </summary>
        /// <exception cref="IXNODEXArgumentOutOfRangeException"></exception>
        public bool IsValuesStable(TimeSpan stabilityTime, double stabilityTolerance)
        {
            double tmp;

            return TestValuesStable(out tmp, stabilityTime, stabilityTolerance);
        }

        /// <summary>
        /// Tests if the values are stable for MaxStabilityTime with tolerance DefaultStabilityTolerance.
        /// DOES NOT remove old values, does not fire event.
        /// This may need a lot of time and should always be called from a worker thread.
        /// </summary>
       private bool TestValuesStable(out double average)
        {
            return TestValuesStable(out average, MaxStabilityTime, DefaultStabilityTolerance);
        }

        /// <summary>
        /// the detection window moves (time > now-stabilityTime)
        /// but MaxStabilityTime, should be >= stabilityTime.
        /// DOES NOT remove old values, does not fire event.
        /// This may need a lot of time and should always be called from a worker thread.
        /// </summary>
        /// <exception cref="IXNODEXArgumentOutOfRangeException">if stabilityTolerance ==0</exception>
        private bool TestValuesStable(out double average, TimeSpan stabilityTime, double stabilityTolerance)
        {
            if (stabilityTolerance.Is0())
                throw new IXNODEXArgumentOutOfRangeException("Stability tolerance is 0, not supported.");

            // if too few values: false
            if (_entriesInWindow.Count < (NumberOfValuesWithinStabilityWindowRequiredAdapted ?? NumberOfValuesWithinStabilityWindowRequired))
            {
                average = double.MinValue; // illegal value to notify the caller
                return false;
            }

            if (stabilityTime > MaxStabilityTime)
                throw new IXNODEXArgumentOutOfRangeException("Given stability time is longer than the data we have.");

            // older than this time not considered
            
            var minRecordTime = DateTime.Now - stabilityTime;

            double[] values;
            lock (_entriesInWindow)
            {
                values = _entriesInWindow.Where(e => e.RecordTime >= minRecordTime).Select(e => e.Value).ToArray();
            }

            if (values.Length == 0)
            {
                average = double.MinValue; // illegal value to notify the caller
                return false;
            }

            average = values.Average();

            // make sure that all values are within tolerance
            foreach (var currVal in values)
            {
                var deltaValues = Math.Abs(currVal - average);

                if (!deltaValues.ApproximatelySmallerEqual(stabilityTolerance))
                    return false; // not stable
            }

            // stable
            return true;
        }



        #endregion

        #region AbstractMethods

        protected abstract void OnValueIsStable(double stableValue);

        #endregion
    }



}
