/*
 * Shows the stored readings of one device instance as a sortable table on the first tab and a
 * chart on the second, each with its own from/to date filter. Initialize builds the fixed columns
 * and calls GenerateTableBasedOnDeviceInstance, which loads all data for the device, flattens each
 * weight group into one row through CreateDeviceTableDataFromDeviceInstanceData, and fills the
 * list, the chart and the date pickers. After Load, an 800 ms timer calls AppendNewData, which
 * uses GetNewData to diff the ports' current data against the cached _deviceInstanceDatas, merges
 * that difference into the cache and appends only the new rows. The cache, the dynamic column
 * names and the filter dates are state shared by these paths.
 */
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Devices.Devices;
using IXNODEX.BalanceConnection.GUI.CustomControls;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Main.Ports;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.DeviceData
{
	public partial class DeviceDataView : BCUserControl
	{
		#region Fields

		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(DeviceDataView));

		/// <summary>
		/// Held as a plain Control and cast to OSDChartControl wherever chart methods are called;
		/// Dispose sets it to null, and Initialize and AppendNewData recreate it in that case.
		/// </summary>
		private Control chart;

		private System.Windows.Forms.Timer _refreshTimer;

		public UserConfiguration UserConfiguration { get; set; }

		public DeviceInstance DeviceInstance { get; set; }

		/// <summary>
		/// Full cached set of the device's data, one entry per port. It is replaced on every full
		/// reload and grown in place by merged live data, so GetNewData can tell old groups from
		/// new ones.
		/// </summary>
		private List<DeviceInstanceData> _deviceInstanceDatas { get; set; }

		/// <summary>
		/// Holds only the batch found on the latest timer tick;
		/// CreateDeviceTableDataFromDeviceInstanceData reads it when isNewData is true.
		/// </summary>
		private List<DeviceInstanceData> _newlyAddedDeviceInstanceDatas { get; set; }

		private SortOrder _sortOrder = SortOrder.None;
		/// <summary>
		/// -1 means no column has been sorted yet, so the first header click always starts in
		/// ascending order.
		/// </summary>
		private int _sortColumn = -1;
		private DateTime? _initialFromDate = null;

		/// <summary>
		/// The four range fields stay null until their filter button is clicked; a null bound means
		/// CreateDeviceTableDataFromDeviceInstanceData applies no date filter.
		/// </summary>
		private DateTime? _fromDateTable = null;

		private DateTime? _toDateTable = null;

		private DateTime? _fromDateDiagram = null;

		private DateTime? _toDateDiagram = null;

		private bool _isNonWeighingDevice = false;
		/// <summary>
		/// Names of the variable columns currently appended after the fixed columns, in column
		/// order. GenerateTableBasedOnDeviceInstance uses its count to remove those columns, and
		/// BindDeviceDataInList uses its order to place the values.
		/// </summary>
		List<string> columnVariables = new List<string>();

		#endregion Fields

		#region Constructors

		public DeviceDataView()
		{
			InitializeComponent();

			chart = new OSDChartControl();

			_deviceInstanceDatas = new List<DeviceInstanceData>();

			_newlyAddedDeviceInstanceDatas = new List<DeviceInstanceData>();

			// Sets the end of today as the default upper bound: Today plus one day minus one tick,
			// for example 23:59:59.9999999 of the current date.
			ToTimePickerTable.Value = DateTime.Today.AddDays(1).AddTicks(-1);
			ToTimePickerDiagram.Value = DateTime.Today.AddDays(1).AddTicks(-1);

			// All four pickers share the single format returned by the helper, so the table and
			// diagram ranges look the same.
			fromTimePickerDiagram.CustomFormat = Helper.Dates.GetValidSystemDateFormat(true);
			fromTimePickerTable.CustomFormat = fromTimePickerDiagram.CustomFormat;
			ToTimePickerDiagram.CustomFormat = fromTimePickerDiagram.CustomFormat;
			ToTimePickerTable.CustomFormat = fromTimePickerDiagram.CustomFormat;

			tabPage2.Controls.Add(chart);
			// The chart is placed 100 pixels below the diagram's "from" label, under the filter
			// controls on the second tab.
			Point chartLocation = lbFromDiagram.Location;
			chartLocation.Y += 100;
			chart.Location = chartLocation;

			// The Load handler starts the refresh timer; it runs inside base.OnLoad, before the
			// rest of OnLoad.
			Load += DeviceDataView_Load;
			this.MouseEnter += DeviceDataView_MouseEnter;
		}

		#endregion Constructors

		#region Methods

		private void AppendNewData()
		{
			try
			{
				if (DeviceInstance != null)
				{
					// One entry per port, each carrying that port's current list of device data.
					List<PortWithTareWeight> data = PortDataManager.GetDeviceInstanceDataByDeviceID(DeviceInstance.ID);
					foreach (PortWithTareWeight port in data)
					{
						// Compares against the whole cache, not just the current port, so a port's
						// data is matched by PortId wherever it sits in the cache.
						List<DeviceInstanceData> newData = GetNewData(_deviceInstanceDatas, port.DeviceInstanceDatas);
						if (!newData.IsNullOrEmpty())
						{
							// Cleared before refilling so the merge step sees only this batch;
							// stale entries would otherwise be merged into the cache and shown
							// again.
							_newlyAddedDeviceInstanceDatas.Clear();
							_newlyAddedDeviceInstanceDatas.AddRange(newData);

							List<DeviceInstanceAlignedData> deviceInstanceReDatas = new List<DeviceInstanceAlignedData>();

							// The live rows get the same range as the visible tab: the diagram
							// range when tab index 1 is selected, otherwise the table range. Both
							// stay null until a filter is applied, which lets every new row
							// through.
							deviceInstanceReDatas = CreateDeviceTableDataFromDeviceInstanceData(deviceInstanceReDatas, tabControl1.SelectedIndex == 1 ? _fromDateDiagram : _fromDateTable, tabControl1.SelectedIndex == 1 ? _toDateDiagram : _toDateTable, true);
							foreach (DeviceInstanceAlignedData deviceInstanceData in deviceInstanceReDatas)
							{
								// Rows are appended to the existing list items; the list is not
								// cleared or rebuilt here.
								BindDeviceDataInList(deviceInstanceData, columnVariables);
							}

							if (chart == null)
							{
								chart = new OSDChartControl();
							}
							if (!chart.IsDisposed)
							{
								// Each new row is handed to the chart one at a time instead of
								// rebuilding the whole chart.
								setChartWithLiveData(deviceInstanceReDatas);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Error while appending new data: " + ex.Message + "\nStack Trace: " + ex.StackTrace + "\n" + (ex.InnerException != null ? "Inner Exception: " + ex.InnerException.Message + "\nInner Stack Trace: " + ex.InnerException.StackTrace : string.Empty));
			}
		}

		private void setChartWithLiveData(List<DeviceInstanceAlignedData> deviceInstanceReDatas)
		{
			try
			{
				foreach (var data in (deviceInstanceReDatas))
				{
					// The refresh timer ticks on the UI thread, so this normally calls directly;
					// Invoke marshals the call when it comes from another thread.
					if (chart.InvokeRequired)
					{
						chart.Invoke(new Action(() => ((OSDChartControl)chart).HandleSingleDataBindingFromDeviceData(data)));
					}
					else
					{
						((OSDChartControl)chart).HandleSingleDataBindingFromDeviceData(data);
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Error while setting chart with live data: " + ex.Message + "\nStack Trace: " + ex.StackTrace + "\n" + (ex.InnerException != null ? "Inner Exception: " + ex.InnerException.Message + "\nInner Stack Trace: " + ex.InnerException.StackTrace : string.Empty));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The timer is stopped and released together with the chart so no further tick can
				// call AppendNewData on a disposed control.
				components?.Dispose();

				if (chart != null)
				{
					chart.Dispose();
					chart = null;
				}

				_refreshTimer?.Stop();
				_refreshTimer?.Dispose();
				_refreshTimer = null;
			}

			base.Dispose(disposing);
		}

		private List<DeviceInstanceData> GetNewData(List<DeviceInstanceData> oldData, List<DeviceInstanceData> updatedData)
		{
			// Collects, per port, only the weight groups in updatedData that have no exact
			// counterpart in oldData; a port absent from oldData is returned whole.
			List<DeviceInstanceData> newData = new List<DeviceInstanceData>();

			try
			{
				foreach (DeviceInstanceData data in updatedData)
				{
					DeviceInstanceData newInstanceData = new DeviceInstanceData();
					// Ports are matched by PortId and only the first cached match is consulted.
					List<DeviceInstanceData> sameInstanceData = oldData.Where(exData => exData.PortId == data.PortId).ToList();
					if (!sameInstanceData.IsNullOrEmpty())
					{
						List<List<WeightAndVariables>> newWeightDetailsGroup = new List<List<WeightAndVariables>>();
						foreach (List<WeightAndVariables> updatedGroup in data.WeightDetailsGroup.ToList())
						{
							// Find a matching group in the original data
							var originalGroup = sameInstanceData.First().WeightDetailsGroup.FirstOrDefault(origGroup => origGroup.SequenceEqual(updatedGroup));

							if (originalGroup == null)
							{
								// If no match is found, add the entire updated group
								newWeightDetailsGroup.Add(updatedGroup);
							}
							else
							{
								// If a match is found, find the differences
								var newVariables = updatedGroup.Except(originalGroup).ToList();

								// Only add the group if there are new `WeightAndVariables`
								if (newVariables.Any())
								{
									newWeightDetailsGroup.Add(newVariables);
								}
							}
						}

						// Example: if port P is cached with groups [A, B] and now reports [A, B,
						// C], only [C] is returned, wrapped in a new item that copies P's user,
						// PC, domain and tare data from the cached entry.
						if (!newWeightDetailsGroup.IsNullOrEmpty())
						{
							newInstanceData.Username = sameInstanceData.First().Username;
							newInstanceData.PortId = sameInstanceData.First().PortId;
							newInstanceData.DomainName = sameInstanceData.First().DomainName;
							newInstanceData.TareWeight = sameInstanceData.First().TareWeight;
							newInstanceData.Pcname = sameInstanceData.First().Pcname;
							newInstanceData.WeightDetailsGroup.Clear();
							newInstanceData.WeightDetailsGroup = newWeightDetailsGroup;
							newData.Add(newInstanceData);
						}
					}
					else
					{
						// A port not yet cached is reported in full as a deep clone, detached from
						// the object held by the port.
						newData.Add(data.DeepClone());
					}
				}
				return newData;
			}
			catch (Exception ex)
			{
				_logger.Error("Error while getting new data: " + ex.Message + "\nStack Trace: " + ex.StackTrace + "\n" + (ex.InnerException != null ? "Inner Exception: " + ex.InnerException.Message + "\nInner Stack Trace: " + ex.InnerException.StackTrace : string.Empty));
				// On an exception, whatever was collected before the failure is returned, so the
				// caller may receive a partial list.
				return newData;
			}
		}

		private void ResizeTabControl()
		{
			if (this.Parent != null)
			{
				Size parentSize = this.Parent.Size;

				// Width is 95% and height 93% of the parent; for a 1000 x 800 parent the tab
				// control becomes 950 x 744.
				parentSize.Width = (int)(this.Parent.Size.Width * 0.95f);

				// Set the height with a 7% reduction
				parentSize.Height = (int)(this.Parent.Size.Height * 0.93f);

				// Only set the size if it's different
				if (tabControl1.Size != parentSize)
				{
					// Assigned only on a change, so the frequent MouseEnter calls do not trigger
					// repeated layout and repaint.
					tabControl1.Size = parentSize;
					tabControl1.Invalidate();
				}
			}
		}

		#endregion Methods

		#region Public

		public void Initialize(UserConfiguration userConfiguration, DeviceInstance deviceInstance, bool isNonWeighingParser)
		{
			//This code is putted to load the data once again if the Device Data View is opened through the Automator
			if (chart == null)
			{
				chart = new OSDChartControl();
			}

			this.UserConfiguration = userConfiguration;

			DeviceInstance = deviceInstance;

			_isNonWeighingDevice = isNonWeighingParser;

			// The last three text columns split the list width minus 200 pixels; an 800-pixel list
			// gives 200 each. The first three use a DPI-scaled width of 75.
			var columnWidth = (listView1.Width - 200) / 3;
			int colWidth = Helper.GetScaledPoint(75, this);
			//Columns in the list
			listView1.Columns.Add(Properties.Resources.Date, colWidth, HorizontalAlignment.Left);
			listView1.Columns.Add(Properties.Resources.PointInTime, colWidth, HorizontalAlignment.Left);
			listView1.Columns.Add(Properties.Resources.Weight, colWidth, HorizontalAlignment.Left);
			listView1.Columns.Add(Properties.Resources.Username, columnWidth, HorizontalAlignment.Left);
			listView1.Columns.Add(Properties.Resources.PcName, columnWidth, HorizontalAlignment.Left);
			listView1.Columns.Add(Properties.Resources.DomainName, columnWidth, HorizontalAlignment.Left);

			if (_isNonWeighingDevice)
			{
				// Index 2 is the Weight column; BindDeviceDataInList skips the weight sub-item for
				// the same flag, so the cells stay aligned with their headers.
				listView1.Columns.RemoveAt(2);
			}

			GenerateTableBasedOnDeviceInstance();
		}

		public void GenerateTableBasedOnDeviceInstance(DateTime? FromDate = null, DateTime? ToDate = null)
		{
			try
			{
				// Layout is suspended for the whole reload, and the finally block resumes it even
				// if loading fails.
				SuspendLayout();
				_deviceInstanceDatas.Clear();

				// Wait blocks the UI thread until loading ends; an exception from LoadData arrives
				// here wrapped in an AggregateException and is logged by the catch below.
				Task.Run(() =>
				{
					_deviceInstanceDatas = PortDataManager.LoadData(DeviceInstance.ID);
				}).Wait();

				List<DeviceInstanceAlignedData> deviceInstanceReDatas = new List<DeviceInstanceAlignedData>();

				deviceInstanceReDatas = CreateDeviceTableDataFromDeviceInstanceData(deviceInstanceReDatas, FromDate, ToDate);

				// The list is only rebuilt while the table tab (index 0) is selected, so a diagram
				// filter leaves the table as it was.
				if (tabControl1.SelectedIndex == 0)
				{
					listView1.BeginUpdate();
					listView1.Items.Clear();

					bool isColumnCreated = true;

					if (!deviceInstanceReDatas.IsNullOrEmpty() && !deviceInstanceReDatas.Last().Variables.IsNullOrEmpty())
					{
						if (isColumnCreated)
						{
							for (int i = 0; i < columnVariables.Count; i++)
							{
								// Removes the variable columns added by the previous load from the
								// end, leaving the six (or five) fixed columns in place.
								listView1.Columns.RemoveAt(listView1.Columns.Count - 1);
							}
							columnVariables.Clear();
							// Variable columns are taken from the last row, the newest after
							// sorting, each 85 pixels wide; a variable that appears only in older
							// rows gets no column.
							foreach (WeightAndVariables columnName in deviceInstanceReDatas.Last().Variables)
							{
								//Generating columns based on the data received
								listView1.Columns.Add(columnName.Name, 85, HorizontalAlignment.Left);
								columnVariables.Add(columnName.Name);
							}
						}
						isColumnCreated = false;
					}

					foreach (DeviceInstanceAlignedData deviceInstanceData in deviceInstanceReDatas)
					{
						BindDeviceDataInList(deviceInstanceData, columnVariables);
					}

					listView1.EndUpdate();
				}

				// The chart is rebuilt when the diagram tab is active, or on an unfiltered load
				// such as the first load or after clearing.
				if (tabControl1.SelectedIndex == 1 || (!FromDate.HasValue && !ToDate.HasValue))
				{
					((OSDChartControl)chart).CreateChartBasedOnProvidedData(deviceInstanceReDatas);
				}

				/*
				 * if the number of entries found in the database are more
				 * than 0 then binding the first record date and time
				 * for the DateTimePicker controls.
				 */
				if (deviceInstanceReDatas.Count > 0 && !FromDate.HasValue && !ToDate.HasValue)
				{
					// Rows are sorted ascending, so the first row is the earliest reading; on an
					// unfiltered load its date and time become the start of both ranges.
					var data = deviceInstanceReDatas.First();
					string dateTimeString = data.PCDate + " " + data.PCTime;
					DateTime firstEntry;

					// Use global culture for parsing
					CultureInfo currentCulture = Helper.GlobalCulture ?? CultureInfo.CurrentCulture;

					bool success = DateTime.TryParse(dateTimeString, currentCulture, DateTimeStyles.None, out firstEntry)
								   || DateTime.TryParse(dateTimeString, Helper.GlobalCulture, DateTimeStyles.None, out firstEntry);

					if (success)
					{
						// DateTimePicker.Value throws ArgumentOutOfRangeException outside
						// MinDate..MaxDate, so the parsed value is clamped first.
						if(firstEntry < fromTimePickerTable.MinDate)  firstEntry = fromTimePickerTable.MinDate ;
						if(firstEntry > fromTimePickerTable.MaxDate) firstEntry = fromTimePickerTable.MaxDate ;
						fromTimePickerTable.Value = firstEntry;
						fromTimePickerDiagram.Value = firstEntry;

						_initialFromDate = fromTimePickerDiagram.Value;
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Generate Table Based On Device Instance: " + ex.Message + "\nStack Trace: " + ex.StackTrace + "\n" + (ex.InnerException != null ? "Inner Exception: " + ex.InnerException.Message + "\nInner Stack Trace: " + ex.InnerException.StackTrace : string.Empty));
			}
			finally
			{
				ResumeLayout();
			}
		}

		#endregion Public

		#region Private

		private List<DeviceInstanceAlignedData> CreateDeviceTableDataFromDeviceInstanceData(List<DeviceInstanceAlignedData> deviceInstanceReDatas, DateTime? FromDate = null, DateTime? ToDate = null, bool isNewData = false)
		{
			CultureInfo targetCulture = Helper.GlobalCulture ?? CultureInfo.CurrentCulture;

			// For live data the batch is merged into the cache first, so the next GetNewData call
			// treats these groups as already known.
			if (isNewData)
			{
				foreach (DeviceInstanceData newAddedInstanceData in _newlyAddedDeviceInstanceDatas)
				{
					List<DeviceInstanceData> sameInstanceData = _deviceInstanceDatas.Where(exData => exData.PortId == newAddedInstanceData.PortId).ToList();
					if (sameInstanceData.Count > 0)
					{
						// The new groups are appended in place to the cached port entry's own
						// list.
						sameInstanceData.First().WeightDetailsGroup.AddRange(newAddedInstanceData.WeightDetailsGroup);
					}
					else
					{
						_deviceInstanceDatas.Add(newAddedInstanceData.DeepClone());
					}
				}
			}

			// With isNewData only the new batch becomes rows, so appended rows do not repeat what
			// the list already shows.
			foreach (DeviceInstanceData containerData in isNewData ? _newlyAddedDeviceInstanceDatas : _deviceInstanceDatas)
			{
				// Each inner group is one reading: "weight", "pcdate" and "pctime" fill the fixed
				// fields and every other entry becomes a variable column value.
				foreach (List<WeightAndVariables> singleData in containerData.WeightDetailsGroup)
				{
					DeviceInstanceAlignedData deviceInstanceReData = new DeviceInstanceAlignedData();
					foreach (WeightAndVariables weightAndVariable in singleData)
					{
						if (weightAndVariable.Name == "weight")
						{
							deviceInstanceReData.NetWeight = weightAndVariable.Value;
						}
						else if (weightAndVariable.Name == "pcdate")
						{
							// The date is first parsed in the target culture, then against the
							// helper's exact formats, and re-rendered in the system date format;
							// if both fail, the raw text is kept and a warning is logged.
							if (DateTime.TryParse(weightAndVariable.Value, targetCulture, DateTimeStyles.None, out var parsedDate))
							{
								deviceInstanceReData.PCDate = parsedDate.ToString(Helper.Dates.GetValidSystemDateFormat(), targetCulture);
							}
							else if (DateTime.TryParseExact(weightAndVariable.Value, Helper.Dates.Formats, Helper.GlobalCulture, DateTimeStyles.None, out parsedDate)) {
								deviceInstanceReData.PCDate = parsedDate.ToString(Helper.Dates.GetValidSystemDateFormat(), targetCulture);
							}
							else
							{
								_logger.Warn($"Invalid date/time format: '{weightAndVariable.Value}'. Expected format based on culture: {targetCulture.Name}");
								deviceInstanceReData.PCDate = weightAndVariable.Value;
							}
						}
						else if (weightAndVariable.Name == "pctime")
						{
							// Parsed with the thread's current culture and no fallback; text that
							// does not parse throws, and the caller's catch logs it and ends that
							// load.
							deviceInstanceReData.PCTime = DateTime.Parse(weightAndVariable.Value).ToString(Helper.Dates.GetValidSystemDateFormat(false, true), targetCulture);
						}
						else
						{
							deviceInstanceReData.Variables.Add(weightAndVariable);
						}
					}
					// Filtering applies only when both bounds are set, and both ends are
					// inclusive: a reading at exactly ToDate is kept.
					if (FromDate.HasValue && ToDate.HasValue)
					{
						// If the combined text does not match, containerDate stays
						// DateTime.MinValue, which is earlier than any FromDate, so such a row is
						// dropped.
						DateTime.TryParseExact(deviceInstanceReData.PCDate + " " + deviceInstanceReData.PCTime, Helper.Dates.DateTimeFormat, Helper.GlobalCulture, DateTimeStyles.None, out DateTime containerDate);
						if (containerDate < FromDate || containerDate > ToDate)
						{
							continue;
						}
					}
					deviceInstanceReData.PortId = containerData.PortId;
					deviceInstanceReData.TareWeight = containerData.TareWeight;
					deviceInstanceReData.Pcname = containerData.Pcname;
					deviceInstanceReData.DomainName = containerData.DomainName;
					deviceInstanceReData.Username = containerData.Username;
					deviceInstanceReDatas.Add(deviceInstanceReData);
				}
			}
			// Rows are ordered by date and time ascending; text that parses in neither culture
			// sorts as DateTime.MinValue, ahead of all others. OrderBy is stable, so equal times
			// keep their original order.
			deviceInstanceReDatas = deviceInstanceReDatas.OrderBy(x =>
				{
					string combinedString = x.PCDate + " " + x.PCTime;
					DateTime dateTime;

					if (DateTime.TryParse(combinedString, targetCulture, DateTimeStyles.None, out dateTime))
					{
						return dateTime;
					}
					else if (DateTime.TryParse(combinedString, Helper.GlobalCulture, DateTimeStyles.None, out dateTime))
					{
						return dateTime;
					}

					return DateTime.MinValue;
				}).ToList();

			// The sorted list is a new instance, so callers must use the return value rather than
			// the list they passed in.
			return deviceInstanceReDatas;
		}

		private void BindDeviceDataInList(DeviceInstanceAlignedData deviceInstanceData, List<string> columnVariables)
		{
			try
			{
				// A missing weight is read as "0 g"; a row is skipped only when the weight cannot
				// be parsed and there are no variables to show.
				WeightValue netWeight = WeightValue.TryFromString(deviceInstanceData.NetWeight ?? "0 g");

				if (netWeight == null && deviceInstanceData.Variables.IsNullOrEmpty())
				{
					return;
				}

				var listItem = listView1.Items.Add(deviceInstanceData.PCDate.ToString());
				// An unparsable tare falls back to 0 mg.
				WeightValue tareUnit = WeightValue.TryFromString(deviceInstanceData.TareWeight) ?? WeightValue.FromMg(0.0);
				WeightValue convertedTareWeight = WeightValue.TryFromString(string.Format("{0} {1}", Helper.UnitHandler.convertToSelectedUnit(tareUnit.ValueInUnit(), tareUnit.Unit.ToString(), netWeight?.Unit.ToString()), netWeight?.Unit?.ToString()));
				WeightValue unitSum = WeightValue.FromMg(netWeight?.Value ?? 0.0 + convertedTareWeight.Value);
				WeightValue tareConvert = WeightValue.TryFromString(string.Format("{0} {1}", Helper.UnitHandler.convertToSelectedUnit(unitSum.ValueInUnit(), unitSum.Unit.ToString(), netWeight?.Unit.ToString()), netWeight?.Unit.ToString()));
				//Binding the data to the corresponding items
				listItem.Tag = deviceInstanceData;
				// Sub-items must follow the column order built in Initialize: time, weight (unless
				// non-weighing), user, PC name, domain, then one per variable column.
				listItem.SubItems.Add(deviceInstanceData.PCTime);
				if (!_isNonWeighingDevice)
				{
					listItem.SubItems.Add(netWeight != null ? (netWeight).ToString() : null);
				}
				listItem.SubItems.Add(deviceInstanceData.Username);
				listItem.SubItems.Add(deviceInstanceData.Pcname);
				listItem.SubItems.Add(deviceInstanceData.DomainName);

				if (!deviceInstanceData.Variables.IsNullOrEmpty())
				{
					// Values are placed by column name in columnVariables order; a variable the
					// row lacks shows " - ", so later values do not shift into the wrong column.
					foreach (string columnName in columnVariables)
					{
						List<WeightAndVariables> variableIfExists = deviceInstanceData.Variables.Where(var => var.Name.Equals(columnName)).ToList();
						if (!variableIfExists.IsNullOrEmpty())
						{
							listItem.SubItems.Add(variableIfExists.First().Value);
						}
						else
						{
							listItem.SubItems.Add(" - ");
						}

					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error("BindDeviceDataInList: " + ex.Message + "\nStack Trace: " + ex.StackTrace + "\n" + (ex.InnerException != null ? "Inner Exception: " + ex.InnerException.Message + "\nInner Stack Trace: " + ex.InnerException.StackTrace : string.Empty));
			}
		}

		private void AddVariablesInListHeader()
		{
		}

		private void btFilterTable_Click(object sender, EventArgs e)
		{
			/// Set <see cref="_fromDateTable"/> So that we can refer from it later, 
			/// similiarly we refer from <see cref="_toDateTable"/>.
			/// 
			/// <see cref="_fromDateTable"/> Is set with Seconds set to 00 so that when we filter the data, 
			/// it also includes the time in the filtered result.
			/// <see cref="listView1"/> Is refreshed with the filtered dates set from the datepicker.

			_fromDateTable = fromTimePickerTable.Value;
			// Drops the seconds of the start time; for example 10:15:42 becomes 10:15:00, so
			// readings from that whole minute pass the filter.
			_fromDateTable = _fromDateTable?.AddSeconds(-(int)_fromDateTable?.Second);
			_toDateTable = ToTimePickerTable.Value;

			// Rejects a start after the end, or an end beyond the last tick of today; for example,
			// an end of tomorrow 00:00 shows the caution message.
			if (_fromDateTable > _toDateTable || _toDateTable > DateTime.Today.AddDays(1).AddTicks(-1))
			{
				CustomMessageBox.Show(Properties.Resources.InvalidDateCaution, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
			}
			else
			{
				GenerateTableBasedOnDeviceInstance(_fromDateTable, _toDateTable);
			}
		}

		private void clearButton_Click(object sender, EventArgs e)
		{
			var result = CustomMessageBox.Show(Properties.Resources.DeleteDeviceDataCaution, Properties.Resources.DeleteDeviceData, MessageBoxButtons.YesNo, MessageBoxIcon.None, false);
			if (result == DialogResult.Yes)
			{
				// Removes the stored data and the related data held for this device, then reloads
				// with no range, which empties the list and chart.
				PortDataManager.DeleteData(DeviceInstance.ID);
				PortDataManager.RemoveDataRelatedToDeviceInstanceID(DeviceInstance.ID);
				GenerateTableBasedOnDeviceInstance();
			}
		}

		private void listView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			try
			{
				e.DrawBackground();
				e.DrawText();

				// The icon is picked to match the current theme.
				Image sortImage = ThemeManager.IsDarkMode ? IXNODEX.BalanceConnection.GUI.Properties.Resources.SortDark : IXNODEX.BalanceConnection.GUI.Properties.Resources.SortLight;

				int imageSize = 12;
				// A new 12 x 12 bitmap is made on every header paint and disposed after drawing.
				Image scaledSortImage = new Bitmap(sortImage, new Size(imageSize, imageSize));

				// Position the sort icon
				int x = e.Bounds.Right - scaledSortImage.Width - 3; // Align to the right side with padding
				// The icon's top sits a quarter of the free height below the header top; a
				// 24-pixel header with a 12-pixel icon gives Top + 3.
				int y = e.Bounds.Top + (e.Bounds.Height - scaledSortImage.Height) / 4;

				if (ThemeManager.IsDarkMode)
				{
					// Clear the existing background with a dark gray color for dark mode
					using (SolidBrush backgroundBrush = new SolidBrush(Color.FromArgb(70, 70, 70)))
					{
						// In dark mode the default background and text drawn above are painted
						// over with a dark gray fill and white text.
						e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
					}

					// Draw the header text in white color for visibility
					using (SolidBrush textBrush = new SolidBrush(Color.White))
					{
						TextFormatFlags flags = TextFormatFlags.VerticalCenter;
						TextRenderer.DrawText(e.Graphics, e.Header.Text, e.Font, e.Bounds, Color.White, flags);
					}
				}

				// Draw the sort icon at the calculated position
				e.Graphics.DrawImage(scaledSortImage, x, y);
				scaledSortImage.Dispose();
			}
			catch (Exception ex)
			{
				_logger.Error("ListView1_DrawColumnHeader: " + ex.Message + "\nStack Trace: " + ex.StackTrace + "\n" + (ex.InnerException != null ? "Inner Exception: " + ex.InnerException.Message + "\nInner Stack Trace: " + ex.InnerException.StackTrace : string.Empty));
			}
		}

		private void listView1_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			// Only headers are custom-drawn; rows and cells keep the system drawing.
			e.DrawDefault = true;
		}

		private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (e.Column == _sortColumn)
			{
				// Reverse the current sort direction.
				_sortOrder = _sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			}
			else
			{
				// Set the column number that is to be sorted;
				// default to ascending.
				_sortColumn = e.Column;
				_sortOrder = SortOrder.Ascending;
			}

			// Set the ListViewItemComparer object as the sorting method for the ListView.
			listView1.ListViewItemSorter = new ListViewItemComparer(e.Column, _sortOrder, false);
		}

		private void btApplyFilterDiagram_Click(object sender, EventArgs e)
		{
			_fromDateDiagram = fromTimePickerDiagram.Value;
			_toDateDiagram = ToTimePickerDiagram.Value;
			// Same check as the table filter, but the start time keeps its seconds.
			if (_fromDateDiagram > _toDateDiagram || _toDateDiagram > DateTime.Today.AddDays(1).AddTicks(-1))
			{
				CustomMessageBox.Show(Properties.Resources.InvalidDateCaution, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
			}
			else
			{
				GenerateTableBasedOnDeviceInstance(_fromDateDiagram, _toDateDiagram);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!ThemeManager.IsDarkMode)
			{
				// Owner drawing, and with it the custom header painting, is enabled only outside
				// dark mode; in dark mode the clear button is moved instead.
				listView1.OwnerDraw = true;
			}
			else
			{
				Point clearButtonLocation = label5.Location;
				// The button is placed at the right edge of the tab control, measured from label5,
				// with a 4-pixel gap and raised by 4 pixels.
				clearButtonLocation.X += tabControl1.Width - btClear.Width - 4;
				clearButtonLocation.Y -= 4;
				btClear.Location = clearButtonLocation;
			}
			// The list's drawing and sorting handlers are attached here rather than in
			// InitializeComponent.
			listView1.DrawColumnHeader += listView1_DrawColumnHeader;
			listView1.DrawItem += listView1_DrawItem;
			listView1.ColumnClick += listView1_ColumnClick;

			listView1.FullRowSelect = true;
			listView1.GridLines = true;

			ResizeTabControl();
		}

		#endregion Private

		#region Events

		private void DeviceDataView_MouseEnter(object sender, EventArgs e)
		{
			// The size follows the parent only on load and when the mouse enters, not on every
			// parent resize.
			ResizeTabControl();
		}

		#endregion Events

		#region Event

		private void DeviceDataView_Load(object sender, EventArgs e)
		{
			ResizeTabControl();
			_refreshTimer = new System.Windows.Forms.Timer();
			// A WinForms timer ticks on the UI thread, so AppendNewData can touch the list
			// directly; a new batch is checked every 800 ms.
			_refreshTimer.Interval = 800;
			_refreshTimer.Tick += _refreshTimer_Tick;
			_refreshTimer.Start();
		}

		private void _refreshTimer_Tick(object sender, EventArgs e)
		{
			AppendNewData();
		}

		#endregion Event
	}
}
