/*
 * Holds the printer port's saved settings: the printer name, the choice of formatted or raw
 * output, and the output pattern. They are serialized as XML for application settings, and
 * OutputOnPrinterPort copies all three in InitInternal and writes them back in
 * FillConfigurationInternal.
 */
using System;
using System.Configuration;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class OutputOnPrinterPortConfiguration : OutputConfiguration, IPatternOutputPortConfiguration
    {
        private string _printerName;
        private bool _formattedOutput;
        private OutputPattern _simpleOutputPattern;
        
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
            get => _simpleOutputPattern;
            set => SetProperty(ref _simpleOutputPattern, value);
        }
    }
}
