/*
 * Abstract reader for devices reached over TCP. The constructor connects at once, Send reconnects
 * whenever the connection looks dropped, and incoming bytes are read by polling the network stream
 * rather than through events. WaitForAnswer parses data as it arrives, while WaitForAnswerLine
 * lets derived classes read an unparsed answer line with a timeout.
 */
using log4net;
using System;
using System.Net;
using System.Net.Sockets;

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    public abstract class TCPIPForceMeterReader : ForceMeterReader
    {
        public IPAddress IPAddress { get; private set; }
        /// <summary>
        /// The constructor always replaces this default of 80 with its argument.
        /// </summary>
        public int TCPPort { get; private set;} = 80;

        private TcpClient _tcpClient = null;
        private NetworkStream _networkStream = null;

        readonly static ILog _logger = LogManager.GetLogger(typeof(TCPIPForceMeterReader));
        protected Com.ReceiveBuffer ReceiveBuffer = new Com.ReceiveBuffer();

        private const int _tcpReceiveBufferSize = 65535;
        private byte[] _tcpReceiveBuffer = new byte[_tcpReceiveBufferSize];
        #region ctor

        public TCPIPForceMeterReader(IPAddress ipAddress, int tcpPort, int requestIntervalMs)
            : this(ipAddress, tcpPort, new StandardForceMeterProtocol(), requestIntervalMs)
        {
        }

        public TCPIPForceMeterReader(IPAddress ipAddress, int tcpPort, ForceMeterProtocol protocol, int requestIntervalMs)
            : base(protocol, requestIntervalMs)
        {
            IPAddress = ipAddress;
            TCPPort = tcpPort;
            ConnectInternal();
            EndInitialization();
        }

        #endregion

        /// <summary>
        /// True only when the client, its socket and the stream all exist, the client reports being
        /// connected, and the stream is readable.
        /// </summary>
        public bool Connected
        {
            get
            {
                return
                     _tcpClient != null && _tcpClient.Client != null && _tcpClient.Connected
                  && _networkStream != null && _networkStream.CanRead;

            }
        }

        /// <summary>
        /// (re)connect to the device and open the internal network stream
        /// </summary>
        protected void ConnectInternal()
        {
            // Any previous client is closed first, so calling this again replaces the connection;
            // a failed Connect throws to the caller.
            var ep = new IPEndPoint(IPAddress, TCPPort);
            TryClose();
            _tcpClient = new TcpClient();
            // Blocking reads give up after 10 seconds.
            _tcpClient.ReceiveTimeout = 10000; // 10 seconds
            _tcpClient.Connect(ep);
            _networkStream = _tcpClient.GetStream();
        }

        protected override void WaitForAnswer()
        {
            // After a short first delay the loop keeps reading while data keeps arriving and
            // returns at the first poll that finds nothing, so a device that is silent for the
            // first 5 ms ends the wait at once; the 2 second limit only bounds a device that keeps
            // sending.
            const int checkDataWaitInterval = 5;
            System.Threading.Thread.Sleep(checkDataWaitInterval);
            var start = DateTime.Now;
            var timeout = start.AddMilliseconds(2000);
            while (DateTime.Now < timeout)
            {
                if (!ReadAvailableData(withParsing: true))
                    return;
                System.Threading.Thread.Sleep(checkDataWaitInterval);
            }
        }

        /// <summary>
        /// Returns true whenever data was available, even if Read returned 0 bytes; one call reads
        /// at most 65535 bytes.
        /// </summary>
        private bool ReadAvailableData(bool withParsing)
        {
            if (!_networkStream.CanRead || !_networkStream.DataAvailable)
                return false;
            int bytesCount = _networkStream.Read(_tcpReceiveBuffer, 0, _tcpReceiveBufferSize);
            if (bytesCount > 0)
                ReceivedRawData(_tcpReceiveBuffer.SubArray(0, bytesCount), withParsing);
            return true;
        }

        /// <summary>
        /// Pending stream bytes are read without parsing before the base buffer is cleared, so
        /// stale bytes still in the socket do not leak into the next answer.
        /// </summary>
        protected override void ClearReceiveBuffer()
        {
            ReadAvailableData(withParsing: false);
            base.ClearReceiveBuffer();
        }

        /// <summary>
        /// Lines are looked for only after a poll that read new data; the method returns null if no
        /// line ending in lineEndChars arrives before timeoutMs.
        /// </summary>
        protected string WaitForAnswerLine(int timeoutMs = 2000, string lineEndChars = "\r\n")
        {
            var start = DateTime.Now;
            var timeout = start.AddMilliseconds(timeoutMs);
            while (DateTime.Now < timeout)
            {
                if (ReadAvailableData(withParsing: false))
                {
                    var line = ExtractReceiveBufferLine(lineEndChars);
                    if (line != null)
                        return line;
                }
                System.Threading.Thread.Sleep(5);
            }
            return null;
        }

        protected override bool Send(byte[] bytes)
        {
            // Reconnecting here lets a send succeed after the device dropped the link; if
            // reconnecting fails, the exception from Connect reaches the caller.
            if (!Connected)
            {
                ConnectInternal();
            }
            if (_networkStream != null)
            {
                _networkStream.Write(bytes, 0, bytes.Length);
                return true;
            }
            else
            {
                _logger.Error("Cannot send bytes: no network connection");
                return false;
            }
        }

        protected override void DisposeInternal()
        {
            TryClose();
            _tcpClient?.Dispose();
            _tcpClient = null;
            _networkStream?.Dispose();
            _networkStream = null;
        }

        private void TryClose()
        {
            if (_tcpClient == null)
                return;
            _tcpClient.Close();
        }
    }
}
