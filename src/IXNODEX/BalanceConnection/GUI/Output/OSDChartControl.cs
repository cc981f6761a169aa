using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using IXNODEX.BalanceConnection.Devices.Devices;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.GUI.Output
{
	/// <summary>
	/// A line chart of readings over time: the net weight and each variable whose value is a
	/// number, one series each. The device data view fills it with a device instance's readings.
	/// Where the charting library is not implemented (Mono's DataVisualization throws
	/// NotImplementedException on adding to its collections) it shows a note and stays empty.
	/// </summary>
	public class OSDChartControl : BCUserControl, IOSDOutputControl
	{
		public UserInstanceConfiguration InstanceConfiguration { get; }
		public OSDOutputPort OutputPort { get; }
		/// <summary>The values each series got (chart), kept beside the chart, which may be unavailable.</summary>
		public Dictionary<string, List<double>> SeriesValues { get; } = new Dictionary<string, List<double>>();
		/// <summary>Histogram: the count per bin (lower bound of the bin).</summary>
		public SortedDictionary<double, int> HistogramBins { get; } = new SortedDictionary<double, int>();

		/// <summary>
		/// The OSD window for a chart or histogram output port (OSDOutputControlRepository).
		/// </summary>
		public OSDChartControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort) : this()
		{
			InstanceConfiguration = instanceConfiguration;
			OutputPort = outputPort;
			// as the table window: closed but not by the program, the output pauses (the outputs list enables
			// a new chart's output again after the OSD window's restart, OutputsListControl.RestoreOSDMethods)
			HandleDestroyed += (s, e) => { if (OSDOutputControlRepository.Instance?.isAutoClose == false) OutputPort.Enabled = false; };
		}

		public void InitializeOSD() => Text = OutputPort.UserDescription ?? OutputPort.Description;
		public void SetVisiMode(bool vis) { }
		public bool IsForPort(OSDOutputPort outputPort) => OutputPort.ID == outputPort.ID;
		public PortState Check() => IsDisposed || !IsHandleCreated ? PortState.Error("Closed") : PortState.OK();
		public string GetUniqueID() => OutputPort.ID.ToString();

		/// <summary>
		/// Chart: a point per series (its pattern applied to the package, as a number); histogram:
		/// the value counted in its bin (HistogramBinSize wide, 1 if not set).
		/// </summary>
		public Result ProcessPackage(PipelinePackage package)
		{
			if (IsDisposed) return Result.Error("Disposed");
			if (!package.IsParsed) return Result.Success();
			var cfg = OutputPort.Configuration;
			foreach (var serie in cfg.ChartSeries ?? new List<OSDChartSerie>())
			{
				string text = new OutputPattern(serie.PatternString, false, false).ApplyTo(package.Data);
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) && !double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)) continue;
				if (cfg.OSDType == OSDTypes.Histogram)
				{
					double size = cfg.HistogramBinSize > 0 ? cfg.HistogramBinSize : 1;
					double bin = Math.Floor(value / size) * size;
					HistogramBins[bin] = HistogramBins.TryGetValue(bin, out var n) ? n + 1 : 1;
					this.InvokeSafe(() => { if (_chartAvailable) ShowHistogram(serie.Name, size); });
				}
				else
				{
					if (!SeriesValues.TryGetValue(serie.Name, out var list)) SeriesValues[serie.Name] = list = new List<double>();
					list.Add(value);
					var time = DateTime.Now;
					this.InvokeSafe(() => { if (_chartAvailable) TryAddPoint(serie.Name, time, value); });
				}
			}
			return Result.Success();
		}

		private void TryAddPoint(string seriesName, DateTime time, double value)
		{
			try { AddPoint(seriesName, time, value); }
			catch (NotImplementedException ex) { _logger.Warn("Chart point not shown: " + ex.Message); }
		}

		private void ShowHistogram(string seriesName, double size)
		{
			try
			{
				var series = _chart.Series.FindByName(seriesName);
				if (series == null) _chart.Series.Add(series = new Series(seriesName) { ChartType = SeriesChartType.Column });
				series.Points.Clear();
				foreach (var bin in HistogramBins) series.Points.AddXY(bin.Key + size / 2, bin.Value);
			}
			catch (NotImplementedException ex) { _logger.Warn("Histogram not shown: " + ex.Message); }
		}

		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(OSDChartControl));

		private readonly Chart _chart = new Chart { Dock = DockStyle.Fill };
		private readonly bool _chartAvailable;

		public OSDChartControl()
		{
			Size = new System.Drawing.Size(600, 300);
			try
			{
				_chart.ChartAreas.Add(new ChartArea("main"));
				_chart.Legends.Add(new Legend("legend"));
				_chartAvailable = true;
				Controls.Add(_chart);
			}
			catch (NotImplementedException ex)
			{
				_logger.Warn("Charts are not available here: " + ex.Message);
				Controls.Add(new Label { Dock = DockStyle.Fill, Text = "Charts are not available on this platform." });
			}
		}

		/// <summary>
		/// Shows the readings in place of what the chart showed.
		/// </summary>
		public void CreateChartBasedOnProvidedData(List<DeviceInstanceAlignedData> datas)
		{
			if (!_chartAvailable) return;
			_chart.Series.Clear();
			foreach (var data in datas ?? new List<DeviceInstanceAlignedData>())
				HandleSingleDataBindingFromDeviceData(data);
		}

		/// <summary>
		/// Adds one reading at its PC date and time.
		/// </summary>
		public void HandleSingleDataBindingFromDeviceData(DeviceInstanceAlignedData data)
		{
			if (!_chartAvailable) return;
			var culture = Helper.GlobalCulture ?? CultureInfo.CurrentCulture;
			if (!DateTime.TryParse(data.PCDate + " " + data.PCTime, culture, DateTimeStyles.None, out var time)) time = DateTime.Now;
			var weight = WeightValue.TryFromString(data.NetWeight ?? "");
			if (weight != null) AddPoint(Properties.Resources.Weight + " (" + weight.Unit + ")", time, weight.ValueInUnit());
			foreach (var variable in data.Variables)
				if (double.TryParse(variable.Value, NumberStyles.Float, culture, out var value)) AddPoint(variable.Name, time, value);
		}

		private void AddPoint(string seriesName, DateTime time, double value)
		{
			var series = _chart.Series.FindByName(seriesName);
			if (series == null)
				_chart.Series.Add(series = new Series(seriesName) { ChartType = SeriesChartType.Line, XValueType = ChartValueType.DateTime, MarkerStyle = MarkerStyle.Circle });
			series.Points.AddXY(time, value);
		}
	}
}
