/*
 * Provides an abstract serial port base that keeps received bytes in a shared buffer and exposes
 * it as raw bytes, decoded text or RawData. Callers can poll that buffer for expected text,
 * optionally re-sending a request on each poll. ParseDownBuffer hands the buffer to the subclass's
 * HandleDataReceived and drops the bytes it reports consumed, then caps the leftover length.
 */
using System;
using System.Text;
using System.Threading;
using System.Linq;
using System.Timers;

using log4net;
using IXNODEX;

namespace IXNODEX {
    public abstract class BufferedComPort : ComPort {
        protected BufferedComPort() : base()
        {
        }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(BufferedComPort));

        /// <summary>
        /// Bytes received but not yet consumed by HandleDataReceived; null means empty, as the
        /// accessors below treat it.
        /// </summary>
        protected byte[] _inputBuffer = null;
        protected object _inputBufferLock = new object();
        /// <summary>
        /// ParseDownBuffer trims to this bound; with the default 0, any bytes left after parsing
        /// are discarded.
        /// </summary>
        public int MaxInputBufferLength { get; set; } = 0;
        public int MinBufferLengthToParse { get; set; } = 0;

        public byte[] Buffer { 
            get { 
                return _inputBuffer; 
            }
        }

        public string BufferAsString
        {
            get {
                if (_inputBuffer == null)
                    return null;
                else
                    return Encoding.GetString(_inputBuffer);
            }
            private set { }
        }

        public RawData BufferAsRawData
        {
            get {
                if (_inputBuffer == null)
                    return RawData.Empty;
                else
                    return new RawData(_inputBuffer);
            }
        }
 
        /// <summary>
        /// Polls about every 100 ms until the answer text appears or the deadline passes. When
        /// requestCmd is non-null it is re-sent on every poll, so a 1 s timeout can send it about
        /// ten times. Clearing first keeps stale data from matching.
        /// </summary>
        public bool WaitUntilAnswerContains(string requestCmd, string answerText, TimeSpan timeout, bool clearBefore)
        {
            DateTime endtime = DateTime.Now + timeout;
            if (clearBefore)
                Clear();

            while (DateTime.Now < endtime)
            {
                if (requestCmd != null)
                {
                    Send(requestCmd, null);
                }
                if (BufferAsString.ContainsSafe(answerText))
                {
                    _logger.Debug($"WaitUntilAnswerContains matched: buffer = {BufferAsString}");
                    return true;
                }
                Thread.Sleep(100);
            }
            _logger.Debug($"WaitUntilAnswerContains timed out: buffer = {BufferAsString}");
            return false;
        }

        public bool WaitUntilBufferContains(string answerText, TimeSpan timeout)
        {
            // Always clears first and sends nothing, so only data arriving during the wait can
            // match.
            return WaitUntilAnswerContains(null, answerText, timeout, true);
        }

        protected void ParseDownBuffer(byte[] newData)
        {
            while (_inputBuffer != null && _inputBuffer.Length != 0)
            {
                // call user function with current buffer
                var handledBytes = HandleDataReceived(_inputBuffer, newData);
                // HandleDataReceived returns the count of bytes consumed. 0 means no complete data
                // yet, -1 asks for a port reset, and anything below -1 stops parsing.
                if (handledBytes < -1)
                {
                    _logger.Error($"Unknown handeled bytes count: {handledBytes}");
                    break;
                }
                if (handledBytes == -1)
                {
                    _logger.Warn($"Clearing buffered port and its buffer");
                    // Waits one second, then closes and reopens the port before the loop runs
                    // again.
                    Thread.Sleep(1000);
                    Close(false);
                    Open(false);
                }
                else if (handledBytes > 0)
                {
                    // Consuming the whole buffer or more resets it to null rather than an empty
                    // array.
                    if (handledBytes >= _inputBuffer.Length)
                    {
                        // everything parsed...no more buffer data
                        _inputBuffer = null;
                        break;
                    }
                    _inputBuffer = _inputBuffer.Skip(handledBytes).ToArray();

                }
                else
                {
                    // no more real data
                    break;
                }
            }
            // discard oldest bytes if buffer too big
            if (_inputBuffer != null && _inputBuffer.Length > MaxInputBufferLength)
            {
                // Keeps only the newest MaxInputBufferLength/2 bytes: with a max of 1000 and 1200
                // buffered, 700 are skipped and 500 remain.
                _inputBuffer = _inputBuffer.Skip(_inputBuffer.Length - MaxInputBufferLength / 2).ToArray();
                _logger.Warn($"Discarding bytes from input buffer (max buffer size: {MaxInputBufferLength})");
            }
        }
    }
}
