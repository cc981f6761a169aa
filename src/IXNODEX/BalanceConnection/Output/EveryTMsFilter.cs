/*
 * Limits packages to at most one per Ms milliseconds and marks the rest as dismissed, timing
 * parsed and raw packages separately.
 */
using System;
using IXNODEX.BalanceConnection.Output.Properties;

namespace IXNODEX.BalanceConnection.Output {
    public class EveryTMsFilterConfiguration : OutputConfiguration {
        private int _ms;
        public int Ms {
            get {
                return _ms;
            }
            set {
                SetProperty(ref _ms, value, nameof(Ms));
            }
        }
    }
    public class EveryTMsFilter : BaseOutputFilter<EveryTMsFilterConfiguration> {
        public int Ms { get; set; }
        /// <summary>
        /// Both timestamps start at MinValue, so the first package of each kind always passes.
        /// </summary>
        protected DateTime _lastRaw = DateTime.MinValue;
        protected DateTime _lastParsed = DateTime.MinValue;

        public EveryTMsFilter() {
            Ms = 0;
        }
        public EveryTMsFilter(int ms) {
            Ms = ms;
        }

        public override string Description => string.Format(Resources.FilterAlleX0Ms, Ms);

        /// <summary>
        /// Only packages that pass move the timestamp, so the interval counts from the last package
        /// that passed. With Ms 500, packages at 0, 200 and 600 ms give pass, dismiss, pass. With
        /// Ms 0 every package passes while the clock moves forward.
        /// </summary>
        protected override Result ProcessFilterInternal(PipelinePackage package) {
            var now = DateTime.Now;
            if (package.IsParsed) {
                if ((now - _lastParsed).TotalMilliseconds < Ms) {
                    package.Dismiss = true;
                } else {
                    _lastParsed = now;
                }
            } else {
                if ((now - _lastRaw).TotalMilliseconds < Ms) {
                    package.Dismiss = true;
                } else {
                    _lastRaw = now;
                }
            }
            return Result.Success();
        }

        protected override void FillConfigurationInternal(EveryTMsFilterConfiguration cfg) {
            base.FillConfigurationInternal(cfg);

            cfg.Ms = Ms;
        }

        protected override void InitInternal(EveryTMsFilterConfiguration configuration) {
            Ms = configuration.Ms;
        }
    }
}
