/*
 * Provides a base for output ports that accept pipeline packages and pass them to one background
 * worker thread, which calls the subclass's package handler one package at a time. ProcessInternal
 * only queues each package; the worker dequeues under a shared lock, waits on the monitor when the
 * queue is empty, and logs the messages of each returned Result. Close and Check run their
 * subclass hooks under a separate port-action lock. They store the outcome as the latest port
 * state, and a change notification is raised only when that state differs. Disposing sets a flag
 * and pulses the queue monitor so the worker can leave its loop.
 */
using log4net;
using IXNODEX.Com;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms.Design;

namespace IXNODEX.BalanceConnection.Output
{
    public abstract class OutputPort<ConfigurationType> : BaseOutputPipelineElement<ConfigurationType>, IOutputPort
        where ConfigurationType:OutputConfiguration
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OutputPort<ConfigurationType>));

        /// <summary>
        /// Started in the constructor, so each instance runs its own worker from construction on;
        /// as a background thread it does not keep the process alive.
        /// </summary>
        private Thread _packageProcessThread;

        public IBCCommandContext CurrentCommandContext { get; set; }

        /// <summary>
        /// Serializes CloseInternal and CheckInternal so a subclass never runs both at once. It is
        /// separate from the queue lock, so packages keep queueing while a close or check runs.
        /// </summary>
        private object _portActionLock = new object();

        public override PortState LatestState { get { return _latestState; } }
        private PortState _latestState;
        /// <summary>
        /// Stores the new state and calls OnStateChanged with the previous state only when
        /// SafeEquals reports a difference, so setting the same state twice raises one
        /// notification.
        /// </summary>
        protected void SetLatestState(PortState state)
        {
            if (_latestState.SafeEquals(state) == false)
            {
                var old = _latestState;
                _latestState = state;
                OnStateChanged(old);
            }
        }

        public OutputPort()
            : base()
        {
            _packageProcessThread = new Thread(PackagePipelineSenderThread);
            _packageProcessThread.IsBackground = true;
            _packageProcessThread.Start();

            AllowReopen = true;

            // The field starts at its default value, so this first call goes through the
            // SafeEquals comparison like any later one.
            SetLatestState(PortState.OK());
        }

        private bool _disposed = false;
        ~OutputPort()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Whether or not the call is managed, the flag is set and waiters on the queue lock are
        /// pulsed. A worker blocked in Monitor.Wait then wakes, sees _disposed and ends its loop.
        /// Any later call returns at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {

            }

            _disposed = true;
            lock (_packageQueueLock)
            {
                Monitor.PulseAll(_packageQueueLock);
            }
        }

        protected string PortLogID
        {
            get
            {
                return this.Description;
            }
        }

        Queue<PipelinePackage> _packageQueue = new Queue<PipelinePackage>();
        object _packageQueueLock = new object();
        /// <summary>
        /// When more than 100 packages are waiting, the new package is logged as an error and
        /// dropped instead of queued. For example, with 101 waiting, a 102nd is discarded.
        /// Otherwise it is enqueued and the worker is woken.
        /// </summary>
        protected sealed override void ProcessInternal(PipelinePackage package)
        {
            if (_packageQueue.Count > 100)
            {
                _logger.Error(this.ToString() + ": Too many pending packages in output, discarding package.");
            }
            else
            {
                lock (_packageQueueLock)
                {
                    _packageQueue.Enqueue(package);
                    Monitor.PulseAll(_packageQueueLock);
                }
            }
        }

        /// <summary>
        /// Each pass either takes one package or waits for a pulse. After a wait it loops back
        /// without processing, so the dispose flag and the queue are checked again. Handling runs
        /// outside the lock, so ProcessInternal can keep queueing meanwhile.
        /// </summary>
        void PackagePipelineSenderThread()
        {
            while (_disposed == false)
            {
                PipelinePackage package = null;

                lock (_packageQueueLock)
                {
                    if (_packageQueue.Count > 0)
                        package = _packageQueue.Dequeue();
                    else
                        Monitor.Wait(_packageQueueLock);
                }

                if (package != null)
                {
                    var r = ProcessInternalFromQueue(package);
                    if(r != null)
                    {
                        // Each message kind gets one log entry at its own level, with the messages
                        // joined by newlines.
                        if (r.Warnings.Any()) _logger.Warn("Warnings processing package: " + r.Warnings.ToCommaSeparatedList("\n"));
                        if (r.Errors.Any()) _logger.Error("Errors processing package: " + r.Errors.ToCommaSeparatedList("\n"));
                        if (r.Infos.Any()) _logger.Info("Infos processing package: " + r.Infos.ToCommaSeparatedList("\n"));
                        if (r.DebugInfos.Any()) _logger.Debug("DebugInfos processing package: " + r.DebugInfos.ToCommaSeparatedList("\n"));
                    }
                }
            }
        }

        /// <summary>
        /// Returns success without calling ProcessPackageInternal for a disabled port, or for a
        /// package whose SourceMode is not in a non-empty FilterSourceModes. An empty or null
        /// filter lets every package through. A thrown exception becomes an error Result. The
        /// receive sound plays only for a non-null successful result.
        /// </summary>
        protected Result ProcessInternalFromQueue(PipelinePackage package)
        {
            if (Enabled == false)
                return Result.Success("Disabled port");

            if (FilterSourceModes.SafeAny())
            {
                if (FilterSourceModes.Contains(package.SourceMode) == false)
                {
                    return Result.Success("Filtered package due to source mode filter.");
                }
            }

            try
            {
                var r = ProcessPackageInternal(package);
                if (r != null && r.IsSuccess)
                {
                    if (PlaySoundOnReceive != null) 
                        SoundPlayerHelper.PlaySoundWavOrSystemSound(PlaySoundOnReceive);
                }
                return r;
            }
            catch (Exception e)
            {
                return Result.Error("Error processing package in output port " + this.ToString() + ": " + e.FlatMessage());
            }
        }

        protected abstract Result ProcessPackageInternal(PipelinePackage package);

        /// <summary>
        /// Equality and the hash code both use only ID, so two port instances with the same ID
        /// count as one key in sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            var other = obj as OutputPort<ConfigurationType>;
            if (other == null)
                return false;
            return other.ID == this.ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public bool AllowReopen { get; private set; }
        /// <summary>
        /// AllowReopen is set under the port-action lock before CloseInternal runs. A failed result
        /// and a thrown exception both record "Error closing"; an exception is returned as an error
        /// Result carrying its message and stack trace.
        /// </summary>
        public Result Close(bool allowReopen = true)
        {
            try
            {
                Result ret;
                lock (_portActionLock)
                {
                    AllowReopen = allowReopen;
                    ret = CloseInternal();
                }
                if (ret.IsSuccess)
                    SetLatestState(PortState.Error("Closed"));
                else
                    SetLatestState(PortState.Error("Error closing"));
                return ret;
            }
            catch (Exception e)
            {
                SetLatestState(PortState.Error("Error closing"));
                return Result.Error("Unknown error when closing port", e.Message, e.StackTrace);
            }
        }
        protected abstract Result CloseInternal();

        /// <summary>
        /// The state from CheckInternal, or an error state built from a thrown exception, is stored
        /// as the latest state and returned.
        /// </summary>
        public PortState Check()
        {
            try
            {
                PortState ret;
                lock (_portActionLock)
                {
                    ret = CheckInternal();
                }
                SetLatestState(ret);
                return ret;
            }
            catch (Exception e)
            {
                var ret = PortState.Error(e, "Unknown errorneous port condition for output port {0}", this);
                SetLatestState(ret);
                return ret;
            }
        }
        protected abstract PortState CheckInternal();
        
        public void WaitTillNonPending()
        {
            WaitTillNonPendingInternal();
        }
        protected abstract void WaitTillNonPendingInternal();

        /// <summary>
        /// An output port ends the pipeline, so adding a downstream sink always throws.
        /// </summary>
        public override bool AddSink(IPipelinePackageSink sink)
        {
            throw new Exception("Output port cannot act as a source");
        }
    }
}
