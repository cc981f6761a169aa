/*
 * Computes a moving average of a numeric variable over a time window of parsed packages, writes it
 * back into each package, and can mark or hold back values that are not stable. Each parsed
 * package adds its value to a queue trimmed to the window. The queue may then be cut after a
 * sudden jump, and the average may leave out the values farthest from it. With StabilityTolerance
 * on, a Stable variable is added, and with OnlyStableValues also set, unstable packages are
 * dismissed. All window work runs under one lock, and InitInternal applies the configuration and
 * re-arms the stable-value latch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection.Output {
    public class StabilityFilterConfiguration : OutputConfiguration {
        private int _timeWindowMs;
        private bool _outlierDetection;
        private int _outlierCounter;
        private bool _swapThreshold;
        private WeightValue _swapThresholdValue;
        private bool _stabilityTolerance;
        private WeightValue _stabilityToleranceValue;
        private bool _onlyStableValues;
        private bool _onlyStableValueOnce;

        public int TimeWindowMs {
            get {
                return _timeWindowMs;
            }
            set {
                SetProperty(ref _timeWindowMs, value, nameof(TimeWindowMs));
            }
        }

        public bool OutlierDetection {
            get {
                return _outlierDetection;
            }
            set {
                SetProperty(ref _outlierDetection, value, nameof(OutlierDetection));
            }
        }

        public int OutlierCounter {
            get {
                return _outlierCounter;
            }
            set {
                SetProperty(ref _outlierCounter, value, nameof(OutlierCounter));
            }
        }

        public bool SwapThreshold {
            get {
                return _swapThreshold;
            }
            set {
                SetProperty(ref _swapThreshold, value, nameof(SwapThreshold));
            }
        }

        public WeightValue SwapThresholdValue {
            get {
                return _swapThresholdValue;
            }
            set {
                SetProperty(ref _swapThresholdValue, value, nameof(SwapThresholdValue));
            }
        }

        public bool StabilityTolerance {
            get {
                return _stabilityTolerance;
            }
            set {
                SetProperty(ref _stabilityTolerance, value, nameof(StabilityTolerance));
            }
        }

        public WeightValue StabilityToleranceValue {
            get {
                return _stabilityToleranceValue;
            }
            set {
                SetProperty(ref _stabilityToleranceValue, value, nameof(StabilityToleranceValue));
            }
        }

        public bool OnlyStableValues {
            get {
                return _onlyStableValues;
            }
            set {
                SetProperty(ref _onlyStableValues, value, nameof(OnlyStableValues));
            }
        }

        public bool OnlyStableValueOnce {
            get {
                return _onlyStableValueOnce;
            }
            set {
                SetProperty(ref _onlyStableValueOnce, value, nameof(OnlyStableValueOnce));
            }
        }
    }

    public class StabilityFilter : BaseOutputFilter<StabilityFilterConfiguration> {
        public TimeSpan TimeWindow { get; set; }

        public string SourceVariableName { get; set; }
        public string AverageVariableName { get; set; }

        public bool OutlierDetection { get; set; }
        public int OutlierCounter { get; set; }
        public bool SwapThreshold { get; set; }
        public WeightValue SwapThresholdValue { get; set; }

        public bool StabilityTolerance { get; set; }
        public WeightValue StabilityToleranceValue { get; set; }

        public bool OnlyStableValues { get; set; }
        public bool OnlyStableValueOnce { get; set; }

        /// <summary>
        /// Latch for OnlyStableValueOnce: it stays true until a stable package has been let
        /// through, and any unstable package sets it again.
        /// </summary>
        bool _sendNextStableValue;

        object _windowLock = new object();
        Queue<DataEntry> _window = new Queue<DataEntry>();
        /// <summary>
        /// Number of entries the jump check compares. It stays 3 unless OutlierDetection is on when
        /// RefreshFromConfig runs, in which case it becomes OutlierCounter.
        /// </summary>
        int _thresholdCounter = 3;

        public StabilityFilter() {
            TimeWindow = TimeSpan.FromMilliseconds(2000);

            OutlierDetection = false;
            OutlierCounter = 2;
            SwapThreshold = false;

            StabilityTolerance = false;

            OnlyStableValues = false;
            OnlyStableValueOnce = false;

            SourceVariableName = "weight";
            AverageVariableName = "averageWeight";

            RefreshFromConfig();
        }

        /// <summary>
        /// Must run after the settings change, since it reads OutlierDetection and OutlierCounter.
        /// </summary>
        private void RefreshFromConfig() {
            _sendNextStableValue = true;
            if (OutlierDetection) _thresholdCounter = OutlierCounter;
        }

        public override string Description => "Stability-Filter";

        protected override Result ProcessFilterInternal(PipelinePackage package) {
            // Raw packages pass through untouched.
            if (!package.IsParsed) return Result.Success();

            lock (_windowLock) {
                var now = DateTime.Now;
                // Entries whose creation date is earlier than this lie outside the window.
                var start = now - TimeWindow;

                var tmp = package.Data;
                var tmpVar = tmp.GlobalGroup.Variables[SourceVariableName];
                var tmpData = tmpVar?.Value;

                // Returns an error result instead of throwing when the variable is missing or has
                // no value.
                if (tmpData == null) {
                    return Result.Error("Package does not contain source variable weight.");
                }

                string gemUnit;
                // The parsed value becomes a number and its unit is kept, so the thresholds and
                // the stored average use that same unit.
                var gem = ParsedVariableDataBase.ParsedValueToFloat(tmpData, out gemUnit);

                _window.Enqueue(new DataEntry { DateTime = tmp.CreationDate, Value = gem });

                // Trims by package creation date but always keeps at least the entry just added.
                // The window is therefore never empty, and the averages below always have entries
                // to divide by.
                while (_window.Count > 1) {
                    var oldest = _window.Peek();
                    if (oldest.DateTime < start)
                        _window.Dequeue();
                    else
                        break;
                }

                int count = _window.Count;

                // Jump check with N = _thresholdCounter: once there are more than 3N entries, it
                // compares the average of the oldest N with the average of the newest N. If they
                // differ by more than SwapThresholdValue, it dequeues count − N entries so only
                // the newest N remain. With N 3 and 10 entries, 7 are dropped and the 3 newest
                // stay.
                if (SwapThreshold && count > 3 * _thresholdCounter) {
                    double newValues = CalculateAverage(_window.Skip(count - _thresholdCounter));
                    double oldValues = CalculateAverage(_window.Take(_thresholdCounter));

                    if (Math.Abs(oldValues - newValues) > SwapThresholdValue.ValueInUnit(gemUnit)) {
                        for (int i = _thresholdCounter; i < count; i++) {
                            _window.Dequeue();
                        }
                        count = _window.Count;
                    }
                }

                var averageValue = CalculateAverage(_window);

                // Leaves out the OutlierCounter values farthest from the average and averages the
                // rest by subtracting their sum from the total. Seven 10s and one 40 with
                // OutlierCounter 2: count 8 > 6, average 13.75, the 40 and one 10 are removed (sum
                // 50), and (110 − 50) / 6 = 10.
                if (OutlierDetection && count > 3 * OutlierCounter) {
                    var newSum = _window.OrderByDescending(x => Math.Abs(x.Value - averageValue)).Take(OutlierCounter).Sum(x => x.Value);
                    var sum = averageValue * count - newSum;
                    var divideCounter = count - OutlierCounter;

                    averageValue = sum / divideCounter;
                }

                // The average is stored as text with the source unit under AverageVariableName.
                var avgVariable = new UnitValueVariableData(averageValue.ToString(), gemUnit);

                package.Data.GlobalGroup.AddVariable(AverageVariableName, avgVariable, ParsedData.VariableSources.Automatic);

                if (StabilityTolerance) {
                    bool istStable = false;
                    var firstInWindow = _window.First().DateTime;
                    var timeWindowTolerance = TimeWindow.Multiply(0.1);
                    // Stability needs a nearly full window: the oldest entry must lie within the
                    // first 10% of the window. With 2000 ms, it must be more than 1800 ms older
                    // than now.
                    if (firstInWindow - start < timeWindowTolerance) {
                        // The spread between the highest and lowest value must stay below
                        // StabilityToleranceValue in the source unit.
                        var tmpDif = Math.Abs(_window.Max(x => x.Value) - _window.Min(x => x.Value));

                        if (tmpDif < StabilityToleranceValue.ValueInUnit(gemUnit)) {
                            istStable = true;
                        }
                    }

                    // Added as a string variable holding true or false.
                    var b = new StringVariableData(istStable ? "true" : "false");
                    package.Data.GlobalGroup.AddVariable("Stable", b, ParsedData.VariableSources.Automatic);

                    // Unstable packages are dismissed and re-arm the latch. Stable ones pass,
                    // except that with OnlyStableValueOnce only the first stable package after an
                    // unstable one passes.
                    if (OnlyStableValues) {
                        if (!istStable) {
                            _sendNextStableValue = true;
                            package.Dismiss = true;
                        } else {
                            if (!_sendNextStableValue && OnlyStableValueOnce)
                                package.Dismiss = true;
                            else {
                                _sendNextStableValue = false;
                            }
                        }
                    }
                }
            }

            return Result.Success();
        }

        /// <summary>
        /// Enumerates the entries twice, once to count and once to sum. An empty sequence gives NaN
        /// from the double division.
        /// </summary>
        private double CalculateAverage(IEnumerable<DataEntry> entries) {
            var cnt = entries.Count();
            double sum = 0;

            foreach (var i in entries) {
                sum += i.Value;
            }

            return sum / cnt;
        }

        private class DataEntry {
            public DateTime DateTime { get; set; }
            public double Value { get; set; }
        }
        protected override void FillConfigurationInternal(StabilityFilterConfiguration cfg) {
            base.FillConfigurationInternal(cfg);

            // The cast to int drops fractional milliseconds.
            cfg.TimeWindowMs = (int)TimeWindow.TotalMilliseconds;
            cfg.OutlierDetection = OutlierDetection;
            cfg.OutlierCounter = OutlierCounter;
            cfg.SwapThreshold = SwapThreshold;
            cfg.SwapThresholdValue = SwapThresholdValue;

            cfg.StabilityTolerance = StabilityTolerance;
            cfg.StabilityToleranceValue = StabilityToleranceValue;

            cfg.OnlyStableValues = OnlyStableValues;
            cfg.OnlyStableValueOnce = OnlyStableValueOnce;
        }

        /// <summary>
        /// These values replace the constructor defaults. RefreshFromConfig must follow so the
        /// jump-check size and the latch match the new settings.
        /// </summary>
        protected override void InitInternal(StabilityFilterConfiguration configuration) {
            TimeWindow = TimeSpan.FromMilliseconds(configuration.TimeWindowMs);

            OutlierDetection = configuration.OutlierDetection;
            OutlierCounter = configuration.OutlierCounter;
            SwapThreshold = configuration.SwapThreshold;
            SwapThresholdValue = configuration.SwapThresholdValue;

            StabilityTolerance = configuration.StabilityTolerance;
            StabilityToleranceValue = configuration.StabilityToleranceValue;

            OnlyStableValues = configuration.OnlyStableValues;
            OnlyStableValueOnce = configuration.OnlyStableValueOnce;

            RefreshFromConfig();
        }
    }
}
