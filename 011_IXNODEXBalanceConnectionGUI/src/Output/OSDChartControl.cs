using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using IXNODEX.BalanceConnection.Devices.Devices;

namespace IXNODEX.BalanceConnection.GUI.Output
{
	/// <summary>
	/// A line chart of readings over time: the net weight and each variable whose value is a
	/// number, one series each. The device data view fills it with a device instance's readings.
	/// Where the charting library is not implemented (Mono's DataVisualization throws
	/// NotImplementedException on adding to its collections) it shows a note and stays empty.
	/// </summary>
	public class OSDChartControl : UserControl
	{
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
