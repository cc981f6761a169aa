/*
 * Talks to older OPUS devices over a serial link with a checksummed request-response protocol that
 * runs one request at a time. A caller thread runs QueueValueRead: it sends a request, sets
 * _status, and polls every 50 ms until the receive handler marks the request complete or the
 * timeout passes. The serial port's receive callback enters OnDataReceived, which parses the
 * buffered bytes according to _status, fills the shared RequestInformation and moves the state
 * machine on. Both threads use _lock. Packets are built with the StartPacket and Append methods of
 * the base class and sent with a two-byte additive checksum.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace IXNODEX.Com.Environment
{
    /// <summary>
    /// This Implementaion of the ISensorReaders are based on the predecessors of to OPUS20s, which didn't use binary instead of ascii-encoding.
    /// </summary>
    public abstract class OPUSOldBaseReader : SerialSensorReader
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OPUSOldBaseReader));

        public OPUSOldBaseReader(SerialComPort comPort) : base(comPort)
        {
        }

        /// <summary>
        /// The single-value getters from SensorReader are not supported; values are read only
        /// through the CAN id and channel methods below.
        /// </summary>
        public override double? GetTemperature() => throw new NotImplementedException();
        public override double? GetRelHumidity() => throw new NotImplementedException();
        public override double? GetPressure() => throw new NotImplementedException();
        public override double? GetAbsHumidity() => throw new NotImplementedException();
        public override double? GetDewPoint() => throw new NotImplementedException();
        public override double? GetBatteryVoltage() => throw new NotImplementedException();
        public override string GetDeviceSerial() => throw new NotImplementedException();

        /// <summary>
        /// State of the one request in progress: the target and scaling going in, and the result or
        /// list of results coming out.
        /// </summary>
        private class RequestInformation
        {
            public int OpusCANID { get; set; }
            public int Channel { get; set; }
            public double LowValue { get; set; }
            public double HighValue { get; set; }
            public double ValueResult { get; set; }
            public IList<SensorValue> ValueResults { get; set; }
            public DateInterval DateInterval { get; internal set; }
        }

        /// <summary>
        /// Online states follow a current-value request: ACK, then data. Offline states follow an
        /// interval download: start ACK, two data ACKs, then repeated data blocks. RequestCompleted
        /// and Idle end a request.
        /// </summary>
        public enum StatusType
        {
            Idle,
            RequestCompleted,
            OnlineWaitingForAckN,
            OnlineWaitingForNData,
            OnlineWaitingForAckS,
            OfflineWaitingForAckStart,
            OfflineWaitingForAckData,
            OfflineWaitingForAckData2,
            OfflineWaitingForData,
        }

        public StatusType Status { get { return _status; } }
        private object _lock = new object();
        /// <summary>
        /// Written by both the polling thread and the receive handler; volatile so that polling
        /// sees updates.
        /// </summary>
        protected volatile StatusType _status = StatusType.Idle;
        private RequestInformation _currentRequestInformation;
        private const int DefaultTimeoutSeconds = 3;

        /// <summary>
        /// Packet timestamps: the polling loop uses the last packet and last offline packet times
        /// to decide when to send a continuation and when to stop an offline transfer.
        /// </summary>
        private DateTime _lastPacketTime = DateTime.MinValue;
        private DateTime _previousPacketTime = DateTime.MinValue;
        private DateTime _lastOfflinePacketTime = DateTime.MinValue;
        private DateTime _lastPacketDebugPrint = DateTime.MinValue;

        /// <summary>
        /// Returns null on timeout; the list has one entry per value that did not overflow.
        /// </summary>
        public IList<SensorValue> GetValuesInDateInterval(int opusCANID, int channel, double lowValue, double highValue, DateInterval dateInterval)
        {
            var info = QueueValueRead(opusCANID, channel, lowValue, highValue, TimeSpan.FromMinutes(10), dateInterval);
            if (info == null)
                return null;
            return info.ValueResults;
        }

        /// <summary>
        /// Uses the default 3-second timeout and returns null on timeout.
        /// </summary>
        public double? GetCurrentValue(int opusCANID, int channel, double lowValue, double highValue)
        {
            var info = QueueValueRead(opusCANID, channel, lowValue, highValue, TimeSpan.FromSeconds(DefaultTimeoutSeconds), null);
            if (info == null)
            {
                _logger.Debug("No result from read.");
                return null;
            }
            return info.ValueResult;
        }

        /// <summary>
        /// Blocks the caller until the request completes or times out. Only one request can run; a
        /// call while not Idle throws. A completed online request counts only once ValueResult is
        /// no longer -1. A data packet whose channel matches neither 1 nor 2, or whose value
        /// overflows, leaves it at -1, so the call ends by timeout and returns null.
        /// </summary>
        private RequestInformation QueueValueRead(int opusCANID, int channel, double lowValue, double highValue, TimeSpan timeout, DateInterval dateIntervalMaybe)
        {
            lock (_lock)
            {
                if (Status != StatusType.Idle)
                    throw new Exception("OPUS reader already in action");

                _currentRequestInformation = new RequestInformation();
                _currentRequestInformation.OpusCANID = opusCANID;
                _currentRequestInformation.Channel = channel;
                _currentRequestInformation.LowValue = lowValue;
                _currentRequestInformation.HighValue = highValue;
                if (dateIntervalMaybe != null)
                {
                    throw new IXNODEXNotImplementedException("Liefert falsche Werte im Moment, irgendwas funktioniert noch nicht.");
                }

                _logger.Debug("Requesting current value (" + opusCANID + ":" + channel.ToString() + ")");


                RequestCurrentValue();
                // -1 is the marker for no result yet. It is set while _lock is still held, so the
                // receive handler, which takes the same lock, cannot store a value before the
                // marker is in place.
                _currentRequestInformation.ValueResult = -1;
            }

            // Reset so that the staleness checks below measure from the moment the request was
            // sent.
            _lastPacketTime = DateTime.Now;
            _lastOfflinePacketTime = DateTime.Now;

            var start = DateTime.Now;
            var timeoutAt = start + timeout;

            while(DateTime.Now < timeoutAt)
            {
                lock(_lock)
                {
                    // Completion hands the request object to the caller and returns the reader to
                    // Idle for the next request.
                    if (_status == StatusType.RequestCompleted &&
                        (_currentRequestInformation.ValueResult != -1 || _currentRequestInformation.ValueResults != null))
                    {
                        _status = StatusType.Idle;
                        var retVal = _currentRequestInformation;
                        _currentRequestInformation = null;
                        return retVal;
                    }

                    // An offline transfer has no explicit end: it finishes once data has arrived
                    // and then stops.
                    if (_status == StatusType.OfflineWaitingForData && _currentRequestInformation.ValueResults != null)
                    {
                        // After more than 1 s without any packet, asks for more data without
                        // reopening the port; a failed send is ignored and retried on the next
                        // poll.
                        if ((DateTime.Now - _lastPacketTime).TotalSeconds > 1)
                        {
                            try
                            {
                                StartPacket(false);
                                AppendString("$ÿÿ");
                                SendChecksummed();
                            }
                            catch { }
                        }

                        if ((DateTime.Now - _lastOfflinePacketTime).TotalSeconds > 3) // Transfer should have ended now.
                        {
                            _logger.Warn("Forcing OFFLINE end...");
                            _status = StatusType.Idle;
                            var retVal = _currentRequestInformation;
                            _currentRequestInformation = null;
                            return retVal;
                        }
                    }
                }
                // To less timings or data busses withoit hardware flow control will lead in timeout. zb. USB-VirtualCOMPort
                // Increase wait, less performant but more compativ;e
                System.Threading.Thread.Sleep(50);
            }
            // On timeout, the port is re-initialised through OnCommunicationTimeout and the state
            // is reset, so a late reply finds no active request.
            _logger.Error("Timeout for read.");
            OnCommunicationTimeout();
            lock (_lock)
            {
                _status = StatusType.Idle;
                _currentRequestInformation = null;
            }
            return null;
        }

        /// <summary>
        /// Polls every 1 ms for up to 3 s and returns true as soon as _status differs from the
        /// value seen on entry.
        /// </summary>
        protected bool WaitForStatusChangeForSomeTime()
        {
            var toEnd = DateTime.Now.AddSeconds(3);
            var status = _status;
            while(DateTime.Now < toEnd)
            {
                if (status != _status)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(1);
            }
            return false;
        }

        /// <summary>
        /// Only the requested channel stores a value; an overflowing reading leaves the previous
        /// result unchanged.
        /// </summary>
        private void HandleRawSensorValue(RequestInformation info, int channel, int rawValue)
        {
            if (channel == info.Channel)
            {
                var value = ConvertRawSensorValue(info, rawValue);
                if (value.HasValue)
                    info.ValueResult = value.Value;
            }
        }

        /// <summary>
        /// Maps 0 to 0xFFF0 linearly onto LowValue to HighValue. Example: a raw value of 32760 with
        /// a range of 0 to 100 gives 32760 / 65520 * 100 = 50. A raw value above 0xFFF0 returns
        /// null.
        /// </summary>
        private double? ConvertRawSensorValue(RequestInformation info, int rawValue)
        {
            if (rawValue > 0xFFF0)
            {
                // Overflow
                return null;
            }

            return rawValue * 1.0 / 0xFFF0 * (info.HighValue - info.LowValue) + info.LowValue;
        }

        /// <summary>
        /// The last two of the len bytes hold the sum of the bytes before them, low byte first.
        /// Example: len 5 sums bytes 0 to 2; a sum of 300 needs bytes 3 and 4 to be 44 and 1.
        /// </summary>
        private bool ValidChecksum(byte[] dataBytes, int len)
        {
            if (dataBytes.Length < len)
                return false;

            var c = CalcCheckSum(dataBytes.Take(len - 2));
            return (dataBytes[len - 2] == (c % 256)) && (dataBytes[len - 1] == (byte)(c / 256));
        }

        /// <summary>
        /// Sends "?N" followed by the CAN id as four little-endian bytes, then waits for its ACK.
        /// </summary>
        private void RequestCurrentValue()
        {
            StartPacket();
            AppendString("?N");
            AppendLong(_currentRequestInformation.OpusCANID);
            SendChecksummed();
            _status = StatusType.OnlineWaitingForAckN;
        }

        /// <summary>
        /// Starts an interval download with "?1" and the CAN id.
        /// </summary>
        private void RequestValuesInDateInterval()
        {
            StartPacket();
            AppendString("?1");
            AppendLong(_currentRequestInformation.OpusCANID);
            SendChecksummed();
            _status = StatusType.OfflineWaitingForAckStart;
        }


        /// <summary>
        /// Receives the id read from a "$?S" ACK.
        /// </summary>
        protected virtual void OnDetectedOpus(int opusID)
        {
            // Do nothing by default.
        }

        /// <summary>
        /// Runs on the receive callback with the accumulated buffer. It returns 0 while the bytes
        /// are too few for the packet expected in the current state, and -1 where the log reports
        /// throwing the buffer away. Otherwise it returns the length of the packet it handled.
        /// </summary>
        protected override int OnDataReceived(byte[] dataBytes, byte[] newData)
        {
            lock (_lock)
            {
                var data = _encoding.GetString(dataBytes);

                // The length is that of the whole accumulated buffer, not of the new chunk.
                var len = dataBytes.Length;
                var dataString = Helper.Bytes.BytesToString(dataBytes, true);


                var time = DateTime.Now;

                // Every received chunk refreshes the timestamps used by the polling loop.
                _previousPacketTime = _lastPacketTime;
                _lastPacketTime = time;

                if ((time - _lastPacketDebugPrint).TotalMilliseconds > 20)
                {
                    // Do not let received data overload the debug output.
                    _logger.Debug("Received data in status " + Status + ": " + dataString);
                    _lastPacketDebugPrint = time;
                }

                // Data with no active request is logged and left in the buffer.
                var info = _currentRequestInformation;
                if (info == null)
                {
                    _logger.Error("No active request, still received data.");
                    return 0;
                }

                switch (Status)
                {

                    case StatusType.OnlineWaitingForAckS:
                        {
                            // ACK 1 Zeitstempel

                            if (len < 6)
                                return 0;

                            if (!data.StartsWith("$?S"))
                            {
                                _logger.Warn("WaitingForAckN: Invalid start, throwing away buffer: " + dataString);
                                return -1;
                            }

                            if (!ValidChecksum(dataBytes, 6))
                            {
                                _logger.Warn("WaitingForAckS: Incorrect checksum in data packet: " + dataString);
                                return -1;
                            }

                            // The two bytes after "$?" and "S" hold the id, low byte first; the
                            // ACK also returns the reader to Idle.
                            int opusID = dataBytes[2] + dataBytes[3] * 256;
                            OnDetectedOpus(opusID);

                            _status = StatusType.Idle;
                            return 6;
                        }
                    // The ACK to "?N" is 5 bytes: "$?N" plus a checksum over those 3 bytes.
                    case StatusType.OnlineWaitingForAckN:
                        {
                            // ACK 1 Zeitstempel

                            if (len < 5)
                                return 0;

                            if (!data.StartsWith("$?N"))
                            {
                                _logger.Warn("WaitingForAckN: Invalid start, throwing away buffer: " + dataString);
                                return -1;
                            }

                            if (!ValidChecksum(dataBytes, 5))
                            {
                                _logger.Warn("WaitingForAckN: Incorrect checksum in data packet: " + dataString);
                                return -1;
                            }

                            _logger.Debug("Received ACK, waiting for data.");
                            _status = StatusType.OnlineWaitingForNData;
                            return 5;
                        }

                    // A data reply is either 6 bytes with one value or 8 bytes with two values;
                    // the 6-byte checksum is tried first. With fewer than 8 bytes and no valid
                    // 6-byte checksum, the handler waits for more.
                    case StatusType.OnlineWaitingForNData:
                        {
                            // DATA N

                            if (info == null)
                                return 0;

                            if (len < 6)
                                return 0;

                            if (!data.StartsWith("?N"))
                            {
                                _logger.Warn("WaitingForAckN: Invalid start, throwing away buffer: " + dataString);
                                return -1;
                            }

                            if (!ValidChecksum(dataBytes, 6))
                            {
                                if (len < 8)
                                    return 0;
                                if (!ValidChecksum(dataBytes, 8))
                                {
                                    _logger.Warn("WaitingForNData: Incorrect checksum in data packet: " + dataString);
                                    return -1;
                                }
                            }

                            _logger.Debug("Received Data (" + len.ToString() + " bytes): " + dataString);
                            // An invalid 6-byte checksum here means the 8-byte form matched above:
                            // bytes 2 to 3 feed channel 1 and bytes 4 to 5 feed channel 2.
                            if (!ValidChecksum(dataBytes, 6))
                            {
                                var voltage1 = dataBytes[2] + dataBytes[3] * 256;
                                HandleRawSensorValue(info, 1, voltage1);

                                var voltage2 = dataBytes[4] + dataBytes[5] * 256;
                                HandleRawSensorValue(info, 2, voltage2);

                                _status = StatusType.RequestCompleted;
                                return 8;
                            }
                            else if (len >= 6)
                            {
                                var voltage = dataBytes[2] + dataBytes[3] * 256;
                                HandleRawSensorValue(info, 1, voltage);
                                HandleRawSensorValue(info, 2, voltage);
                                _status = StatusType.RequestCompleted;
                                return 6;
                            }
                            else
                            {
                                var context = info.OpusCANID + " channel " + info.Channel;
                                throw new Exception("unsupported packet length for sensor " + context);
                            }
                        }

                    // After the start ACK, sends the interval's start time as "?T" plus six single
                    // bytes: year minus 2000, month, day, hour, minute and second.
                    case StatusType.OfflineWaitingForAckStart:
                        {
                            // ACK 1 Zeitstempel

                            if (len < 5)
                                return 0;

                            if (!data.StartsWith("$?1"))
                            {
                                _logger.Warn("OfflineWaitingForAckStart: Invalid start, throwing away buffer: " + dataString);
                                return -1;
                            }

                            if (!ValidChecksum(dataBytes, 5))
                            {
                                _logger.Warn("OfflineWaitingForAckStart: Incorrect checksum in data packet: " + dataString);
                                return -1;
                            }

                            var from = info.DateInterval.From;
                            _logger.Debug("Received Off-ACK, sending start-date " + from.ToString());

                            StartPacket();
                            AppendString("?T");
                            AppendByte(from.Year - 2000);
                            AppendByte(from.Month);
                            AppendByte(from.Day);
                            AppendByte(from.Hour);
                            AppendByte(from.Minute);
                            AppendByte(from.Second);
                            SendChecksummed();
                            _status = StatusType.OfflineWaitingForAckData;

                            return 5;
                        }
                    // The two ACKs that follow the start time are consumed by length alone: 5
                    // bytes, then 7 bytes, with no content check.
                    case StatusType.OfflineWaitingForAckData:
                        {
                            if (len < 5)
                                return 0;
                            _status = StatusType.OfflineWaitingForAckData2;
                            return 5;
                        }
                    case StatusType.OfflineWaitingForAckData2:
                        {
                            if (len < 7)
                                return 0;
                            _status = StatusType.OfflineWaitingForData;
                            return 7;
                        }
                    // A data block starts with 255 followed by 255 or 254 and has a 32-byte
                    // header. The start time is read as ASCII digits at offsets 2 to 15 in the
                    // order year, month, day, hour, minute, second. A short block waits for more
                    // bytes; a bad start discards the buffer.
                    case StatusType.OfflineWaitingForData:
                        {
                            if (len < 32)
                                return 0;

                            if (dataBytes[0] != 255)
                            {
                                _logger.Warn("OfflineWaitingForData: Invalid start 1, throwing away: " + dataString);
                                return -1;
                            }

                            if (dataBytes[1] != 255 && dataBytes[1] != 254)
                            {
                                _logger.Warn("OfflineWaitingForData: Invalid start 2, throwing away: " + dataString);
                                return -1;
                            }

                            _lastOfflinePacketTime = DateTime.Now;

                            // Header: Bytes
                            // 0 - 1: Beginn Senden (255, 255)oder Senden noetig (255, 254)
                            // 2 - 5	Startzeit im 4 Byte ASCII Format
                            // 8 BCD Startzeit : YYMMDDhhmmss
                            // 14 - 17	Intervallzeit in ms im Long-Zahlformat
                            // 18 - 19	Anzahl Werte je Datenjournal (int) Max 503
                            // 20 - 21	Zeitstempel RTC-Express (*1)
                            // 24 - 31	Reserve 

                            // HINWEIS: Es koennen max. 992 Bytes je Sekunde gesendet werden.
                            // Bei der Baudrate 19200 kann nur diese Datenmenge transportiert werden. 
                            // Es sind min. 2 Sekunden zu warten, bis die Folgedaten angefordert werden.
                            var startDate = new DateTime(
                                int.Parse(data.Substring(2, 4)), // Year
                                int.Parse(data.Substring(6, 2)), // Month
                                int.Parse(data.Substring(8, 2)), // Day
                                int.Parse(data.Substring(10, 2)), // Hour
                                int.Parse(data.Substring(12, 2)), // Min
                                int.Parse(data.Substring(14, 2)));// Sec
                            // Both numbers are little-endian: the interval in ms is in bytes 18 to
                            // 21 and the value count in bytes 22 to 23.
                            long timeInterval_ms = dataBytes[21] * 256 * 256 * 256 + dataBytes[20] * 256 * 256 + dataBytes[19] * 256 + dataBytes[18];
                            var numValues = dataBytes[23] * 256 + dataBytes[22];

                            // Example: 100 values give 32 + 200 = 232 bytes, and 232 / 128 = 1
                            // adds 2, so 234 bytes are expected.
                            int packetLength = 32 + 2 * numValues;
                            packetLength = packetLength + (packetLength / 128) * 2; // Hack: Account for heartbeat packets

                            if (len < packetLength)
                            {
                                // When the buffer stops at a multiple of 128 bytes, a continuation
                                // request is sent so the device sends the rest.
                                if (len % 128 == 0) // packet ends to often at heart beat packet border, sleep until increasing.
                                {
                                    StartPacket(false);
                                    AppendString("$ÿÿ");
                                    SendChecksummed();
                                }
                                return 0;
                            }

                            _logger.Debug("OfflineWaitingForData: Date = " + startDate.ToString() + ", Interval = " + timeInterval_ms.ToString() + "ms, Packet Length expected: " + packetLength.ToString());

                            // A block is rejected if its start time is in the future, or if the
                            // requested interval starts more than 3 days before it or ends more
                            // than 3 days after it.
                            if (startDate > DateTime.Now)
                            {
                                _logger.Error("Invalid date for interval!");
                                return -1;
                            }

                            if (info.DateInterval.From < startDate.AddDays(-3))
                            {
                                _logger.Error("Invalid date for interval!");
                                return -1;
                            }

                            if (info.DateInterval.To > startDate.AddDays(3))
                            {
                                _logger.Error("Invalid date for interval!");
                                return -1;
                            }

                            var timeInterval = TimeSpan.FromMilliseconds(timeInterval_ms);
                            var curDateTime = startDate;

                            int heartbeatOffset = -1;

                            // Reads little-endian value pairs from offset 32 and stops at the
                            // value count or the buffer end. Each slot moves the timestamp on by
                            // one interval, even when an overflowing value is skipped.
                            for (int i = 32, num = 0; i < len && num < numValues; i += 2, num++)
                            {
                                if (i == heartbeatOffset)
                                {
                                    // Ignore this heartbeat value
                                    heartbeatOffset = i + 128;
                                }
                                else
                                {

                                    int rawValue = dataBytes[i + 1] * 256 + dataBytes[i];
                                    var value = ConvertRawSensorValue(info, rawValue);
                                    if (value.HasValue)
                                    {
                                        if (info.ValueResults == null)
                                            info.ValueResults = new List<SensorValue>();
                                        _logger.Info("Found value: " + curDateTime.ToString() + " = " + value.Value.ToString());
                                        info.ValueResults.Add(new SensorValue() { DateTime = curDateTime, Value = value.Value });
                                    }
                                }

                                curDateTime += timeInterval;
                            }
                            _logger.Info("Found " + (info.ValueResults != null ? info.ValueResults.Count : 0) + " values.");

                            // Request for more data
                            _status = StatusType.OfflineWaitingForData;
                            // Pauses 100 ms before asking for the next block; the state stays
                            // OfflineWaitingForData, so the polling loop ends the transfer once
                            // blocks stop.
                            System.Threading.Thread.Sleep(100);
                            StartPacket(false);
                            AppendString("$ÿÿ");
                            SendChecksummed();

                            return packetLength;
                        }
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// A plain sum of the byte values with no wraparound; callers split it into a low and a
        /// high byte.
        /// </summary>
        protected int CalcCheckSum(IEnumerable<byte> bytes)
        {
            int sum = 0;
            foreach (var b in bytes)
                sum += b;
            return sum;
        }

        protected void SendChecksummed()
        {
            var bytes = GetCurrentPacketBytes();
            SendChecksummed(bytes);
        }

        /// <summary>
        /// Appends the sum as a low byte, then the high byte, and sends. Example: bytes summing to
        /// 513 get 1 and 2 appended. The list is modified in place.
        /// </summary>
        protected void SendChecksummed(IList<byte> bytes)
        {
            var sum = CalcCheckSum(bytes);
            bytes.Add((byte)(sum % 256));
            bytes.Add((byte)(sum / 256));
            SendBytes(bytes);
        }
    }
}
