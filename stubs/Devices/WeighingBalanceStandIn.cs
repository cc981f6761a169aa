/*
 * Stands in for a weighing balance that prints its weight as a text line ("    12.50 g\r\n"): it
 * answers each command line it gets with that line. WeighingBalanceStandIn listens on 127.0.0.1
 * (for IPPort as TCP client); PtyWeighingBalanceStandIn sits on one end of a socat
 * pseudo-terminal pair whose other end an RS-232 port opens.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace IXNODEX.StandIns
{
    public class WeighingBalanceStandIn : LineDeviceStandIn
    {
        /// <summary>The weight the balance shows, in grams.</summary>
        public double Weight { get; set; } = 12.5;

        public string WeightLine => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0,9:0.00} g\r\n", Weight);

        public WeighingBalanceStandIn(int port = 0) : base(null, port)
        {
            Answer = line => WeightLine;
        }
    }

    /// <summary>
    /// The same balance on a pseudo-terminal pair: socat links the two ends to PortPath (which the
    /// port under test opens) and to a device path this stand-in reads command lines from.
    /// </summary>
    public class PtyWeighingBalanceStandIn : IDisposable
    {
        private readonly Process _socat;
        private readonly FileStream _device, _deviceOut; // read and write apart: the pty cannot seek
        private readonly string _devicePath;

        public string PortPath { get; }
        public double Weight { get; set; } = 12.5;

        public PtyWeighingBalanceStandIn(string portPath)
        {
            PortPath = portPath;
            _devicePath = portPath + "-BALANCE";
            _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={portPath} pty,raw,echo=0,link={_devicePath}") { UseShellExecute = false });
            for (var i = 0; i < 50 && !(File.Exists(portPath) && File.Exists(_devicePath)); i++)
                Thread.Sleep(100);
            _device = new FileStream(_devicePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _deviceOut = new FileStream(_devicePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(Serve) { IsBackground = true, Name = GetType().Name }.Start();
        }

        private void Serve()
        {
            var buffer = new byte[256];
            try
            {
                int n;
                while ((n = _device.Read(buffer, 0, buffer.Length)) > 0)
                    for (var i = 0; i < n; i++)
                        if (buffer[i] == 10) // one weight line per command line
                        {
                            var line = Encoding.ASCII.GetBytes(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0,9:0.00} g\r\n", Weight));
                            _deviceOut.Write(line, 0, line.Length);
                            _deviceOut.Flush();
                        }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            if (!_socat.HasExited) _socat.Kill();
            _socat.WaitForExit();
            _device.Dispose();
            _deviceOut.Dispose();
            File.Delete(PortPath);
            File.Delete(_devicePath);
        }
    }
}
