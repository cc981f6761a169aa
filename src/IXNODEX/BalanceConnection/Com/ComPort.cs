/*
 * Base class for a communication port that wraps the subclass's open, close, check, send and tick
 * operations with locking, state tracking, logging and events. Open, Close, Check and Send all
 * take _generalLock, and each stores its outcome in LatestState, whose setter raises StateChanged
 * only when the state really changes. The first Check made while the port should be open starts a
 * background thread that calls InternalTick until the port is disposed. Init must run first so
 * that the configuration is applied and the state starts as a "Closed" error.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.Com;
using log4net;

namespace IXNODEX.BalanceConnection.Com {
	public abstract class ComPort : IComPort, IDisposable
    {
        private PortState _latestState;
        private bool _keepAlive;

        /// <summary>
        /// Created once by EnsureMainThread and never replaced, so each port has at most one
        /// polling thread.
        /// </summary>
        private Thread _mainThread;

        /// <summary>
        /// Sleep in milliseconds between polling ticks while ShouldBeOpen is true; otherwise the
        /// loop sleeps 100 ms.
        /// </summary>
        protected const int TickCountMilliseconds = 5;

        protected abstract PortState OpenInternal();
        public abstract string Description { get; }
        public abstract string DescriptionShort { get; }
        protected abstract Result CloseInternal();
        protected abstract PortState CheckInternal();
        protected abstract Result SendInternal(byte[] bytes);
        protected abstract bool EqualsPort(IComPort other);
        protected abstract ComPortConfiguration GetConfigurationInternal();
        protected abstract void InitInternal(ComPortConfiguration configuration);
        /// <summary>
        /// Receives the loop counter, which starts at 0 and rises by one each pass, or -1 when
        /// called from ForceReadTmpWhyDoWeNeedThis.
        /// </summary>
        protected abstract void InternalTick(long tickCnt);

        #region Events
        public event StateChangedEventHandler StateChanged;
        public event DataReceivedEventHandler DataReceived;
        public event DataSentEventHandler DataSent;

        #endregion Events


        #region Properties

        public PortState LatestState
        {
            get => _latestState;
            // The previous value goes to OnStateChanged, so handlers see the old state in the
            // event and the new one through LatestState.
            protected set
            {
                if (_latestState.SafeEquals(value))
                    return;

                var oldState = _latestState;
                _latestState = value;
                OnStateChanged(oldState);
            }
        }

        public bool KeepAlive
        {
            get => _keepAlive;
            // A change here raises StateChanged with the current state as the "old" state, so
            // listeners are told something changed even though LatestState did not.
            set
            {
                if (_keepAlive.SafeEquals(value))
                    return;
                _keepAlive = value;
                OnStateChanged(LatestState);
            }
        }

        /// <summary>
        /// Records intent rather than outcome: Open sets it true even if opening fails, and Close
        /// sets it false. Check depends on it, and so does the polling interval.
        /// </summary>
        public bool ShouldBeOpen { get; protected set; }

        public bool IsLastKnownOpen
        {
            get
            {
                return LatestState != null && LatestState.IsOK;
            }
        }

        protected string PortLogID
        {
            get
            {
                return Description;
            }
        }

        private void LogDebug(string msg)
        {
            if (LogEnabled)
                _logger.Debug(PortLogID + ": " + msg);
        }

        /// <summary>
        /// Compares against the intent and not the real state, so SetOpen(true) after a failed Open
        /// does nothing, and repeated calls with the same value act only once.
        /// </summary>
        public void SetOpen(bool enabled)
        {
            LogDebug("set port open: " + enabled.ToString());
            if (enabled)
            {
                if (!ShouldBeOpen)
                    this.Open();
            }
            else
            {
                if (ShouldBeOpen)
                    this.Close();
            }
        }

        public int Ordering
        {
            get
            {
                return 0;
            }
        }


        #endregion Properties

        #region Fields
        /// <summary>
        /// Shared by Open, Close, Check and Send; the polling loop calls InternalTick without
        /// taking it.
        /// </summary>
        protected object _generalLock = new object();
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ComPort));

        public bool LogEnabled { get; set; } = true; 
        #endregion Fields

        #region Disposable

        private bool _disposed = false;

        public ComPort()
		{
        }

        ~ComPort() {
            Dispose(false);
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets _disposed, which makes the polling loop stop after its current sleep.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (_disposed)
                return;

            if (disposing) {
            }
            _disposed = true;
        }
        #endregion Disposable

        /// <summary>
        /// Any IComPort is compared through the subclass's EqualsPort; null or other types give
        /// false.
        /// </summary>
        public override bool Equals(object obj) {
            var port = obj as IComPort;
            if (port == null) return false;
            return EqualsPort(port);
        }
        public override int GetHashCode() {
            // Equality is decided by EqualsPort, so every port shares one hash code.
            return 0;
        }

        public ComPortConfiguration GetConfiguration() {
            return GetConfigurationInternal();
        }


        #region Functions
        public void Init(ComPortConfiguration configuration)
        {
            InitInternal(configuration);
            this.LatestState = PortState.Error("Closed");
        }


        /// <summary>
        /// If the port was last known open, it is re-checked and that result is returned while it
        /// stays OK; otherwise OpenInternal runs. An exception becomes an error state instead of
        /// propagating.
        /// </summary>
        public PortState Open(bool ensureClosed = false)
        {
            lock (_generalLock)
            {
                ShouldBeOpen = true;

                if (IsLastKnownOpen)
                {
                    var state = Check();
                    Helper.HandleMessageBox("Com port open -  result: " + state?.Message, false);
                    if (state.IsOK)
                        return state;
                }

                try {

                    var result = OpenInternal();
                    LatestState = result;
                    LogDebug("Open: " + this.LatestState);
                    return result;
                }catch(Exception e) {

                    LatestState = PortState.Error(e, "Unknown error when opening port {0}", this);
                    LogDebug("Open: " + this.LatestState);
                    return LatestState;
                }
            }
        }

        /// <summary>
        /// Uses a two-second TryEnter instead of lock, so a caller is not blocked for good while
        /// another operation holds the lock; on timeout nothing changes and an error is returned.
        /// </summary>
        public Result Close()
        {
            if (Monitor.TryEnter(_generalLock, TimeSpan.FromSeconds(2))) {
                ShouldBeOpen = false;
                try {
                    var result = CloseInternal();

                    if (result.IsSuccess)
                        LatestState = PortState.Error("Closed");
                    else LatestState = PortState.Error("Close failed: {0}", result.Errors.ToCommaSeparatedList());

                    LogDebug("Close success: " + LatestState);
                    return result;
                } catch (Exception e) {
                    LatestState = PortState.Error(e, "Unknown error when closing port {0}", this);

                    LogDebug("CloseError: " + LatestState);
                    return Result.ErrorFormat(e, "Unknown error when closing port {0}", this);
                } finally {
                    // Reached only on the path that acquired the lock, so every successful
                    // TryEnter is matched by exactly one Exit.
                    Monitor.Exit(_generalLock);
                }
            } else {
                return Result.ErrorFormat("Lock freezed", "error when closing port {0}", this);
            }
        }

        /// <summary>
        /// When the port is not meant to be open, returns an error without touching the port or
        /// LatestState. Otherwise it starts the poller if needed, and exceptions from CheckInternal
        /// become an error state.
        /// </summary>
        public PortState Check() {
            lock (_generalLock) {
                if (!ShouldBeOpen)
                    return PortState.Error("Port closed");

                EnsureMainThread();

                PortState state;
                try {
                    state = CheckInternal();
                } catch (Exception e) {
                    LogDebug("Check: " + e.FlatMessage());
                    state = PortState.Error(e, "Unknown errorneous port condition for input port {0}", this);
                }

                LatestState = state;
                return state;
            }
        }

        /// <summary>
        /// Called only from Check while _generalLock is held, so two callers cannot both create a
        /// thread.
        /// </summary>
        private void EnsureMainThread() {
            if (_mainThread == null) {
                _mainThread = new Thread(MainThread);
                _mainThread.Name = "Port Data Checker: " + this.ToString();
                _mainThread.IsBackground = true;
                _mainThread.Start();
            }
        }

        /// <summary>
        /// Empty data returns success with no lock, log or DataSent event. If SendInternal throws,
        /// the state is re-checked and DataSent is not raised; a failed result without an exception
        /// still raises DataSent.
        /// </summary>
        public Result Send(RawData data) {
            if (data.Length == 0)
                return Result.Success();
            lock (_generalLock) {
                LogDebug("Send: sending " + data);
                Result result;
                try {
                    result = SendInternal(data.Content.ToArray());
                } catch (Exception e) {
                    Check();
                    _logger.Error(PortLogID + ": Send: failed " + e.Message);
                    return Result.ErrorFormat(e, "Send failed");
                }

                if (result.IsSuccess) {
                    LogDebug("Send: success: " + data);
                } else {
                    _logger.Error(PortLogID + ": Send: failed: " + result.Errors.ToCommaSeparatedList());
                }

                OnDataSent(data);

                return result;
            }
        }



        /// <summary>
        /// The received data goes in the third argument with null in the second; OnDataSent uses
        /// the opposite order.
        /// </summary>
        protected virtual void OnDataReceived(RawData data)
        {
            DataReceived?.Invoke(this, null, data);
        }

        protected virtual void OnDataSent(RawData data)
        {
            DataSent?.Invoke(this, data, null);
        }

        protected virtual void OnStateChanged(PortState oldState)
        {
            StateChanged?.Invoke(this, oldState);
        }

        /// <summary>
        /// Raises DataReceived directly, without the lock or the port, and always reports success.
        /// </summary>
        public Result SimulateReceive(RawData data)
        {
            OnDataReceived(data);
            return Result.Success();
        }

        #endregion Functions


        public void ForceReadTmpWhyDoWeNeedThis() {
            InternalTick(-1);
        }

        /// <summary>
        /// Ticks roughly every 5 ms while the port should be open and every 100 ms otherwise, so a
        /// closed port is still ticked about ten times a second.
        /// </summary>
        private void MainThread() {
            long tick = 0;
            while (!_disposed && _mainThread.ThreadState != System.Threading.ThreadState.AbortRequested) {
                try {
                    InternalTick(tick);
                } catch (Exception e) {
                    _logger.Error(PortLogID + ": Tick failed: " + e.Message);
                }
                Thread.Sleep(ShouldBeOpen ? TickCountMilliseconds : 100);
                tick++;
            }
        }
    }
}
