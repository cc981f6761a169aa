using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// The installed printers, and bytes sent to a printer as they are (raw, past the driver's
    /// rendering): on Windows through the spooler (winspool.drv), elsewhere through CUPS's
    /// <c>lp -o raw</c> (SpoolCommand).
    /// </summary>
    public static class PrinterHelper
    {
        /// <summary>
        /// The command that takes a print job on its standard input elsewhere than on Windows.
        /// </summary>
        public static string SpoolCommand { get; set; } = "lp";

        public static IList<string> PrinterNames
        {
            get
            {
                try { return PrinterSettings.InstalledPrinters.Cast<string>().ToList(); }
                catch (Exception) { return new List<string>(); }
            }
        }

        public static void SendBytesToPrinterByDriver(string printerName, byte[] bytes)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) { SendBytesBySpooler(printerName, bytes); return; }

            var start = new ProcessStartInfo(SpoolCommand, "-d \"" + printerName + "\" -o raw")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                process.StandardInput.Close();
                string error = process.StandardError.ReadToEnd();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0) throw new InvalidOperationException(SpoolCommand + " failed: " + error.Trim());
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class DOCINFO { public string pDocName = "IXNODEX Balance Connection"; public string pOutputFile; public string pDataType = "RAW"; }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)] private static extern bool OpenPrinter(string name, out IntPtr handle, IntPtr defaults);
        [DllImport("winspool.drv", SetLastError = true)] private static extern bool ClosePrinter(IntPtr handle);
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)] private static extern int StartDocPrinter(IntPtr handle, int level, [In] DOCINFO info);
        [DllImport("winspool.drv", SetLastError = true)] private static extern bool EndDocPrinter(IntPtr handle);
        [DllImport("winspool.drv", SetLastError = true)] private static extern bool StartPagePrinter(IntPtr handle);
        [DllImport("winspool.drv", SetLastError = true)] private static extern bool EndPagePrinter(IntPtr handle);
        [DllImport("winspool.drv", SetLastError = true)] private static extern bool WritePrinter(IntPtr handle, byte[] bytes, int count, out int written);

        private static void SendBytesBySpooler(string printerName, byte[] bytes)
        {
            if (!OpenPrinter(printerName, out IntPtr handle, IntPtr.Zero)) throw new InvalidOperationException("Printer " + printerName + " not found.");
            try
            {
                if (StartDocPrinter(handle, 1, new DOCINFO()) == 0) throw new InvalidOperationException("Could not start the print job.");
                StartPagePrinter(handle);
                bool ok = WritePrinter(handle, bytes, bytes.Length, out int written);
                EndPagePrinter(handle);
                EndDocPrinter(handle);
                if (!ok || written != bytes.Length) throw new InvalidOperationException("Could not write to the printer.");
            }
            finally { ClosePrinter(handle); }
        }
    }
}
