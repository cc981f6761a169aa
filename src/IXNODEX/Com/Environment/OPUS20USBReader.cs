/*
 * Reads an OPUS20 over USB HID by framing each request into a 64-byte output report and putting
 * the response back together from asynchronous input reports. ConnectInternal opens the first
 * matching device, and it must run before any send. SendInternal first clears stale reports. It
 * then waits until the device reports ready and writes the request. EnsureWaitForReport arms one
 * asynchronous read at a time. Its callback, OnReport, queues each report for ParseQueueItem,
 * which passes payload slices to AddToBuffer and sends the closing ACK. All shared state is read
 * and written under _lock, and the counters are volatile.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

using log4net;
using HidLibrary;

using IXNODEX;

namespace IXNODEX.Com.Environment
{
    public class OPUS20USBReader : OPUS20Reader
    {
        #region Fields

        private static readonly ILog _logger = LogManager.GetLogger("OPUS20USBReader");

        /// <summary>
        /// Null until ConnectInternal finds a device, and set back to null on each reconnect;
        /// OnReport ignores reports while it is null or disconnected.
        /// </summary>
        private HidDevice _hidDevice;
        /// <summary>
        /// Bytes of the current response that have not arrived yet; the first frame sets it and
        /// each frame subtracts up to 60.
        /// </summary>
        private volatile int _restLength;
        /// <summary>
        /// Starts at 11 so it differs from _receivedRequestNr (0); otherwise ParseQueueItem would
        /// treat the first response as already completed.
        /// </summary>
        private volatile byte _curRequestNr = 11;
        /// <summary>
        /// Copied from _curRequestNr once a response is complete; while the two are equal, further
        /// data reports are dropped.
        /// </summary>
        private volatile byte _receivedRequestNr = 0;
        /// <summary>
        /// Set by a report whose first byte is 0x00 and cleared by any other report; SendInternal
        /// waits until it is true.
        /// </summary>
        private volatile bool _deviceReady = false;
        /// <summary>
        /// Guards against arming a second ReadReport while one is pending; OnReport and the
        /// Connected getter clear it.
        /// </summary>
        private bool _waitingForReport = false;
        /// <summary>
        /// OnReport discards reports until a send or ready-wait sets this.
        /// </summary>
        private bool _parsingEnabled;

        /// <summary>
        /// -100 is below any packet number, so the first frame after a reset is never mistaken for
        /// a repeat.
        /// </summary>
        private volatile int _lastPacketNr = -100;
        /// <summary>
        /// True between the first and last frame of one response.
        /// </summary>
        private volatile bool _inPacket = false;

        /// <summary>
        /// Holds reports between the HID callback and the parser; cleared before each send and
        /// after each completed response.
        /// </summary>
        private ConcurrentQueue<HidReport> _reportQueue = new ConcurrentQueue<HidReport>();

        private Object _lock = new Object();

        #endregion Fields

        #region Constructors

        public OPUS20USBReader()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Asks HidLibrary for all HID devices with the given vendor and product ids and copies
        /// them into a list.
        /// </summary>
        protected List<HidDevice> GetOpus20s()
        {
            var opus20Devices = HidDevices.Enumerate(0x23D1, new int[] { 0x0802 });
            IEnumerable<HidDevice> all = opus20Devices;
            return all.ToList();
        }

        /// <summary>
        /// Request layout in the 64-byte report: byte 0 and 1 are 0x01, byte 3 is the payload
        /// length, byte 5 is the request number and the payload starts at byte 6; the 40-byte limit
        /// keeps it inside the buffer.
        /// </summary>
        protected override void SendInternal(byte[] bytes)
        {
            if (bytes.Length > 40)
                throw new Exception("Too long request for this silly code.");

            // Drops reports left from an earlier exchange so they are not parsed as the reply to
            // this request.
            ClearQueue();
            WaitForDeviceReady();

            // Wraps within a byte, for example 255 becomes 0.
            _curRequestNr = (byte)((_curRequestNr + 1) % 256);
            var buffer = new byte[64];
            Array.Copy(bytes, 0, buffer, 6, bytes.Length);
            buffer[0] = 0x01;
            buffer[1] = 0x01;
            buffer[2] = 0;
            buffer[3] = (byte)bytes.Length;
            buffer[4] = 0;
            buffer[5] = _curRequestNr;
            var report = new HidReport(64);
            report.Data = buffer;
            lock (_lock)
            {
                // Enabled before the write so that a fast reply is not discarded by OnReport.
                _parsingEnabled = true;
                var success = _hidDevice.WriteReport(report);
                if (!success)
                {
                    _logger.ErrorFormat("Error sending request #{0}", _curRequestNr);
                    throw new Exception("Could not write to USB device.");
                }
            }
            _logger.DebugFormat("Sending request #{0}", _curRequestNr);
            _logger.DebugFormat("--> Send [{0,3}]: {1}", buffer.Length, buffer.ToHexString());
        }

        /// <summary>
        /// Loops until a 0x00 report has set _deviceReady. Each pass sends a reset ACK (number 0),
        /// arms a read and sleeps 1 ms. There is no timeout, so the call blocks until the device
        /// answers.
        /// </summary>
        private void WaitForDeviceReady()
        {
            while (true)
            {
                lock (_lock)
                {
                    if (_deviceReady)
                    {
                        _logger.Debug("Device ready for next");
                        return;
                    }
                    _parsingEnabled = true;
                }
                _logger.Debug("Waiting for device to be ready");
                WriteReset();
                EnsureWaitForReport();
                Thread.Sleep(1);
            }
        }

        private void WriteReset()
        {
            WriteACK(0x00);
        }

        private void WriteCallback(bool success)
        {
            if (!success)
                success = true; // An error only happens, just did not get an ack, but still got reports, so ignore.
        }

        protected override void ReadInternal()
        {
            EnsureWaitForReport();
        }

        private void ClearQueue()
        {
            HidReport dev;
            while (_reportQueue.TryDequeue(out dev)) ;
        }

        public override void Close(bool holdPhyiscallyOpen)
        {
            if (_hidDevice != null)
                _hidDevice.CloseDevice();
        }

        /// <summary>
        /// Arms at most one asynchronous read, and only if none is pending; OnReport is the
        /// callback.
        /// </summary>
        private void EnsureWaitForReport()
        {
            lock (_lock)
            {
                if (_waitingForReport)
                    return;

                _hidDevice.ReadReport(OnReport);
                _waitingForReport = true;
            }
        }

        /// <summary>
        /// ACK layout: byte 0 is 0x02 and byte 5 carries the number, which is 0 for a reset or the
        /// completed request number. A failed write logs and throws.
        /// </summary>
        private void WriteACK(byte nr)
        {
            var buffer = new byte[64];
            buffer[0] = 0x02;
            buffer[1] = 0;
            buffer[2] = 0;
            buffer[3] = 0;
            buffer[4] = 0;
            buffer[5] = nr;
            lock (_lock)
            {
                var report = new HidReport(64);
                report.Data = buffer;
                var success = _hidDevice.WriteReport(report);
                if (!success)
                {
                    _logger.ErrorFormat("Error sending ACK #{0}", nr);
                    throw new Exception("Could not write to USB device.");
                }
            }
            _logger.DebugFormat("Sending ACK #{0}", nr);
            _logger.DebugFormat("--> ACK  [{0,3}]: {1}", buffer.Length, buffer.ToHexString());
        }

        private bool TryParseData(HidReport hidData)
        {
            _reportQueue.Enqueue(hidData);
            return ParseQueue();
        }

        /// <summary>
        /// Drains the whole queue and returns the result of the last item; an empty queue returns
        /// true. OnReport uses the result to decide whether to read again.
        /// </summary>
        private bool ParseQueue()
        {
            HidReport report;
            bool res = true;
            
            while (_reportQueue.TryDequeue(out report))
            {
                res = ParseQueueItem(report);
            }
            return res;
        }

        /// <summary>
        /// Returns true when another report is expected and false when the response is complete or
        /// already finished. The first byte is the packet number, with 0 meaning ready; byte 2 is
        /// the total response length, and the payload starts at byte 4. Example: a length of 130
        /// yields 60, 60 and then 10 bytes, and the ACK goes out after the third frame.
        /// </summary>
        private bool ParseQueueItem(HidReport hidData)
        {
            lock (_lock)
            {

                var data = hidData.Data;
                var packetType = data[0];
                if (packetType == 0x00)
                {
                    _deviceReady = true;
                    _inPacket = false;
                    return true;
                }
                else
                {
                    _deviceReady = false;
                }

                // After the closing ACK, late reports for the same request are ignored and no
                // further read is armed.
                if (_receivedRequestNr == _curRequestNr)  // Already completed last request.
                {
                    return false;
                }

                _logger.DebugFormat("<-- Recv [{0,3}]: {1}", data.Length, data.ToHexString());

                var packetNr = packetType;

                if (_inPacket)
                {
                    // Frame numbers must rise within one response, so a number at or below the
                    // last one is a repeat and is skipped while reading continues.
                    if (_lastPacketNr >= packetNr)
                    {
                        _logger.DebugFormat("Detected as: REPEATED input report: last ({0}) >= cur ({1})", _lastPacketNr, packetNr);
                        return true;
                    }

                    _logger.DebugFormat("Detected as: NEXT frame of response ");
                }
                else
                {
                    // A response must begin at frame 1; a higher number outside a response is
                    // skipped.
                    if (packetNr > 0x01)
                    {
                        _logger.DebugFormat("Detected as: HIGHER than expected packet number: {0} > {1}", packetNr, 0x01);
                        return true;
                    }
                    _logger.DebugFormat("Detected as: START of response");
                    _inPacket = true;
                }

                var reportedLength = data[2];
                if (packetNr == 0x01)
                    _restLength = reportedLength;

                const int framePacketSize = 60;
                // Only frame 1 sets the total length; later frames only consume what remains, so a
                // last frame carries fewer than 60 bytes.
                var toRead = Math.Min(_restLength, framePacketSize); // Last packet might be shorter than packetSize
                _restLength -= toRead;

                _logger.DebugFormat("Specified length: {0}  In this Frame: {1}  Rest expected: {2}", reportedLength, toRead, _restLength);

                var sliced = new byte[toRead];
                Array.Copy(data, 4, sliced, 0, toRead);
                AddToBuffer(sliced);

                // Completion ACKs the request number, resets frame tracking, drops queued reports
                // and marks the request as received, all under the same lock.
                if (_restLength <= 0) // Last packet of response
                {
                    _logger.DebugFormat("END of response for request {0}", _curRequestNr);
                    WriteACK(_curRequestNr);
                    _lastPacketNr = -100;
                    _inPacket = false;
                    ClearQueue();
                    _receivedRequestNr = _curRequestNr;
                    return false;
                }
                _lastPacketNr = packetNr;
                _logger.DebugFormat("WAITING for next frame of response");
                return true;
            }
        }

        /// <summary>
        /// Returns without re-arming if the device is gone or parsing is off, so reading stops
        /// until the next EnsureWaitForReport.
        /// </summary>
        private void OnReport(HidReport report)
        {
            lock (_lock)
            {
                if (_hidDevice == null || !_hidDevice.IsConnected)
                    return;

                if (!_parsingEnabled)
                    return;
            }
            _waitingForReport = false;
            var success = TryParseData(report);
            if (success)
                EnsureWaitForReport();
        }

        public override bool Connected
        {
            get
            {
                lock (_lock)
                {
                    // A lost connection also clears the pending-read flag, so a later
                    // EnsureWaitForReport can arm a new read.
                    bool connected = _hidDevice != null && _hidDevice.IsConnected && _hidDevice.IsOpen;
                    if (!connected)
                        _waitingForReport = false;
                    return connected;
                }
            }
        }

        /// <summary>
        /// Closes any previous device and stops its event monitoring before enumerating. If no
        /// device is found, _hidDevice stays null and the method returns quietly. Otherwise it
        /// opens the first match with event monitoring on and resets the pending-read flag.
        /// </summary>
        protected override void ConnectInternal()
        {
            lock (_lock)
            {
                if (_hidDevice != null)
                {
                    _hidDevice.MonitorDeviceEvents = false;
                    _hidDevice.CloseDevice();
                }
                _hidDevice = null;
            }
            var allDevices = GetOpus20s();
            if (allDevices.Count == 0)
            {
                return;
            }

            lock (_lock)
            {
                _hidDevice = allDevices.First();
                _hidDevice.MonitorDeviceEvents = true;
                _hidDevice.OpenDevice();
                _waitingForReport = false;
            }
        }

        #endregion Methods
    }
}
