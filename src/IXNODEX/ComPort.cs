/*
 * Abstract port base class. Subclasses provide opening, closing, sending and clearing. The base
 * class fans incoming data out to every DataReceived handler, raises DataSent with both raw bytes
 * and text, and adapts those operations to the Result-returning IComPort calls.
 */
using log4net;
using System;
using System.Text;
using IXNODEX.Com;

namespace IXNODEX
{
    public abstract class ComPort : IDisposable, IComPort
    {
        public static readonly Encoding DefaultEncoding = Constants.DefaultEncoding;

        private static readonly ILog Log = LogManager.GetLogger(typeof(ComPort));
        
        private Encoding _encoding = DefaultEncoding;
        public Encoding Encoding
        {
            get { return _encoding; }
            // OnEncodingChanged runs on every assignment, even when the value does not change.
            set { _encoding = value; OnEncodingChanged(); }
        }

        public event DataReceivedEventHandler DataReceived;
        public event DataSentEventHandler DataSent;
        public event StateChangedEventHandler StateChanged;

        public bool Disposed { get; protected set; }

        public bool LogEnabled { get; set; }

        public abstract void Dispose();

        public abstract PortState ReInit();

        /// <summary>
        /// Each handler is invoked separately, so one that throws is logged and the rest still run.
        /// The return value is the largest number any handler returned; for example, handlers
        /// returning 3 and 5 give 5. It is 0 if there are no handlers or every one failed.
        /// </summary>
        protected int HandleDataReceived(byte[] dataBuffer, byte[] newData)
        {
            if(DataReceived == null) return 0;

            int? minBufferLength = null;

            foreach(var del in DataReceived.GetInvocationList())
            {
                try
                {
                    var r = (Int32)del.DynamicInvoke(this, dataBuffer, new RawData(newData));
                    // The -10000 seed lets negative handler results through; a single handler
                    // returning -1 yields -1.
                    minBufferLength = Math.Max(minBufferLength ?? -10000, r);
                }
                catch(Exception ex)
                {
                    // DynamicInvoke wraps handler exceptions in a TargetInvocationException, so
                    // the inner exception is logged when there is one.
                    Log.Error("DataReceived handler failed", ex.InnerException ?? ex);
                }
            }

            return minBufferLength ?? 0;
        }

        protected virtual void OnDataSend(byte[] data)
        {
            // Bytes are decoded with the port's current Encoding, even when no one listens to
            // DataSent.
            string dataString = Encoding.GetString(data);
            if(DataSent != null)
                DataSent(this, new RawData(data), dataString);
        }

        protected virtual void OnDataSend(string data, Encoding encoding)
        {
            // A null encoding falls back to the port's Encoding.
            byte[] bytes = (encoding ?? Encoding).GetBytes(data);
            if(DataSent != null)
                DataSent(this, new RawData(bytes), data);
        }
        
        public abstract bool Send(System.Collections.Generic.IEnumerable<byte> bytes);

        public abstract bool Send(byte[] bytes);
        
        public abstract bool Send(string text, Encoding encoding = null);
        
        protected virtual void OnEncodingChanged()
        {
        }

        public abstract string Description { get; }
        public abstract string DescriptionShort { get; }


        public Result Close()
        {
            // Closes without keeping the port physically open, and always reports success.
            Close(false);
            return Result.Success();
        }

        public Result Send(RawData data)
        {
            var success = Send(data.AsArray);
            return success ? Result.Success() : Result.Error();
        }

        public bool KeepAlive { get; set; }
        public PortState LatestState { get; }
        public int Ordering { get; }

        public abstract bool SimulateReceive(byte[] bytes);

        public Result SimulateReceive(RawData data) => SimulateReceive(data.AsArray) ? Result.Success() : Result.Error();

        /// <summary>
        /// Only IsOpened is checked; no traffic is exchanged.
        /// </summary>
        public PortState Check() => IsOpened ? PortState.OK() : PortState.Error("Port closed.");

        /// <summary>
        /// The PortState returned by Open is discarded.
        /// </summary>
        public void SetOpen(bool enabled) { if (enabled) Open(); else Close(false); }
        
        public abstract bool IsOpened { get; }

        public abstract void Clear();

        public abstract PortState Open(bool ensureClosed = false);

        public abstract void Close(bool holdPhyiscallyOpen);
    }
}
