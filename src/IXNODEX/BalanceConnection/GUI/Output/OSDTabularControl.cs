/*
 * Shows parsed pipeline packages as rows of a grid whose columns come from the output port's
 * configured table columns, with each cell produced by applying that column's pattern to the
 * package data. InitializeOSD must run before packages arrive: it builds the columns, binds the
 * DataTable to the grid and restores saved rows once through OSDStateRetriever. ProcessPackage
 * then appends rows on the UI thread while the port is enabled, and a two-second timer keeps the
 * pause button in step with OutputPort.Enabled. Toolbar buttons clear, reconfigure, pause or
 * export the grid, and disposal may offer an Excel export and saves grid state on a language
 * switch.
 */
using IXNODEX.BalanceConnection.GUI.Properties;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.Output.Helpers;
using IXNODEX.Com;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Process = System.Diagnostics.Process;

namespace IXNODEX.BalanceConnection.GUI.Output
{
	public partial class OSDTabularControl : BCUserControl, IOSDOutputControl
	{
		public UserInstanceConfiguration InstanceConfiguration { get; set; }
		public OSDOutputPort OutputPort { get; set; }
		public OSDOutputPortConfiguration Configuration => OutputPort.Configuration;
		/// <summary>
		/// Falls back from the user's description to the port description and then to the localized
		/// table name.
		/// </summary>
		public override string Title => OutputPort.UserDescription ?? OutputPort.Description ?? Resources.Table;
		protected OSDTabularControl() : this(null, null)
		{
		}
		/// <summary>
		/// Its columns match _dataSetColumns by position, which AddDataRowFromPackage relies on
		/// when it fills cells by index.
		/// </summary>
		private DataTable _dataSet = new DataTable("Data");
		/// <summary>
		/// Local copy of OutputPort.Enabled that ProcessPackage checks; the refresh timer corrects
		/// it when the port is toggled without going through chkPause_Click.
		/// </summary>
		private bool _isOutputEnabled = true;
		/// <summary>
		/// Makes saved rows load only on the first InitializeOSD call.
		/// </summary>
		private bool checkedForData = false;
		private Timer _refreshTimer;
		/// <summary>
		/// Holds the same list instance as Configuration.TableColumns, so the settings dialog edits
		/// it in place.
		/// </summary>
		private List<OSDTableColumn> _dataSetColumns;
		private Timer _activaterTimer;

		public OSDTabularControl(UserInstanceConfiguration instanceConfiguration, OSDOutputPort outputPort)
		{
			// Only the date/time format is taken from the global culture, so number formats and
			// the CSV list separator stay those of the current culture; the change applies to the
			// whole UI thread.
			if (Helper.GlobalCulture != null)
			{
				var culture = (CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
				culture.DateTimeFormat = Helper.GlobalCulture.DateTimeFormat;
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
				System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			}
			InitializeComponent();
			InstanceConfiguration = instanceConfiguration;
			// Closing the control's window disables the port unless closing is automatic.
			this.HandleDestroyed += new EventHandler(PauseOSDMethod);
			OutputPort = outputPort;
			_refreshTimer = new Timer();
			_refreshTimer.Interval = 2000;
			_refreshTimer.Tick += _refreshTimer_Tick;
			_refreshTimer.Start();
		}
		private void PauseOSDMethod(object sender, EventArgs e)
		{
			if (!OSDOutputControlRepository.Instance.isAutoClose)
			{
				OutputPort.Enabled = false;
				_isOutputEnabled = false;
			}
		}
		public PortState Check()
		{
			// A closed control reports an error; otherwise the pause-state timer is restarted.
			if (IsDisposed || !IsHandleCreated)
				return PortState.Error("Closed");

			_refreshTimer.Start();

			return PortState.OK();
		}
		public void InitializeOSD()
		{
			lbTitle.Text = OutputPort.Description;
			// Drops columns with neither a name nor a pattern; btSettings_Click trims the same
			// way.
			Configuration.TableColumns.RemoveAll(column => column.Name.IsNullOrWhitespace() && column.PatternString.IsNullOrWhitespace());
			InitializeColumns();
			dataGrid.DataSource = _dataSet;
			if (!checkedForData)
			{ 
				OSDStateRetriever.LoadTableSeries(dataGrid, OutputPort.ID.ToString());
				// _dataSet is set to the table the grid is bound to after loading, so later rows
				// go to the displayed table.
				if (!(((DataTable)dataGrid.DataSource).Rows.Count < 0))
				{
					_dataSet = (DataTable)dataGrid.DataSource;
				}
				checkedForData = true;
				dataGrid.Refresh();
			}
		}

		private void InitializeColumns()
		{
			// Rows are cleared before columns, so any rebuild, such as one after a settings
			// change, discards the collected data.
			_dataSet.Rows.Clear();
			_dataSet.Columns.Clear();
			_dataSetColumns = Configuration.TableColumns;
			foreach (var col in _dataSetColumns)
			{
				// DataTable gives a blank name a default "ColumnN" name and throws on a duplicate
				// name.
				var c = _dataSet.Columns.Add(col.Name);
			}
		}
		public bool IsForPort(OSDOutputPort outputPort)
		{
			return OutputPort.ID == outputPort.ID;
		}
		public void SetVisiMode(bool vis)
		{
			lbTitle.Visible = !vis;
			toolStrip1.Visible = vis;
		}
		public Result ProcessPackage(PipelinePackage package)
		{
			// Order of checks: a disposed control returns an error, an unparsed package is dropped
			// silently, and a paused port returns a warning.
			if (IsDisposed || !IsHandleCreated)
				return Result.Error("Disposed");
			if (!package.IsParsed)
				return Result.Success();
			if (!_isOutputEnabled)
				return Result.Warning("Paused");

			// The table is bound to the grid, so rows are added on the UI thread.
			this.InvokeSafe(() =>
			{
				AddDataRowFromPackage(package);
			});

			return Result.Success();
		}

		private void AddDataRowFromPackage(PipelinePackage package)
		{
			var result = package.Data.GlobalGroup;
			DataRow dataRow = _dataSet.NewRow();
			int l = 0;
			foreach (OSDTableColumn col in _dataSetColumns)
			{
				// One cell per configured column, in order; for example, three columns fill
				// dataRow[0] to dataRow[2].
				var pattern = new OutputPattern(col.PatternString, false, false);
				dataRow[l] = pattern.ApplyTo(package.Data);
				l++;
			}
			_dataSet.Rows.Add(dataRow);
			// Up to 50 rows the grid is not scrolled; after that, each new row scrolls it to the
			// last row and any exception from scrolling is swallowed.
			if (dataGrid.RowCount > 50)
			{
				try
				{
					// Return to autoscroll if the user scrolled away
					dataGrid.FirstDisplayedScrollingRowIndex = dataGrid.RowCount - 1;
				}
				catch
				{
					// ignored
				}
			}
		}
		
		private void btClear_Click(object sender, EventArgs e)
		{
			_dataSet.Rows.Clear();
			// Also clears the saved state for this port, and setting DataSource to null and back
			// makes the grid re-read its binding.
			OSDStateRetriever.ClearDataGridView(OutputPort.ID.ToString());
			dataGrid.DataSource = null;
			dataGrid.DataSource = _dataSet;
			dataGrid.Refresh();
		}
		private void btSettings_Click(object sender, EventArgs e)
		{
			// Copies names and patterns because the dialog edits the live list, so this snapshot
			// is the only record of the columns before editing.
			var oldColumns = OutputPort.Configuration.TableColumns.Select(column => new OSDTableColumn() { PatternString = column.PatternString, Name = column.Name }).ToList();

			using (var settingsWindow = new OSDTabularSettings(InstanceConfiguration, OutputPort))
			{
				settingsWindow.ShowDialog(FormStartPosition.Manual, Helper.ChildLocationBasedOnParentWin(this, settingsWindow));
			}

			// trim table
			OutputPort.Configuration.TableColumns.RemoveAll(column => column.Name.IsNullOrWhitespace() && column.PatternString.IsNullOrWhitespace());

			// Check if there are any entirely new columns or if any of the existing columns have changed
			var hasChanges = oldColumns.Any(column =>
			{
				// Columns are matched by name, so a renamed or removed column counts as a change.
				// For example, old [A,B] and new [A,B,C] give no change here, but the count check
				// (2≠3) still triggers a rebuild.
				var index = OutputPort.Configuration.TableColumns.FindIndex(updatedColumn => updatedColumn.Name == column.Name);
				return index != -1 ? !column.SafeEquals(OutputPort.Configuration.TableColumns[index]) : true;
			});

			if (oldColumns.Count != this.Configuration.TableColumns.Count || hasChanges)
			{
				// Rebuilding clears all rows collected so far.
				InitializeColumns();
			}
		}
		private async void btSaveCSV_Click(object sender, EventArgs e)
		{
			using (var dlg = new SaveFileDialog())
			{
				if (IsDemo || LicenseMode == BCLicenseModes.Pro)
				{
					// Demo and Pro licenses can export four formats; any other license gets CSV
					// only.
					dlg.Filter = "Excel Files|*.xlsx|CSV Files|*.csv|Word Documents|*.docx|PDF Files|*.pdf";
				}
				else
				{
					dlg.Filter = "CSV|*.csv";
				}
				dlg.Title = Resources.Speichern;

				if (dlg.ShowDialog() != DialogResult.OK)
					return;
				await ExportBasedonType(dlg.FileName);
			}
		}

		private async Task ExportBasedonType(string fileName)
		{
			// The export runs synchronously on the calling UI thread. The extension is
			// lower-cased, so ".CSV" also works, and ".doc" goes through the Word path.
			new Action(() =>
			{
				var extension = Path.GetExtension(fileName).ToLower();
				switch (extension)
				{
					case ".csv":
						TryExportGridToCSV(dataGrid, fileName);
						CustomMessageBox.Show(Resources.ExportCompleted, "");
						break;
					case ".xlsx":
						ExportHelper.ExportDataGridViewToExcel(dataGrid, fileName);
						CustomMessageBox.Show(Resources.ExportCompleted, "");
						break;
					case ".pdf":
						ExportHelper.EmbedExcelInPdf(dataGrid, fileName);
						CustomMessageBox.Show(Resources.ExportCompleted, "");
						break;
					case ".docx":
					case ".doc":
						ExportHelper.EmbedExcelInWord(dataGrid, fileName);
						CustomMessageBox.Show(Resources.ExportCompleted, "");
						break;
					default:
						CustomMessageBox.Show("Unsupported file type.", "");
						break;
				}
			}).Invoke();
		}

		private void btSaveCSVAndOpen_Click(object sender, EventArgs e)
		{
			// GetTempFileName creates an empty .tmp file; appending ".csv" gives a different path,
			// which the export then creates.
			string tempFileName = Path.GetTempFileName() + ".csv";

			if (!TryExportGridToCSV(dataGrid, tempFileName))
				return;

			Process.Start(tempFileName);
		}
		
		public static bool TryExportGridToCSV(DataGridView dataGrid, string filePath)
		{
			try
			{
				ExportGridToCSV(dataGrid, filePath);
				return true;
			}
			catch (Exception ex)
			{
				// Shows the error and returns false so the caller does not open a file that may be
				// missing or partial.
				CustomMessageBox.Show(ex.FlatMessage(), "");

				return false;
			}
		}

		public static void ExportGridToCSV(DataGridView dataGrid, string filePath)
		{
			// For example, this is ";" under many European cultures and "," under en-US.
			string separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

			using (StreamWriter sw = new StreamWriter(filePath, false))
			{
				var cols = dataGrid.Columns.Cast<DataGridViewColumn>();

				// Every field is quoted and inner quotes are doubled, so separators and line
				// breaks stay inside a field: He said "hi" becomes "He said ""hi""".
				string ln = string.Join(separator, cols.Select(column => "\"" + EscapeCSV(column.HeaderText) + "\"").ToArray());
				sw.WriteLine(ln);

				foreach (DataGridViewRow row in dataGrid.Rows)
				{
					var cells = row.Cells.Cast<DataGridViewCell>();

					ln = string.Join(separator, cells.Select(cell => "\"" + EscapeCSV(cell.Value) + "\"").ToArray());

					sw.WriteLine(ln);
				}
			}
		}

		private static string EscapeCSV(object o)
		{
			// Null cells are written as empty quoted fields.
			if (o == null)
				return "";
			var field = o.ToString();

			field = field.Replace("\"", "\"\"");

			return field;
		}
		
		public string GetUniqueID()
		{
			return OutputPort.ID.ToString(); 
		}

		private void chkPause_Click(object sender, EventArgs e)
		{
			OutputPort.Enabled = !OutputPort.Enabled;
			_isOutputEnabled = OutputPort.Enabled;
			// The button image and text show the action the next click will perform.
			chkPause.Image = OutputPort.Enabled ? Resources.DisableIcon : Resources.EnablePort24;
			chkPause.Text = OutputPort.Enabled ? Resources.Pause : Resources.Resume;
			chkPause.Invalidate();
		}
		private void _refreshTimer_Tick(object sender, EventArgs e)
		{
			// chkPause_Click updates both values, so this branch runs only when OutputPort.Enabled
			// changed some other way.
			if (OutputPort.Enabled != _isOutputEnabled)
			{ 
				_isOutputEnabled = OutputPort.Enabled;
				chkPause.Image = OutputPort.Enabled ? Resources.DisableIcon : Resources.EnableIcon;
				chkPause.Text = OutputPort.Enabled ? Resources.Pause : Resources.Resume;
				chkPause.Invalidate();
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_refreshTimer?.Dispose();
				// The export prompt appears only when the coordinator has no created OSD diagram
				// IDs and closing is not automatic.
				if (InstanceConfiguration.Coordinator.IdOfCreatedOSDDiagrams.IsNullOrEmpty() && !OSDOutputControlRepository.Instance.isAutoClose)
				{
					ExportOnClose().GetAwaiter().GetResult();
				}
				if (OSDOutputControlRepository.Instance.isLanguageSwitched)
				{
					// Saves the grid under the port ID, the key InitializeOSD loads with, so rows
					// survive the control being recreated.
					OSDStateRetriever.SaveDataGridView(dataGrid, OutputPort.ID.ToString());
				}

				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private void ActivateControl(object sender, EventArgs e)
		{
			_activaterTimer = Helper.TimerFormActivateEvent(ParentForm.ParentForm);

		}

		private void CancelActivateControl(object sender, EventArgs e)
		{
			_activaterTimer.Enabled = false;
		}

		public async Task ExportOnClose()
		{
			// Fewer than two grid rows skips the export.
			if (dataGrid.Rows.Count >= 2)
			{
				// IsConfirmationBoxEnabled is three-state: null means undecided, true exports and
				// false skips.
				if (OSDOutputControlRepository.Instance.IsConfirmationBoxEnabled == true || OSDOutputControlRepository.Instance.IsConfirmationBoxEnabled == null)
				{
					// && binds tighter than ||: when the container is closing and export was
					// already confirmed, the prompt is skipped. Otherwise the user is asked, and
					// during a container close the answer is stored so later controls follow it
					// without asking.
					if (OSDOutputControlRepository.Instance.IsOSDContainerClosed && OSDOutputControlRepository.Instance.IsConfirmationBoxEnabled == true || CustomMessageBox.Show(Resources.ExportOnCloseDescription, Resources.ConfirmDataExport, MessageBoxButtons.OKCancel) == DialogResult.OK)
					{
						if (OSDOutputControlRepository.Instance.IsOSDContainerClosed)
						{
							OSDOutputControlRepository.Instance.IsConfirmationBoxEnabled = true;
						}
						new Action(() =>
						{ 
						// Create a default file name
						string defaultFileName = DateTime.Now.ToString(Resources.Table + "_yyyy_MM_dd__HH_mm_ss") + ".xlsx";
						// Get the Documents folder
						string documentsFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
						// Combine the Documents folder path with the default file name
						string defaultFilePath = Path.Combine(documentsFolderPath, defaultFileName);

						ExportHelper.ExportDataGridViewToExcel(dataGrid, defaultFilePath);
						CustomMessageBox.Show(Resources.ExportCompleted, "");
						}).Invoke();
					}
					else
                    {
						if (OSDOutputControlRepository.Instance.IsOSDContainerClosed)
						{
							OSDOutputControlRepository.Instance.IsConfirmationBoxEnabled = false;
						}
					}
				}
			}
			// Clears the saved state for this port. Dispose calls this before its language-switch
			// save, so that save is kept.
			OSDStateRetriever.ClearDataGridView(OutputPort.ID.ToString());
		}

	}
}
