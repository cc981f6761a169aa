/*
 * Stand-in for HidLibrary (not served here): just the members the 008 HID callers use
 * (HIDBarcodeScanners.cs, OPUS20USBReader.cs): HidDevices.Enumerate, HidDevice (open, close,
 * connected, read a report with a callback, write a report, usage page) and HidReport.
 * It hands on to HidSharp (served), so real devices are reached through hidraw on Linux.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace HidLibrary
{
    public delegate void ReadReportCallback(HidReport report);

    public class HidReport
    {
        public HidReport(int reportSize)
        {
            Data = new byte[reportSize];
        }

        public byte ReportId { get; set; }

        /// <summary>The report without its report id byte.</summary>
        public byte[] Data { get; set; }
    }

    public class HidDeviceCapabilities
    {
        public short UsagePage { get; internal set; }
    }

    public static class HidDevices
    {
        public static IEnumerable<HidDevice> Enumerate(int vendorId, params int[] productIds)
        {
            return HidSharp.DeviceList.Local.GetHidDevices(vendorId)
                .Where(d => productIds == null || productIds.Length == 0 || productIds.Contains(d.ProductID))
                .Select(d => new HidDevice(d));
        }
    }

    public class HidDevice : IDisposable
    {
        private readonly HidSharp.HidDevice _device;
        private HidSharp.HidStream _stream;

        public HidDevice(HidSharp.HidDevice device)
        {
            _device = device;
        }

        public bool MonitorDeviceEvents { get; set; }

        public HidDeviceCapabilities Capabilities
        {
            get
            {
                var caps = new HidDeviceCapabilities();
                try
                {
                    var usage = _device.GetReportDescriptor().DeviceItems.SelectMany(i => i.Usages.GetAllValues()).FirstOrDefault();
                    caps.UsagePage = unchecked((short)(usage >> 16));
                }
                catch (Exception)
                {
                }
                return caps;
            }
        }

        public bool IsOpen => _stream != null;

        public bool IsConnected => HidSharp.DeviceList.Local.GetHidDevices(_device.VendorID, _device.ProductID).Any(d => d.DevicePath == _device.DevicePath);

        public void OpenDevice()
        {
            if (_stream == null && _device.TryOpen(out HidSharp.HidStream stream))
            {
                stream.ReadTimeout = System.Threading.Timeout.Infinite;
                _stream = stream;
            }
        }

        public void CloseDevice()
        {
            _stream?.Dispose();
            _stream = null;
        }

        public void ReadReport(ReadReportCallback callback)
        {
            var stream = _stream;
            if (stream == null)
                return;
            Task.Run(() =>
            {
                var buffer = new byte[_device.GetMaxInputReportLength()];
                int n;
                try
                {
                    n = stream.Read(buffer, 0, buffer.Length);
                }
                catch (Exception)
                {
                    return;
                }
                var report = new HidReport(Math.Max(0, n - 1)) { ReportId = n > 0 ? buffer[0] : (byte)0 };
                Array.Copy(buffer, 1, report.Data, 0, report.Data.Length);
                callback(report);
            });
        }

        public bool WriteReport(HidReport report)
        {
            if (_stream == null)
                return false;
            var buffer = new byte[Math.Max(_device.GetMaxOutputReportLength(), report.Data.Length + 1)];
            buffer[0] = report.ReportId;
            Array.Copy(report.Data, 0, buffer, 1, report.Data.Length);
            try
            {
                _stream.Write(buffer);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            CloseDevice();
        }
    }
}
