/*
 * Polls a force gauge on a background thread and keeps the latest parsed reading with its time.
 * The constructor only builds the thread; a derived class must call EndInitialization to start the
 * loop. Each pass of the loop sends the init command once, then the request command, then calls
 * WaitForAnswer and sleeps. Derived classes supply Send and WaitForAnswer and pass incoming bytes
 * to ReceivedRawData. That method appends the bytes to a shared buffer, lets the Protocol parse
 * it, and stores the result through OnReceivedValue. CurrentValue and CurrentValueWithCoefficient
 * return null once the last reading is older than ReceiveTimeout.
 */
using log4net;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    /// <summary>
    /// base class for force meter readers
    /// </summary>
    public abstract class ForceMeterReader : IDisposable
    {
        /// <summary>
        /// One logger is shared by all instances.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ForceMeterReader));

        private bool _initialized = false;

        /// <summary>
        /// coefficient for direction of received values (+ or -),
        /// internal, unsafe for external usage, use LastReceivedValueWithCoefficient instead
        /// </summary>
        public int DirectionCoefficient { get; set; } = 1;

        /// <summary>
        /// data received with coefficient for direction
        /// </summary>
        public ForceOrMVpVValue LastReceivedValueWithCoefficient { get; private set; }

        /// <summary>
        /// When false, the loop neither sends nor waits, but it still sleeps for RequestInterval on
        /// each pass.
        /// </summary>
        protected bool _requestsEnabled = true;

        //value in this timespan will be used, no matter how old it is
        public TimeSpan ReceiveTimeout { get; set; }
        /// <summary>
        /// This is the pause after each pass, so one cycle lasts this long plus the time spent in
        /// RequestValue and WaitForAnswer.
        /// </summary>
        public TimeSpan RequestInterval { get; set; }

        /// <summary>
        /// Handlers get the value without the direction coefficient applied.
        /// </summary>
        public delegate void ValueReceivedHandler(DateTime dateTime, ForceOrMVpVValue val);
        public event ValueReceivedHandler ValueReceived;

        private Thread _thread;
        /// <summary>
        /// Bytes build up here across calls until the parser or ExtractReceiveBufferLine removes
        /// them from the front.
        /// </summary>
        private List<byte> _receiveBuffer;

        private bool _disposed = false;

        /// <summary>
        /// The thread is a background thread, so it does not keep the process alive. IsFirstRequest
        /// starts true so that the first pass sends the init command.
        /// </summary>
        public ForceMeterReader(ForceMeterProtocol protocol, int requestIntervalMs)
        {
            ReceiveTimeout = TimeSpan.FromSeconds(5);
            RequestInterval = TimeSpan.FromMilliseconds(requestIntervalMs);
            Protocol = protocol;
            IsFirstRequest = true;

            _receiveBuffer = new List<byte>();
            _thread = new Thread(ThreadMain);
            _thread.IsBackground = true;
        }

        /// <summary>
        /// Call this once only: Thread.Start on a thread that has already started throws.
        /// </summary>
        protected void EndInitialization()
        {
            _initialized = true;
            _thread.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ForceMeterReader()
        {
            Dispose(false);
        }

        protected abstract void DisposeInternal();

        /// <summary>
        /// Only an explicit Dispose call runs DisposeInternal; the finalizer path returns at once.
        /// Setting _disposed makes the loop stop at its next check, which may come after the
        /// current sleep.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (!disposing) return;

            _disposed = true;
            DisposeInternal();
        }

        /// <summary>
        /// A failed send is logged and the loop goes on, and WaitForAnswer still runs for that
        /// pass.
        /// </summary>
        private void ThreadMain()
        {
            while (!_disposed)
            {
                if (_requestsEnabled)
                {
                    try
                    {

                        RequestValue();
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Failed sending", ex);
                    }

                    WaitForAnswer();
                }

                Thread.Sleep((int)RequestInterval.TotalMilliseconds);

            }
        }

        /// <summary>
        /// The base version throws, so a subclass that leaves requests enabled must override this.
        /// </summary>
        protected virtual void WaitForAnswer()
        {
            throw new IXNODEXNotImplementedException();
        }

        protected virtual bool Send(byte[] b)
        {
            throw new IXNODEXNotImplementedException();
        }

        /// <summary>
        /// Encoding.ASCII turns each non-ASCII character into '?'.
        /// </summary>
        protected bool Send(string s)
        {
            _logger.Debug($"Sending string: {s}");

            var bytes = Encoding.ASCII.GetBytes(s);

            return Send(bytes);
        }

        /// <summary>
        /// custom behaviour for initialization
        /// </summary>
        protected virtual void RequestValue()
        {

            // If Send returns false, the init command is sent again on each later pass. If there
            // is no init command, the reader goes straight to requests.
            if (IsFirstRequest)
            {
                _logger.Debug($"First request...");

                if (Protocol.InitCommandString != null)
                {
                    if (Send(Protocol.InitCommandString))
                    {
                        IsFirstRequest = false;
                    }
                }
                else
                {
                    IsFirstRequest = false;
                }

            
            }

            // The string command takes precedence over the byte command; if both are null, nothing
            // is sent.
            if (Protocol.RequestCommandString != null)
            {
                _logger.Debug($"Requesting value...");

                Send(Protocol.RequestCommandString);
            }
            else if (Protocol.RequestCommandBytes != null)
            {
                _logger.Debug($"Requesting value...");

                Send(Protocol.RequestCommandBytes);
            }
        }

        /// <summary>
        /// Pass withParsing = false when the caller will pull lines out itself with
        /// ExtractReceiveBufferLine. The buffer is cleared before appending only when it already
        /// holds more than 500 bytes. For example, 480 bytes plus 30 new ones leaves 510 in the
        /// buffer, and the next call clears them first.
        /// </summary>
        protected void ReceivedRawData(IEnumerable<byte> bytes, bool withParsing = true)
        {
            if (_receiveBuffer.Count > 500)
            {
                _logger.Warn($"Buffer overrun, clearing: {GetReceiveBufferAsString()}");
                _receiveBuffer.Clear();
            }

            _receiveBuffer.AddRange(bytes);

            var buffer = _receiveBuffer.ToArray();

            var s = Encoding.ASCII.GetString(bytes.ToArray());

            _logger.Debug("Received value: " + GetReceiveBufferAsString());

            if (withParsing)
            {
                int bytecount;
                var val = Protocol.ParseBuffer(buffer, out bytecount);
                if (val != null)
                {
                    _logger.Debug("-> parsed " + val);

                    OnReceivedValue(DateTime.Now, val);
                }

                // bytecount is removed even when no value was parsed, so the protocol can throw
                // away bytes it cannot use.
                RemoveBytesFromReceiveBuffer(bytecount);
            }
        }

        protected virtual void ClearReceiveBuffer()
        {
            _receiveBuffer.Clear();
        }

        /// <summary>
        /// For example, with 10 bytes in the buffer and byteCnt 4, the last 6 bytes remain; a
        /// byteCnt of 10 or more empties the buffer.
        /// </summary>
        private void RemoveBytesFromReceiveBuffer(int byteCnt)
        {
            if (byteCnt >= _receiveBuffer.Count)
                _receiveBuffer.Clear();
            else
                _receiveBuffer.RemoveRange(0, byteCnt);
        }

        /// <summary>
        /// tries to convert current buffer as ascii chars, does not clear buffer
        /// </summary>
        /// <returns></returns>
        protected string GetReceiveBufferAsString()
        {
            var buffer = _receiveBuffer.ToArray();
            return Encoding.ASCII.GetString(buffer);
        }

        /// <summary>
        /// tries to find line end in the buffer read as ascii chars, removes the line and its line end from the buffer
        /// </summary>
        /// <returns></returns>
        protected string ExtractReceiveBufferLine(string lineEndChars)
        {
            //slow!
            var str = GetReceiveBufferAsString();
            // For example, with the buffer "12.5\r\n3" and lineEndChars "\r\n", ndx is 4 and 6
            // bytes are removed, so "12.5" is returned and "3" stays. This works because ASCII
            // decoding gives exactly one character per byte.
            int ndx = str.IndexOf(lineEndChars);

            if (ndx < 0) return null;

            var extracted = str.Substring(0, ndx);

            RemoveBytesFromReceiveBuffer(extracted.Length + lineEndChars.Length);

            return extracted;
        }

        /// <summary>
        /// The value and date are stored before the event is raised, and handlers run on the thread
        /// that delivered the bytes.
        /// </summary>
        protected void OnReceivedValue(DateTime date, ForceOrMVpVValue val)
        {
            LastReceivedValue = val;
            LastReceivedValueWithCoefficient = val * DirectionCoefficient;
            LastReceivedDate = date;

            if (ValueReceived != null)
                ValueReceived(date, val);
        }

        public bool IsFirstRequest
        { get; set; }

        public ForceMeterProtocol Protocol
        { get; private set; }



        public DateTime LastReceivedDate
        { get; private set; }

        public ForceOrMVpVValue LastReceivedValue
        { get; private set; }

        /// <summary>
        /// value in the last seconds
        /// </summary>
        public ForceOrMVpVValue CurrentValue
        {
            get
            {
                // Before any value arrives, LastReceivedDate is DateTime.MinValue, so this returns
                // null. With a 5 s timeout, a reading taken 6 s ago also gives null.
                if (DateTime.Now - LastReceivedDate > ReceiveTimeout)
                    return null;

                return LastReceivedValue;
            }
        }

        /// <summary>
        /// value in the last seconds
        /// data received with coefficient for direction
        /// </summary>
        public ForceOrMVpVValue CurrentValueWithCoefficient
        {
            get
            {
                // This uses the same age check as CurrentValue, but returns the value with the
                // direction coefficient applied.
                if (DateTime.Now - LastReceivedDate > ReceiveTimeout)
                    return null;

                return LastReceivedValueWithCoefficient;
            }
        }
    }
}
