/*
 * Base for output pipeline elements: it holds the element's identity, its enable flag and the
 * two-way links to upstream sources and downstream sinks, and it runs each incoming package
 * through a fixed sequence before the subclass sees it. Process raises DataReceived, stores the
 * package in a capped history, calls the forced-reopen hook when asked to, and then calls
 * ProcessInternal, logging any exception instead of rethrowing it. GetConfiguration and Init map
 * between the element and its typed configuration, and each hands the subclass-specific part to an
 * overridable hook. One lock guards the link lists, and every successful link change ends in the
 * OnSourcesChanged or OnSinksChanged hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXNODEX.Com;
using log4net;

namespace IXNODEX.BalanceConnection.Output {
    public abstract class BaseOutputPipelineElement<ConfigurationType> : IOutputPipelineElement where ConfigurationType : OutputConfiguration {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BaseOutputPipelineElement<>));

        public abstract PortState LatestState { get; }
        public abstract string Description { get; }

        public List<Guid> TmpSinkIDs { get; set; }
        public List<Guid> TmpSourceIDs { get; set; }
        public List<PackageSourceModes> FilterSourceModes { get; set; }

        public event OutStateChangedEventHandler StateChanged;
        public event PackageReceivedEventHandler DataReceived;

        public Guid ID { get; private set; }
        public int Ordering => 0;
        public string UserDescription { get; set; }

        public string DescriptionWithUserDescription {
            get {
                if (UserDescription.IsNullOrWhitespace()) return Description;

                return $"{Description} ({UserDescription})";
            }
        }

        public bool Enabled { get; set; }
        public string PlaySoundOnReceive { get; set; }

        /// <summary>
        /// Guards Sources and Sinks. The link methods call each other on the same thread while
        /// holding it, which works because C# lock is re-entrant.
        /// </summary>
        private object _lock = new object();
        private object _latestPackagesLock = new object();
        /// <summary>
        /// Holds at most the last 100 processed packages and is guarded by _latestPackagesLock.
        /// </summary>
        private Queue<PipelinePackage> _latestPackages;
        public BaseOutputPipelineElement() {
            ID = Guid.NewGuid();
            Enabled = true;

            Sources = new List<IPipelinePackageSource>();
            Sinks = new List<IOutputPipelineElement>();
            _latestPackages = new Queue<PipelinePackage>();
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while links change.
        /// </summary>
        public IEnumerable<IPipelinePackageSource> PackageSources {
            get {
                lock (_lock) {
                    return Sources.ToList();
                }
            }
        }

        public IEnumerable<IPipelinePackageSink> PackageSinks {
            get {
                lock (_lock) {
                    return (Sinks).ToList();
                }
            }
        }

        public List<IPipelinePackageSource> Sources { get; set; }
        public List<IOutputPipelineElement> Sinks { get; set; }


        public Encoding Encoding { get; set; }
        public Encoding DefaultEncoding { get => RawData.DefaultEncoding; }
        /// <summary>
        /// Uses RawData.DefaultEncoding when no explicit Encoding is set.
        /// </summary>
        public Encoding EncodingFB { get => Encoding ?? DefaultEncoding; }

        /// <summary>
        /// The history and the DataReceived event see every package before the subclass runs,
        /// including packages whose processing later throws.
        /// </summary>
        public void Process(PipelinePackage package) {
            OnDataReceived(package);

            RecordPipelinePackage(package);

            if (package.ForceReopen) OnForcedReopen(package);
            // Exceptions from the subclass are logged and swallowed, so one bad package does not
            // stop the caller's loop.
            try {
                ProcessInternal(package);
            } catch (Exception ex) {
                _logger.Error($"Failed processing package: {ex.FlatMessage()}");
            }
        }

        protected virtual void OnForcedReopen(PipelinePackage package) { }

        protected abstract void ProcessInternal(PipelinePackage package);

        protected virtual void FillConfigurationInternal(ConfigurationType cfg) { }

        public OutputConfiguration GetConfiguration() {
            // Activator.CreateInstance<T> needs a public parameterless constructor on
            // ConfigurationType and throws if there is none.
            var res = Activator.CreateInstance<ConfigurationType>();

            res.ID = ID;
            res.Enabled = Enabled;
            res.UserDescription = UserDescription;
            res.PlaySoundOnReceive = PlaySoundOnReceive;

            res.OutputTypeName = this.GetType().FullName;

            // Links are stored only as IDs, not as the linked objects.
            res.SourceIDs = Sources.Select(s => s.ID).ToList();
            res.SinkIDs = Sinks.Select(s => s.ID).ToList();

            res.FilterSourceModes = FilterSourceModes;

            // Runs last, so a subclass can overwrite any base field set above.
            FillConfigurationInternal(res);

            return res;
        }

        public void Init(OutputConfiguration cfg) {
            ID = cfg.ID;
            Enabled = cfg.Enabled;
            UserDescription = cfg.UserDescription;
            PlaySoundOnReceive = cfg.PlaySoundOnReceive;

            // Only the link IDs are kept here; this method does not rebuild Sources or Sinks from
            // them.
            TmpSinkIDs = cfg.SinkIDs;
            TmpSourceIDs = cfg.SourceIDs;
            FilterSourceModes = cfg.FilterSourceModes;

            // The double cast compiles for any generic type but throws InvalidCastException at run
            // time if cfg is not a ConfigurationType.
            InitInternal((ConfigurationType)(object)cfg);
        }

        protected abstract void InitInternal(ConfigurationType cfg);

        protected void OnDataReceived(PipelinePackage package) {
            DataReceived?.Invoke(package);
        }

        protected virtual void OnStateChanged(PortState oldState) {
            StateChanged?.Invoke(this, LatestState, oldState);
        }

        private void RecordPipelinePackage(PipelinePackage package) {
            lock (_latestPackagesLock) {
                _latestPackages.Enqueue(package);
                // Drops the oldest entries once more than 100 are queued, so the 101st package
                // pushes out the first.
                while (_latestPackages.Count > 100) {
                    _latestPackages.Dequeue();
                }
            }
        }

        public IEnumerable<PipelinePackage> GetLatestPackages() {
            lock (_latestPackagesLock) {
                return _latestPackages.ToList();
            }
        }
        #region INFC

        public event PropertyChangedHandler PropertyChanged;
        public event PropertyChangingHandler PropertyChanging;

        protected void OnPropertyChanging<T>(string propertyName, T oldValue, T newValue) {
            PropertyChanging?.Invoke(this, propertyName, oldValue, newValue);
        }

        protected void OnPropertyChanged<T>(string propertyName, T oldValue, T newValue) {
            PropertyChanged?.Invoke(this, propertyName, oldValue, newValue);
        }

        /// <summary>
        /// Does nothing when the value is equal. Otherwise the order is onChanging,
        /// PropertyChanging, assignment, onChanged, PropertyChanged, so handlers for the changing
        /// step still see the old backing value.
        /// </summary>
        protected void SetProperty<T>(ref T backingStore, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null, Action<T, T> onChanged = null, Action<T, T> onChanging = null) {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return;

            var oldValue = backingStore;
            if (onChanging != null)
                onChanging(oldValue, value);
            OnPropertyChanging(propertyName, oldValue, value);

            backingStore = value;

            if (onChanged != null)
                onChanged(oldValue, value);
            OnPropertyChanged(propertyName, oldValue, value);
        }

        #endregion INFC

        /// <summary>
        /// The cast throws InvalidCastException for sinks that are not output elements.
        /// </summary>
        public virtual bool AddSink(IPipelinePackageSink sink) {
            lock (_lock) {
                var s = ((IOutputPipelineElement)sink);
                // This check ends the mutual recursion. sink.AddSource calls AddSink back on this
                // element, and that call returns false because the sink is already listed.
                if (Sinks.Contains(s)) return false;

                // The sink is added before the other side is called, so the callback finds it
                // already present.
                Sinks.Add(s);
                sink.AddSource(this);

                OnSinksChanged();
                return true;
            }
        }
        public virtual bool RemoveSink(IPipelinePackageSink sink) {
            lock (_lock) {
                var s = ((IOutputPipelineElement)sink);
                if (!Sinks.Contains(s)) return false;

                Sinks.Remove(s);
                sink.RemoveSource(this);

                OnSinksChanged();
                return true;
            }
        }

        /// <summary>
        /// Mirrors AddSink: src.AddSink calls AddSource back here, and that call stops at the
        /// Contains check. Null sources are refused.
        /// </summary>
        public virtual bool AddSource(IPipelinePackageSource src) {
            lock (_lock) {
                var s = src;
                if (s == null || Sources.Contains(s)) return false;

                Sources.Add(s);
                src.AddSink(this);

                OnSourcesChanged();
                return true;
            }
        }

        /// <summary>
        /// As in RemoveSink, the callback from src.RemoveSink returns false because the source has
        /// already been removed.
        /// </summary>
        public virtual bool RemoveSource(IPipelinePackageSource src) {
            lock (_lock) {
                var s = src;
                if (!Sources.Contains(s)) return false;

                Sources.Remove(s);
                src.RemoveSink(this);

                OnSourcesChanged();
                return true;
            }
        }

        public virtual void RemoveAllSources() {
            lock (_lock) {
                // Iterates over a copy because RemoveSource changes Sources during the loop.
                foreach (var src in Sources.ToList()) {
                    RemoveSource(src);
                }
            }
        }

        /// <summary>
        /// Uses the same copy-then-remove pattern as RemoveAllSources, applied to the sink list.
        /// </summary>
        public virtual void RemoveFromAllSinks() {
            lock (_lock) {
                foreach (var sink in Sinks.ToList()) {
                    RemoveSink(sink);
                }
            }
        }

        /// <summary>
        /// Inserts filter between this element and its former sources. This element keeps filter as
        /// its only source, and each former source is linked to filter instead, so sources A and B
        /// become A→filter→this and B→filter→this.
        /// </summary>
        public virtual void AddSourceBefore(IOutputFilter filter) {
            var oldSrcs = Sources.ToList();

            RemoveAllSources();
            AddSource(filter);

            foreach (var oldSrc in oldSrcs) {
                filter.AddSource(oldSrc);
            }
        }
        /// <summary>
        /// Reports an error when no source is linked or when the latest port state marks the
        /// configuration as invalid.
        /// </summary>
        public virtual bool HasConfigurationError {
            get {
                if (!Sources.SafeAny()) return true;
                if (LatestState != null && LatestState.IsConfigurationError) return true;

                return false;
            }
        }

        protected virtual void OnSourcesChanged() {
            OnSinksOrSourcesChanged();
        }

        protected virtual void OnSinksChanged() {
            OnSinksOrSourcesChanged();
        }

        protected virtual void OnSinksOrSourcesChanged() {
        }

        /// <summary>
        /// Runs the full Process path again, so the package is also raised and recorded a second
        /// time.
        /// </summary>
        public void ReprocessPackage(PipelinePackage latestPackage) {
            Process(latestPackage);
        }
    }
}
