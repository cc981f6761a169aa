/*
 * Reads values from a device on a serial port. When no protocol or settings are given, the
 * constructors fill in the Standard protocol and that protocol's default settings, then open the
 * port. Received bytes are pushed into the base class as they arrive, so WaitForAnswer does not
 * poll.
 */
using log4net;

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    public class SerialForceMeterReader : ForceMeterReader
    {
        public string SerialComPortName { get; private set; }

        private SerialComPort _serialComPort;

        readonly static ILog _logger = LogManager.GetLogger(typeof(SerialForceMeterReader));

        #region ctor

        public SerialForceMeterReader(string serialComPortName, int requestIntervalMs)
            : this(serialComPortName, new StandardForceMeterProtocol(), requestIntervalMs)
        {
        }

        public SerialForceMeterReader(string serialComPortName, SerialForceMeterProtocol protocol, int requestIntervalMs)
            : this(serialComPortName, protocol.DefaultSettings, protocol, requestIntervalMs)
        {
        }

        public SerialForceMeterReader(string serialComPortName, SerialComPortSettings settings, ForceMeterProtocol protocol, int requestIntervalMs)
            : base(protocol, requestIntervalMs)
        {
            SerialComPortName = serialComPortName;

            // Cloned so that setting the port name does not change the settings object handed in
            // by the caller or by the protocol's DefaultSettings.
            settings = settings.TypedClone();
            settings.PortString = serialComPortName;

            _serialComPort = SerialComPort.Get(settings, recovering: false, ensureClosed: false);
            // The handler is attached before Open so that bytes arriving right after opening are
            // not lost.
            _serialComPort.DataReceived += _serialComPort_DataReceived;
            _serialComPort.Open();
            EndInitialization();
        }

        #endregion

        protected override void WaitForAnswer()
        {
            // nothing to do - bytes received are notified by _serialComPort_DataReceived().
        }

        /// <summary>
        /// Logs and returns false when no port exists, instead of throwing.
        /// </summary>
        protected override bool Send(byte[] bytes)
        {
            if (_serialComPort != null)
                return _serialComPort.Send(bytes);
            else
            {
                _logger.Error("Cannot send bytes: no serial port");
                return false;
            }
        }

        private int _serialComPort_DataReceived(IComPort port, byte[] dataBuffer, RawData data)
        {
            ReceivedRawData(dataBuffer);
            // Returning the full length reports every received byte as consumed.
            return dataBuffer.Length;
        }

        protected override void DisposeInternal()
        {
            if (_serialComPort != null)
            {
                _serialComPort.Close(false);
                _serialComPort.Dispose();
            }
        }
    }
}
