/*
 * Base for sensors on a serial port. It routes the port's receive callback to the abstract
 * OnDataReceived and provides helpers for building a packet. StartPacket must run first to create
 * the packet stream; the Append methods then write into it, and GetCurrentPacketBytes copies it
 * out for sending. Any exception in a subclass handler is logged and reported back to the port as
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using log4net;
using System.IO;

namespace IXNODEX.Com.Environment
{
    public abstract class SerialSensorReader : SensorReader
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SerialSensorReader));

        protected System.Text.Encoding _encoding;

        private SerialComPort _comPort;
        /// <summary>
        /// Null until the first StartPacket; the Append methods throw while it is null.
        /// </summary>
        private MemoryStream _currentPacketStream = null;

        /// <summary>
        /// Subscribes to the port's receive event at construction and takes the encoding from the
        /// port.
        /// </summary>
        public SerialSensorReader(SerialComPort comPort)
        {
            _comPort = comPort;
            _comPort.DataReceived += OnDataReceivedWrap;
            _encoding = _comPort.Encoding;
        }

        protected abstract int OnDataReceived(byte[] dataBuffer, byte[] newData);

        protected int OnDataReceivedWrap(IComPort port, byte[] dataBuffer, IXNODEX.RawData data)
        {
            try
            {
                return OnDataReceived(dataBuffer, data.AsArray);
            }
            catch (Exception ex)
            {
                _logger.Error("Handling received data failed with exception", ex);
                return -1;
            }
        }

        public override void Close(bool holdPhyiscallyOpen)
        {
            _comPort.Close(holdPhyiscallyOpen);
        }

        protected virtual void OnCommunicationTimeout()
        {
            _logger.Warn("Communication timeout.");
            // Re-initialises the port after a timeout.
            _comPort.ReInit();
        }

        protected bool SendString(string s)
        {
            _logger.Debug("Sending string: " + s);
            return _comPort.Send(s);
        }

        protected bool SendBytes(IList<byte> bytes)
        {
            _logger.Debug("Sending bytes: " + Helper.Bytes.BytesToString(bytes, true));
            return _comPort.Send(bytes);
        }

        /// <summary>
        /// With reopen, opens the port and clears it before starting a new packet, and returns
        /// false without replacing the stream if opening fails. Without reopen, the port and any
        /// pending received bytes are left as they are.
        /// </summary>
        protected bool StartPacket(bool reopen = true)
        {
            if (reopen)
            {
                var state = _comPort.Open(false);
                if(!state.IsOK)
                    return false;
                _comPort.Clear();
            }

            _currentPacketStream = new MemoryStream();
            return true;
        }

        protected void AppendString(string s)
        {
            ThrowIfNotReady();
            var bytes = _encoding.GetBytes(s);
            _currentPacketStream.Write(bytes, 0, bytes.Length);
        }

        private void ThrowIfNotReady()
        {
            if (_currentPacketStream == null)
                throw new Exception("No packet stream ready, COM port (" + _comPort.PortString + ") not open?");
        }

        /// <summary>
        /// Writes the low 4 bytes in little-endian order. Example: 258 becomes 2, 1, 0, 0.
        /// </summary>
        protected void AppendLong(long l)
        {
            ThrowIfNotReady();
            _currentPacketStream.WriteByte((byte)(l % 256));
            _currentPacketStream.WriteByte((byte)(l / 256 % 256));
            _currentPacketStream.WriteByte((byte)(l / 256 / 256 % 256));
            _currentPacketStream.WriteByte((byte)(l / 256 / 256 / 256 % 256));
        }

        protected void AppendShort(int l)
        {
            ThrowIfNotReady();
            _currentPacketStream.WriteByte((byte)(l % 256));
            _currentPacketStream.WriteByte((byte)((l / 256 % 256)));
        }

        protected void AppendByte(int l)
        {
            ThrowIfNotReady();
            // Only the low byte is kept; 300 becomes 44.
            _currentPacketStream.WriteByte((byte)(l % 256));
        }

        /// <summary>
        /// A fresh list, so appending a checksum does not change the stream.
        /// </summary>
        protected List<byte> GetCurrentPacketBytes()
        {
            var bytes = _currentPacketStream.ToArray();

            return bytes.ToList();
        }

        public override string ToString()
        {
            return base.ToString() + " (" + _comPort.PortString + ")";
        }
    }
}
