/*
 * Sends weighing packages to a printer, chosen by name, through its printer driver. Each package
 * goes either as text built from an output pattern or as the package's own raw bytes. Settings are
 * read in from a configuration object by InitInternal and written back by
 * FillConfigurationInternal. Both output paths end in the static TryWrite overloads. These encode
 * text as ASCII and return errors as Result values, for a missing printer name or a driver
 * exception, instead of throwing.
 */
using System;
using System.Text;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Print measurement on printer.
    /// </summary>
    public class OutputOnPrinterPort : OutputPortWithScenarios<OutputOnPrinterPortConfiguration>
    {
        private string _printerName;
        private bool _formattedOutput;
        private OutputPattern _outputPattern;

        #region Properties

        public string PrinterName
        {
            get => _printerName;
            set => SetProperty(ref _printerName, value);
        }

        public bool FormattedOutput
        {
            get => _formattedOutput;
            set => SetProperty(ref _formattedOutput, value);
        }


        public OutputPattern SimpleOutputPattern
        {
            get => _outputPattern;
            set => SetProperty(ref _outputPattern, value);
        }

        #endregion

        /// <summary>
        /// The default pattern turns formatted output on if IXNODEXDefault is not null.
        /// </summary>
        public OutputOnPrinterPort() : this(OutputPattern.IXNODEXDefault)
        {
        }

        private bool _disposed = false;

        public OutputOnPrinterPort(OutputPattern pattern)
        {
            // A null pattern selects raw byte output, because formatted mode calls ApplyTo on the
            // pattern.
            FormattedOutput = pattern != null;
            SimpleOutputPattern = pattern;
        }
    
        public override String Description => Properties.Resources.Drucker + " - " + PrinterName;

        protected override void Dispose(bool disposing)
        {
            // Later calls do nothing, so the base disposal runs only on the first call.
            if (_disposed) return;

            try
            {
                if (disposing)
                {
                }

                _disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        protected override Result CloseInternal()
        {
            return Result.Success();
        }

        protected override IXNODEX.Com.PortState CheckInternal()
        {
            // After disposal the port reports an error state instead of OK.
            if (_disposed) return IXNODEX.Com.PortState.Error("Port disposed");
            else return IXNODEX.Com.PortState.OK();
        }

        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            if (FormattedOutput)
            {
                // An unparsed package gets Waiting and nothing is printed, since the pattern needs
                // parsed data.
                if (!package.IsParsed) return Result.Waiting();

                string result = SimpleOutputPattern.ApplyTo(package.Data);
                
                return WriteString(result);
            }
            else return WriteBytes(package.RawData.AsArray);
        }

        protected override void InitInternal(OutputOnPrinterPortConfiguration cfg)
        {
            // The base settings are applied first, then this port's own three settings are copied
            // from cfg.
            base.InitInternal(cfg);

            SimpleOutputPattern = cfg.SimpleOutputPattern;
            FormattedOutput = cfg.FormattedOutput;
            PrinterName = cfg.PrinterName;
        }

        protected override void FillConfigurationInternal(OutputOnPrinterPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);

            cfg.PrinterName= PrinterName;
            cfg.SimpleOutputPattern = SimpleOutputPattern;
            cfg.FormattedOutput = FormattedOutput;
        }

        private Result WriteString(string finalString)
        {
            return TryWrite(PrinterName, finalString);
        }

        private Result WriteBytes(byte[] bytes)
        {
            RawData rawData = new RawData(bytes);
            return TryWrite(PrinterName, rawData);
        }

        /// <summary>
        /// Print the string as ASCII on printer.
        /// </summary>  
        public static Result TryWrite(string printerName, string str)
        {
            // Encoding.ASCII replaces each character outside ASCII with '?', so "12,5 µg" prints
            // as "12,5 ?g".
            byte[] asciiBytes = Encoding.ASCII.GetBytes(str);
            RawData rawData = new RawData(asciiBytes);

            return TryWrite(printerName, rawData);
        }

        /// <summary>
        /// Print the raw data on printer.
        /// </summary>
        public static Result TryWrite(string printerName, RawData rawData)
        {
            try
            {
                // An empty or whitespace-only name returns an error before the printer driver is
                // called.
                if(printerName.IsNullOrWhitespace()) return Result.Error("Printer not set.");

                PrinterHelper.SendBytesToPrinterByDriver(printerName, rawData.AsArray);

                return Result.Success();
            }
            catch (Exception e)
            {
                // Driver failures are caught and returned with the printer name, so the caller
                // never sees an exception.
                return Result.ErrorFormat(e, "Could not write to printer {0}.", printerName);
            }
        }

        protected override void WaitTillNonPendingInternal()
        {
        }
    }
}
