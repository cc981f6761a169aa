/*
 * Holds the settings of one on-screen display output: which kind of window, its colours and font,
 * the output pattern for label and log windows, table columns, chart series, filter options,
 * histogram bin size and whether a trigger window is shown. Every setter routes through the base
 * class SetProperty with a property name. LabelColor and BackgroundColor are written to XML
 * through ColorXml. DeepClone and CopyClone both copy references, so lists and filter settings end
 * up shared between the copies.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Xml.Serialization;
using IXNODEX;
using IXNODEX.BalanceConnection.Output.Properties;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class OSDOutputPortConfiguration : OutputConfiguration
    {
        OSDTypes _osdType;
        private Color _labelColor;
        private string _fontDesc;
        private string _defaultUnitForChart;
        private OutputPattern _outputPattern;
        private bool _formattedOutput;
        private double _histogramBucketSize;
        private List<OSDTableColumn> _tableColumns;
        private List<OSDChartSerie> _chartSeries;
        private bool _showTriggerWindow;
        private OSDChartFilterConfig _chartFilterSettings;
        private OSDXAxisType _xAxisTypeForDiagram;

        public OSDTypes OSDType
        {
            get { return _osdType; }
            set { SetProperty(ref _osdType, value, "OSDType"); }
        }

        /// <summary>
        /// The attribute has XmlSerializer read and write this property as ColorXml rather than as
        /// a plain Color.
        /// </summary>
        [XmlElement(Type = typeof (ColorXml))] public Color LabelColor
        {
            get { return _labelColor; }
            set
            {
                SetProperty(ref _labelColor, value, "LabelColor");
            }
        }

        [XmlElement(Type = typeof(ColorXml))]
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                SetProperty(ref _backgroundColor, value, "BackgroundColor");
            }
        }

        public string FontDesc
        {
            get { return _fontDesc; }
            set { SetProperty(ref _fontDesc, value, "FontDesc"); }
        }

        public string ChartUnit
        {
            get { return _defaultUnitForChart; }
            set { SetProperty(ref _defaultUnitForChart, value, "ChartUnit"); }
        }


        public OutputPattern OutputPattern
        {
            get
            {
                return _outputPattern;
            }
            set
            {
                SetProperty(ref _outputPattern, value, "OutputPattern");
            }
        }

        public bool FormattedOutput
        {
            get { return _formattedOutput; }
            set { SetProperty(ref _formattedOutput, value, "FormattedOutput"); }
        }

        public double HistogramBinSize
        {
            get { return _histogramBucketSize; }
            set { SetProperty(ref _histogramBucketSize, value, "HistogramBinSize"); }
        }

        public List<OSDTableColumn> TableColumns
        {
            get { return _tableColumns; }
            set
            {
                SetProperty(ref _tableColumns, value, "TableColumns");
            }
        }
        public List<OSDChartSerie> ChartSeries
        {
            get { return _chartSeries; }
            set { SetProperty(ref _chartSeries, value, "ChartSeries"); }
        }


        public bool ShowTriggerWindow
        {
            get { return _showTriggerWindow; }
            set { SetProperty(ref _showTriggerWindow, value, "ShowTriggerWindow"); }
        }

        /// <summary>
        /// Initialised to white, so a new configuration shows a white background until it is set;
        /// LabelColor has no initializer and starts as the default Color value.
        /// </summary>
        private Color _backgroundColor = Color.White;

        public OSDXAxisType XAxisTypeForDiagram
        {
            get { return _xAxisTypeForDiagram; }
            set { SetProperty(ref _xAxisTypeForDiagram, value, "XAxisTypeForDiagram"); }
        }

        public OSDOutputPortConfiguration()
        {
            // Goes through the setter, so the base SetProperty already runs during construction.
            FormattedOutput = true;
        }

        public OSDChartFilterConfig ChartFilterSettings {
            get {return _chartFilterSettings; }
            set {SetProperty(ref _chartFilterSettings, value, "ChartFilterSettings"); }
        }

        public OSDOutputPortConfiguration DeepClone()
        {
            // MemberwiseClone is shallow: the copy shares the TableColumns and ChartSeries lists,
            // ChartFilterSettings and OutputPattern with the original, so editing a list through
            // one shows in the other.
            return (OSDOutputPortConfiguration) MemberwiseClone();
        }

        public void CopyClone(object value)
        {
            // Anything not of this type, including null, is ignored without error.
            var other = value as OSDOutputPortConfiguration;
            if (other != null)
            {
                OSDType = other.OSDType;
                LabelColor = other.LabelColor;
                BackgroundColor = other.BackgroundColor;
                ChartFilterSettings = other.ChartFilterSettings;
                // Lists are assigned by reference, so afterwards both configurations hold the same
                // list objects.
                ChartSeries = other.ChartSeries;
                HistogramBinSize = other.HistogramBinSize;
                FormattedOutput = other.FormattedOutput;
                XAxisTypeForDiagram = other.XAxisTypeForDiagram;
                ShowTriggerWindow = other.ShowTriggerWindow;
                TableColumns = other.TableColumns;
                OutputPattern = other.OutputPattern;
                ChartUnit = other.ChartUnit;
                FontDesc = other.FontDesc;
            }
        }
    }
}
