using HidLibrary;
using IXNODEX;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace IXNODEX.Com.BarcodeScanners
{
    public abstract class HoneywellHIDBarcodeScanner
    {
        private static readonly ILog _logger = LogManager.GetLogger(nameof(HoneywellHIDBarcodeScanner));

        // Each GUI element should use a single HidDevice object, use 'lock'
        private object _lock = new();


        protected HidDevice? _hidDevice;

        // HDIdevice element that stores all received data from the barcode scanner
        private ConcurrentQueue<HidReport> _reportQueue = new ConcurrentQueue<HidReport>();
        private Thread? _thread;

        // Is there a pending ReadReport?
        bool _waitingForReport = false;

        protected HoneywellHIDBarcodeScanner()
        { }

        public abstract int ProductID { get; set; }

        public event EventHandler<string>? ReceivedData;

        protected List<HidDevice> GetScanners()
        {
            //Vendor Id of Honeywell Scanner is 0xC2E
            //Product Id of Voyager  2599 
            //Product Id of Vuquest 2919
            var deviceList = HidDevices.Enumerate(0xC2E, ProductID).ToList();

            // ...then get the ones with the proper usage id
            deviceList = (from e in deviceList where (e.Capabilities.UsagePage == 140) select e).ToList();

            return deviceList;
        }

        public void Initialize()
        {
            lock (_lock)
            {
                if (_hidDevice != null)
                    _hidDevice.MonitorDeviceEvents = false;
                _hidDevice?.CloseDevice();
                _hidDevice = null;
            }
            var deviceList = GetScanners();

            // We expect exactly one barcode scanner device
            if (deviceList.Count != 1)
                throw new Exception("Kein/mehrere Barcode Scanner gefunden.");

            // Open this barcode scanner
            lock (_lock)
            {
                _hidDevice = deviceList[0];
                _hidDevice.MonitorDeviceEvents = true;
                _hidDevice.OpenDevice();

                _waitingForReport = false;
            }

            // Perform periodic communication with the barcodescanner in a background thread
            _thread = new Thread(ReaderThread);
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void ReaderThread()
        {
            while (true)
            {
                lock (_lock)
                {
                    // Process all received data from the most recent read report
                    ParseQueue();

                    // Until we close the barcode scanner or a newer reader thread takes over...
                    if (_hidDevice == null || !_hidDevice.IsConnected || _thread != Thread.CurrentThread)
                        // Kill the thread
                        return;

                    EnsureWaitForReport();
                }

                Thread.Sleep(30);
            }
        }

        private void OnReport(HidReport report)
        {
            lock (_lock)
            {
                if (_hidDevice == null || !_hidDevice.IsConnected)
                    return;
            }

            _waitingForReport = false;

            // Strange things can happen when closing the application by clicking 'X' or when
            // clicking 'Aktualisieren' and 'Schließen' in the 'Barcode konfigurieren' menu.
            // At this point, reading the barcode scanners data seems to work (though the
            // application usually crashes a second later), but the data is always zero.
            // There's no good way of detecting this situation in advance.
            // To prevent displaying this stupid data, store what we got into a queue and
            // interpret/display it in the HID thread at the next read interval.
            _reportQueue.Enqueue(report);
        }

        private void EnsureWaitForReport()
        {
            lock (_lock)
            {
                if (!_waitingForReport)
                {
                    // And wait for another report
                    _hidDevice.ReadReport(OnReport);

                    _waitingForReport = true;
                }
            }
        }

        private bool ParseQueue()
        {
            HidReport hidData;
            bool allOk = true;
            while (_reportQueue.TryDequeue(out hidData))
            {
                allOk = ParseQueueItem(hidData);
            }

            return allOk;
        }

        private bool ParseQueueItem(HidReport hidData)
        {
            lock (_lock)
            {
                var bytes = hidData.Data;
                _logger.DebugFormat("<-- Recv [{0,3}]: {1}", bytes.Length, bytes.ToHexString());

                var ascii = Encoding.ASCII.GetString(bytes);
                _logger.DebugFormat("<-- Recv [{0,3}]: ASCII {1}", bytes.Length, ascii);

                int byte0 = bytes[0];
                var barcode = ascii.SubstringSafe(4, byte0);

                ReceivedData?.Invoke(this, barcode);

                return true;
            }
        }

        public bool Connected
        {
            get
            {
                lock (_lock)
                {
                    var connected = _hidDevice != null && _hidDevice.IsConnected && _hidDevice.IsOpen;
                    if (!connected)
                        _waitingForReport = false;
                    return connected;
                }
            }
        }
    }

    public class VuquestHIDBarcodeScanner : HoneywellHIDBarcodeScanner
    {
        private static readonly ILog _logger = LogManager.GetLogger(nameof(VuquestHIDBarcodeScanner));

        public override int ProductID { get; set; }
        public VuquestHIDBarcodeScanner()
        {
            ProductID = 0xB67;
        }
    }

    public class VoyagerHIDBarcodeScanner : HoneywellHIDBarcodeScanner
    {
        private static readonly ILog _logger = LogManager.GetLogger(nameof(VoyagerHIDBarcodeScanner));

        public override int ProductID { get; set; }
        public VoyagerHIDBarcodeScanner()
        {
            ProductID = 0xA27;
        }
    }
}
