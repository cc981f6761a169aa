/*
 * Edits the settings of a Google Sheets output port: service-account JSON, account IDs, template
 * sheet, target file pattern, sheet name, output mode and the per-column or per-cell output
 * patterns. OnLoad copies the port's configuration, or the instance-wide common credentials, into
 * the controls. The output-mode combo decides which grid layout FillGridFromConfiguration builds,
 * and which configuration list the shared binding source points at. Commit writes the controls
 * back into Output.Configuration and, when the common checkbox is ticked, into the instance
 * configuration. ValidateOutputForm reports missing or malformed fields as one joined message.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Output;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    public partial class GoogleSheetOutputPortSettings : BCUserControl, IBCSubForm, IValidatableIXNODEXForm
    {
        /// <summary>
        /// One binding source serves both grid layouts; switching modes or editing a pattern swaps
        /// its DataSource between TableColumns and CellSpecs instead of creating a new source.
        /// </summary>
        private readonly BindingSource _gridBindingSource;
        /// <summary>
        /// Holds the common service-account JSON and account IDs, read in OnLoad and overwritten in
        /// Commit when the common checkbox is ticked.
        /// </summary>
        private UserInstanceConfiguration _instanceConfiguration;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BLEPort));

        public GoogleSheetOutputPort Output { get; set; }

        public override string Title
        {
            get
            {
                return "Google Sheets";
            }
        }

        /// <summary>
        /// Passes null for both the instance configuration and the output, so OnLoad would fail on
        /// Output.Configuration if this instance were loaded as is.
        /// </summary>
        protected GoogleSheetOutputPortSettings() : this(null, null) { }

        public GoogleSheetOutputPortSettings(UserInstanceConfiguration instanceConfiguration, GoogleSheetOutputPort output)
        {
            _instanceConfiguration = instanceConfiguration;
            Output = output;
            _gridBindingSource = new BindingSource();
            MinimumSize = new System.Drawing.Size(886, 690);

            // The grid handlers are attached after this call because gridTargets is only created
            // inside InitializeComponent.
            InitializeComponent();

            gridTargets.MouseLeave += GridColumns_MouseLeave;
            gridTargets.CellClick += gridTargets_CellClick;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            btTakeSelectedRange.Visible = false;
            lbSettingsDesc.Size = new System.Drawing.Size(550, 20);

            // Every control below is filled from this one configuration object, which Commit later
            // writes back into.
            GoogleSheetOutputPortConfiguration cfg = Output.Configuration;

            // load common data if checkbox is true, or if common data is not empty and not saved in the output config
            if (cfg.IsCommonCredentials ?? (!_instanceConfiguration.CommonServiceAccountJson.IsNullOrWhitespace() && !_instanceConfiguration.CommonGoogleAccountIDs.IsNullOrEmpty()))
            {
                // A null IsCommonCredentials falls back to whether common data exists: for
                // example, a non-blank common JSON plus at least one common account ID selects
                // this branch.
                cbSaveServiceJsonAsCommon.Checked = true;
                tbServiceJson.Text = _instanceConfiguration.CommonServiceAccountJson;
                if (!_instanceConfiguration.CommonGoogleAccountIDs.IsNullOrEmpty())
                {
                    // Account IDs are shown comma-joined, matching the comma split that Commit
                    // applies when reading them back.
                    tbGoogleAccountId.Text = string.Join(",", _instanceConfiguration.CommonGoogleAccountIDs);
                }
            }
            // otherwise load from output config
            else
            {
                cbSaveServiceJsonAsCommon.Checked = false;
                tbServiceJson.Text = cfg.ServiceAccountJson;
                if (!cfg.GoogleAccountIDs.IsNullOrEmpty())
                {
                    tbGoogleAccountId.Text = string.Join(",", cfg.GoogleAccountIDs);
                }
            }
            // Called directly because setting Text raises TextChanged only when the text actually
            // changes, so the checkbox state would otherwise depend on the previous contents.
            ChangeSaveCommonCBVisibility(null, null);

            // A null strategy casts to null and leaves the file-name box empty; any non-null
            // strategy must be a NewOnOpenFileRollingStrategy for this cast to succeed.
            var fileBasedRolling = (NewOnOpenFileRollingStrategy)cfg.FileRollingStrategy;
            if (fileBasedRolling == null) tbTargetFileName.Text = ""; else tbTargetFileName.Text = fileBasedRolling.FilePathPattern;
            tbTemplateSheetID.Text = cfg.TemplateFileURL;
            tbTargetCellRange.Text = cfg.TargetCellRange;
            chkOpenSheet.Checked = cfg.OpenSheetOnPackage;
            tbSheetName.Text = cfg.SheetName;

            cbExcelOutputMode.Items.Clear();
            // ActiveCell and NotSet are left out of the list, so only the remaining modes can be
            // chosen here, even though the grid code still handles both.
            foreach (ExcelOutputModes mode in Enum.GetValues(typeof(ExcelOutputModes)))
            {
                if (mode == ExcelOutputModes.ActiveCell || mode == ExcelOutputModes.NotSet) continue;

                var modeItem = new ExcelOutputModesDesc(mode);
                cbExcelOutputMode.Items.Add(modeItem);
                // Selecting an item raises SelectedIndexChanged, whose handler rebuilds the grid
                // for that mode.
                if (mode == cfg.OutputMode) cbExcelOutputMode.SelectedItem = modeItem;
            }
            if (cbExcelOutputMode.SelectedItem == null)
            {
                // A stored mode that was filtered out, such as ActiveCell, leaves nothing
                // selected, so the first listed mode is used instead.
                cbExcelOutputMode.SelectedIndex = 0;
            }

            FillGridFromConfiguration(cfg);
        }

        private void btServiceJsonBrowse_Click(object sender, EventArgs e)
        {
            using (var oDlg = new OpenFileDialog())
            {
                oDlg.CheckPathExists = true;
                oDlg.CheckFileExists = true;
                oDlg.AutoUpgradeEnabled = true;
                oDlg.SupportMultiDottedExtensions = true;
                oDlg.Filter = "json - File|*.json";
                if (oDlg.ShowDialog() == DialogResult.OK)
                {
                    // The chosen file path, not its contents, goes into the JSON box; Commit
                    // stores whatever text the box holds.
                    if (oDlg.FileName != null) tbServiceJson.Text = oDlg.FileName;
                    if (UserConfiguration.IsCentralisedConfigurationEnabled)
                    {
                        CustomMessageBox.Show(Properties.Resources.WarningUnsharedFolderUsage, "", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                }
            }
        }

        private void btEditOutputPattern_Click(object sender, EventArgs e)
        {
            string resultingPattern = "";
            DataGridViewRow selRow = null;
            // With no full row selected, the row of the first selected cell is used; with neither,
            // no dialog opens and the rebinding below is skipped.
            if (gridTargets.SelectedRows.Count > 0) selRow = gridTargets.SelectedRows[0];
            else if (gridTargets.SelectedCells.Count > 0) selRow = gridTargets.SelectedCells[0].OwningRow;
            if (selRow != null)
            {
                DataGridViewCell cell = selRow.Cells["OutputPatternString"];
                string pattern = (string)cell.Value;
                // The pattern dialog edits this OutputPattern in place, so PatternString is read
                // from the same object after OK.
                var op = new OutputPattern(pattern, false, false);
                DialogResult result = FormOutputPattern.ShowDialog(_instanceConfiguration, op);
                if (result == DialogResult.OK)
                {
                    resultingPattern = op.PatternString;
                    // A combo cell accepts only values in its item lists, so the new pattern is
                    // added there before being assigned.
                    if (cell is DataGridViewComboBoxCell)
                        EnsureValueInComboBoxCell((DataGridViewComboBoxCell)cell, resultingPattern);
                    cell.Value = resultingPattern;
                }
            }
            gridTargets.Refresh();
            // grid binding workaround
#pragma warning disable CS0618 // Type or member is obsolete
            if (!resultingPattern.IsNullOrWhitespace())
            {
                // Clearing and re-setting the DataSource makes the grid re-read the bound list in
                // the current mode.
                _gridBindingSource.DataSource = null;
                if (((ExcelOutputModesDesc)cbExcelOutputMode.SelectedItem).Mode != ExcelOutputModes.FillCellRanges)
                {
                    _gridBindingSource.DataSource = Output.Configuration.TableColumns;
                    // Row index Count is the empty new-entry row below the bound items; with three
                    // table columns, the current cell moves to row 3, column 0.
                    gridTargets.CurrentCell = gridTargets[0, Output.Configuration.TableColumns.Count];
                }
                else
                {
                    _gridBindingSource.DataSource = Output.Configuration.CellSpecs;
                    gridTargets.CurrentCell = gridTargets[0, Output.Configuration.CellSpecs.Count];
                }
            }
#pragma warning restore CS0618 // Type or member is obsolete
        }

        private void cbGSheetOutputMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillGridFromConfiguration(Output.Configuration);
        }

        private void gridTargets_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            try
            {
                DataGridViewRow row = e.Row;
                ExcelOutputModesDesc currentOutputMode = GetCurrentlySelectedOutputMode();
                switch (currentOutputMode.Mode)
                {
                    case ExcelOutputModes.Tabular:
                    case ExcelOutputModes.ActiveCell:
                        // The next Index is one more than the largest existing one: indices 0, 1
                        // and 4 give 5, and an empty grid uses the new row's own index.
                        var existingIndices = gridTargets.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value).NotNull().ToList();
                        if (existingIndices.Any()) row.Cells[0].Value = (int)existingIndices.Max() + 1;
                        else row.Cells[0].Value = row.Index;
                        break;
                    // Cell-range rows get no default; the user types the target range and pattern.
                    case ExcelOutputModes.FillCellRanges:
                        break;
                }
                //wm hack/workaround: else CurrentCell = null on edit mode if last cell submitted with enter
                gridTargets.Refresh();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown instead of being rethrown, so a failure here does
                // not escape the grid event.
                _logger.Error("Error in GSheet pattern definer: " + ex.FlatMessage());
                CustomMessageBox.Show("Data Insertion Error: " + ex.FlatMessage(), "", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
        }

        private void gridTargets_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Forces a repaint of the grid after each click.
            gridTargets.Invalidate();
        }

        private void GridColumns_MouseLeave(object sender, EventArgs e)
        {
            if (gridTargets.IsCurrentCellDirty)
            {
                // Commits an edit still in progress when the pointer leaves the grid, so a
                // following click elsewhere does not find the value stuck in the editing control.
                gridTargets.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void btTargetFileDefiner_Click(object sender, EventArgs e)
        {
            using (var dlg = new FormFileNamePattern(null, true)) // true for WatchedOutputFile
            {
                dlg.Pattern = tbTargetFileName.Text;
                dlg.DefaultBrowseFilter = null;
                // Cancelling the dialog keeps the previous pattern unchanged.
                if (dlg.ShowDialog() == DialogResult.OK) tbTargetFileName.Text = dlg.Pattern;
            }
            // The warning appears whenever centralised configuration is on, whether the dialog was
            // confirmed or cancelled.
            if (UserConfiguration.IsCentralisedConfigurationEnabled)
            {
                CustomMessageBox.Show(Properties.Resources.WarningUnsharedFolderUsage, "", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
        }

        private void ChangeSaveCommonCBVisibility (object sender, EventArgs e)
        {
            // Despite the method name, only Enabled changes: the common checkbox can be ticked
            // only when both the JSON and the account-ID boxes contain non-whitespace text.
            cbSaveServiceJsonAsCommon.Enabled = !tbServiceJson.Text.IsNullOrWhitespace() && !tbGoogleAccountId.Text.IsNullOrWhitespace();
        }

        public override bool ValidateForm()
        {
            // Always reports success; field checks are done in ValidateOutputForm instead.
            return true;
        }

        public override void Commit()
        {
            GoogleSheetOutputPortConfiguration cfg = Output.Configuration;
            cfg.ServiceAccountJson = tbServiceJson.Text;
            cfg.TemplateFileURL = tbTemplateSheetID.Text;

            cfg.GoogleAccountIDs = tbGoogleAccountId.Text.Split(',').Select(email => email.Trim()).ToList();

            if (cbSaveServiceJsonAsCommon.Checked)
            {
                cfg.IsCommonCredentials = true;
                // The instance-wide common values receive the same JSON text and the same list
                // object just stored in the port configuration.
                _instanceConfiguration.CommonServiceAccountJson = cfg.ServiceAccountJson;
                _instanceConfiguration.CommonGoogleAccountIDs = cfg.GoogleAccountIDs;
            }
            else
            {
                // Storing null here makes the next OnLoad choose between common and port data
                // according to whether common data exists, rather than by a saved flag.
                if (cfg.ServiceAccountJson.IsNullOrWhitespace() && !cfg.GoogleAccountIDs[0].IsNullOrWhitespace())
                    cfg.IsCommonCredentials = null;
                else cfg.IsCommonCredentials = false;
            }

            // The check runs only when the first ID is non-blank; a failure only shows a message,
            // and Commit continues with the entered IDs still stored.
            if (!cfg.GoogleAccountIDs[0].IsNullOrWhitespace() && !AreAllValidGmails(cfg.GoogleAccountIDs))
            {
                CustomMessageBox.Show(Properties.Resources.ValidMailAddress, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None);
            }

            if (tbTargetFileName.Text.IsNullOrWhitespace()) cfg.FileRollingStrategy = null;
            else
            {
                // A non-blank pattern always creates a new strategy object, replacing any earlier
                // one, with IncrementNumber switched off.
                cfg.FileRollingStrategy = new NewOnOpenFileRollingStrategy(tbTargetFileName.Text);
                cfg.FileRollingStrategy.IncrementNumber = false;
            }
            cfg.SheetName = tbTemplateSheetID.Text;
            cfg.TargetCellRange = tbTargetCellRange.Text;
            // Assumes an item is selected; OnLoad always selects one once the combo has been
            // filled.
            cfg.OutputMode = ((ExcelOutputModesDesc)cbExcelOutputMode.SelectedItem).Mode;
            cfg.OpenSheetOnPackage = chkOpenSheet.Checked;
            cfg.SheetName = tbSheetName.Text;

            // this causes tree node icons to be updated
            cfg.isConfigurationPropertiesChanged = true;
        }

        /// <summary>
        /// Returns the same joined text it assigns to errorMessage, or null when every check
        /// passes.
        /// </summary>
        public override string ValidateOutputForm(out string errorMessage)
        {
            errorMessage = null;
            List<string> errorMessages = new List<string>();

            List<string> mandatoryFieldsBeingEmpty = new List<string>();
            ExcelOutputModes outputMode = ((ExcelOutputModesDesc)cbExcelOutputMode.SelectedItem).Mode;

            // Only empty strings count as missing here; whitespace-only text passes this check.
            if (string.IsNullOrEmpty(tbServiceJson.Text)) mandatoryFieldsBeingEmpty.Add(Properties.Resources.ServiceJSONString);
            if (string.IsNullOrEmpty(tbGoogleAccountId.Text)) mandatoryFieldsBeingEmpty.Add(Properties.Resources.GoogleAccountIdString);
            if (string.IsNullOrEmpty(tbTemplateSheetID.Text)) mandatoryFieldsBeingEmpty.Add(Properties.Resources.TemplateSheetIDString);

            if (mandatoryFieldsBeingEmpty.Count > 0) errorMessages.Add("• " + string.Join(", ", mandatoryFieldsBeingEmpty) + " " + Properties.Resources.EmptyErr);

            // nur Zeile/Spalte wird akzeptiert
            if (outputMode == ExcelOutputModes.Tabular || outputMode == ExcelOutputModes.SplitTextIntoCells)
            {
                // The trimmed value must be uppercase letters followed by digits: "B2" passes,
                // while "b2", "B" and "B2:C5" are rejected.
                string range = tbTargetCellRange.Text.Trim();
                string pattern = @"^[A-Z]+[0-9]+$";
                if (!System.Text.RegularExpressions.Regex.IsMatch(range, pattern)) errorMessages.Add("• " + Properties.Resources.InvalidTargetCellErr);
            }
            // The column checks read the configuration lists bound to the grid, so the outcome
            // depends on rows already committed to those lists.
            if ((outputMode == ExcelOutputModes.Tabular || outputMode == ExcelOutputModes.ActiveCell) && (Output.Configuration.TableColumns == null || Output.Configuration.TableColumns.Count == 0)) errorMessages.Add("• " + Properties.Resources.EmptyColumnErr);
            if ((outputMode == ExcelOutputModes.FillCellRanges) && (Output.Configuration.CellSpecs == null || Output.Configuration.CellSpecs.Count == 0)) errorMessages.Add("• " + Properties.Resources.EmptyColumnErr);
            if (outputMode == ExcelOutputModes.FillCellRanges)
            {
                foreach (var cs in Output.Configuration.CellSpecs)
                {
                    // A null range stays null and is passed to the helper as is.
                    string range = cs.TargetCellRange?.Trim();
                    // nur Zeile/Spalte wird akzeptiert
                    if (!Helper.IsValidSingleCellOrColumnRange(range)) errorMessages.Add("• " + Properties.Resources.InvalidCellFormatErr);
                }
            }

            if (errorMessages.Count > 0)
            {
                // Each message starts with a bullet, and blank lines separate the messages in the
                // joined text.
                errorMessage = string.Join("\n\n", errorMessages);
                return errorMessage;
            }
            else return null;
        }

        // check excel cells
        private void gridTargets_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Only the target-range column of the FillCellRanges layout is checked; the other
            // columns are not inspected.
            if (gridTargets.Columns[e.ColumnIndex].Name == "TargetCellRange")
            {
                string value = gridTargets[e.ColumnIndex, e.RowIndex]?.Value?.ToString()?.Trim();
                if (!string.IsNullOrEmpty(value))
                {
                    // Use the helper method for robust validation and correction
                    if (Helper.TryCorrectAndValidateRange(value, out string correctedValue, out bool _))
                    {
                        // The helper may rewrite the input, and the cell then holds the corrected
                        // form rather than the typed text.
                        gridTargets[e.ColumnIndex, e.RowIndex].Value = correctedValue;
                    }
                    else
                    {
                        CustomMessageBox.Show(
                            Properties.Resources.InvalidCellRangeErr,
                            "",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.None);
                        // An invalid range is cleared after the message so it does not remain in
                        // the cell.
                        gridTargets[e.ColumnIndex, e.RowIndex].Value = "";
                    }
                }
            }
        }

        private bool AreAllValidGmails(List<string> emailList)
        {
            // Regex pattern for validating email addresses
            string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";

            foreach (string email in emailList)
            {
                // Check if the current email matches the pattern
                if (!Regex.IsMatch(email, pattern))
                {
                    return false;
                }
            }
            return true;
        }

        private void FillGridFromConfiguration(GoogleSheetOutputPortConfiguration gSheetOutputPortConfiguration)
        {
            try
            {
                // With nothing selected yet, Tabular is assumed through
                // GetCurrentlySelectedOutputMode.
                ExcelOutputModesDesc futureMode = GetCurrentlySelectedOutputMode();

                _gridBindingSource.AllowNew = true;
                // The grid is re-pointed at the binding source and all columns are removed, so
                // each mode rebuilds its own columns from scratch.
                gridTargets.DataSource = _gridBindingSource;
                gridTargets.AutoGenerateColumns = false;
                gridTargets.Columns.Clear();

                switch (futureMode.Mode)
                {
                    case ExcelOutputModes.Tabular:
                        FillGridFromConfiguration_Tabular(gSheetOutputPortConfiguration);
                        toolStripContainer1.Visible = lbsOutputCells.Visible = true;
                        tbTargetCellRange.Enabled = true;
                        break;
                    case ExcelOutputModes.ActiveCell:
                        FillGridFromConfiguration_Tabular(gSheetOutputPortConfiguration);
                        toolStripContainer1.Visible = lbsOutputCells.Visible = true;
                        // In ActiveCell mode the target cell is not used, so the box is disabled
                        // and cleared, and Commit then stores an empty range.
                        tbTargetCellRange.Enabled = false;
                        tbTargetCellRange.Text = "";
                        break;
                    case ExcelOutputModes.FillCellRanges:
                        FillGridFromConfiguration_FillCellRanges(gSheetOutputPortConfiguration);
                        toolStripContainer1.Visible = lbsOutputCells.Visible = true;
                        tbTargetCellRange.Enabled = false;
                        break;
                    case ExcelOutputModes.SplitTextIntoCells:
                        // Split mode hides the grid and its label; only the target cell box
                        // applies.
                        toolStripContainer1.Visible = lbsOutputCells.Visible = false;
                        tbTargetCellRange.Enabled = true;
                        break;
                    case ExcelOutputModes.NotSet:
                        toolStripContainer1.Visible = lbsOutputCells.Visible = false;
                        tbTargetCellRange.Enabled = false;
                        break;
                    // The exception thrown here is caught below and shown to the user like any
                    // other failure in this method.
                    default: throw new NotSupportedException(futureMode.Mode.ToString());
                }

            }
            catch (Exception e)
            {
                _logger.Error("Error in GSheet pattern definer: " + e.FlatMessage());
                CustomMessageBox.Show(e.FlatMessage(), "", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
        }

        private ExcelOutputModesDesc GetCurrentlySelectedOutputMode()
        {
            // A fresh Tabular description stands in when nothing is selected, so callers never
            // receive null.
            return ((ExcelOutputModesDesc)cbExcelOutputMode.SelectedItem) ?? new ExcelOutputModesDesc(ExcelOutputModes.Tabular);
        }

        private DataGridViewColumn BuildOutputPatternColumn(string name, string headerText)
        {
            var patCol = new DataGridViewTextBoxColumn();
            patCol.HeaderText = headerText;
            patCol.Name = name;
            return patCol;
        }

        private void FillGridFromConfiguration_Tabular(GoogleSheetOutputPortConfiguration gSheetOutputPortConfiguration)
        {
            try
            {
                // The name "OutputPatternString" is also the lookup key btEditOutputPattern uses
                // to find the pattern cell.
                DataGridViewColumn colOutputPattern = BuildOutputPatternColumn("OutputPatternString", Properties.Resources.AusgabemusterFürDieseSpalte);
                colOutputPattern.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                gridTargets.Columns.Add("Index", "Index");
                gridTargets.Columns.Add(colOutputPattern);

                //wm overwrite autotgenerated columns
                gridTargets.Columns["Index"].Width = 20;
                gridTargets.Columns["Index"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                // Every column binds to the property with the same name as the column, so the
                // names "Index" and "OutputPatternString" must match properties of the items in
                // TableColumns.
                foreach (DataGridViewColumn gridColumn in gridTargets.Columns) gridColumn.DataPropertyName = gridColumn.Name;

#pragma warning disable CS0618 // Type or member is obsolete
                _gridBindingSource.DataSource = Output.Configuration.TableColumns;
#pragma warning restore CS0618 // Type or member is obsolete

                //wm start size
                gridTargets.AutoResizeColumns();
            }
            catch (Exception e)
            {
                _logger.Error("Error in GSheet pattern definer: " + e.FlatMessage());
                // Rethrown so FillGridFromConfiguration's catch shows the error after it has been
                // logged here.
                throw;
            }
        }

        private void FillGridFromConfiguration_FillCellRanges(GoogleSheetOutputPortConfiguration gSheetOutputPortConfiguration)
        {
            try
            {
                DataGridViewColumn colOutputPattern = BuildOutputPatternColumn("OutputPatternString", Properties.Resources.AusgabemusterFürDieseSpalte);
                colOutputPattern.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                gridTargets.Columns.Add("TargetCellRange", Properties.Resources.ZielZelleBereich);
                gridTargets.Columns.Add(colOutputPattern);

                DataGridViewCheckBoxColumn colAllowOverwrite = new DataGridViewCheckBoxColumn();
                colAllowOverwrite.HeaderText = Properties.Resources.AllowOverwriteCol;
                colAllowOverwrite.Name = "AllowOverwrite";
                // The checkbox column binds by its name to an AllowOverwrite property of each cell
                // spec once DataPropertyName is set below.
                gridTargets.Columns.Add(colAllowOverwrite);

                //wm overwrite autotgenerated columns
                gridTargets.Columns["TargetCellRange"].Width = 50;
                gridTargets.Columns["TargetCellRange"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                gridTargets.Columns["AllowOverwrite"].Width = 30;
                foreach (DataGridViewColumn gridColumn in gridTargets.Columns) gridColumn.DataPropertyName = gridColumn.Name;

#pragma warning disable CS0618 // Type or member is obsolete
                // From here on, rows added in the grid go into CellSpecs, which ValidateOutputForm
                // checks in FillCellRanges mode.
                _gridBindingSource.DataSource = Output.Configuration.CellSpecs;
#pragma warning restore CS0618 // Type or member is obsolete

                //wm start size
                gridTargets.AutoResizeColumns();
            }
            catch (Exception e)
            {
                _logger.Error("Error in GSheet pattern definer: " + e.FlatMessage());
                throw;
            }
        }

        private void EnsureValueInComboBoxCell(DataGridViewComboBoxCell cell, object newValue)
        {
            try
            {
                // Both the cell's own item list and its column's list receive the value, so the
                // cell displays it and other cells of the column can also hold it.
                if (!cell.Items.Contains(newValue)) cell.Items.Add(newValue);
                // This cast fails when the column is not a combo column; the catch below then logs
                // the error and shows it to the user.
                var comboColumn = (DataGridViewComboBoxColumn)gridTargets.Columns[cell.ColumnIndex];
                if (!comboColumn.Items.Contains(newValue)) comboColumn.Items.Add(newValue);
            }
            catch (Exception e)
            {
                _logger.Error("Error in Excel pattern definer: " + e.FlatMessage());
                CustomMessageBox.Show("Data Error: " + e.FlatMessage(), "", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
        }
    }
}
