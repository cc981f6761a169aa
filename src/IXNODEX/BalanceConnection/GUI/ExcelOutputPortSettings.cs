/*
 * A settings panel that edits the Excel output configuration held by Output. OnLoad copies the
 * configuration values into the controls, fills the mode combo box and builds the grid.
 * FillGridFromConfiguration then picks columns for the selected mode and binds the grid, through
 * one shared BindingSource, straight to the configuration's TableColumns or CellSpecs list, so row
 * edits land in that list at once. Commit writes the remaining control values back into
 * Output.Configuration. Output must be set before the panel loads, because OnLoad and Commit read
 * Output.Configuration without a null check.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;
using log4net;
using System;
using System.Linq;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    public partial class ExcelOutputPortSettings : BCUserControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BLEPort));

        public ExcelOutputPort Output { get; set; }

        /// <summary>
        /// Parameterless path that leaves Output and the instance configuration null; Output has to
        /// be assigned through the property before OnLoad runs.
        /// </summary>
        protected ExcelOutputPortSettings() : this(null, null)
        { }

        /// <summary>
        ///     Constructor
        /// </summary>
        public ExcelOutputPortSettings(
            UserInstanceConfiguration instanceConfiguration,
            ExcelOutputPort output)
        {
            _instanceConfiguration = instanceConfiguration;
            Output = output;
            // Created once and reused: every mode switch only changes its DataSource and the
            // grid's columns.
            _gridBindingSource = new BindingSource();

            InitializeComponent();

            // Commits an edit still pending in the grid when the pointer leaves it, so the value
            // reaches the bound list even without leaving the cell.
            gridTargets.MouseLeave += GridColumns_MouseLeave;
            gridTargets.CellClick += gridTargets_CellClick;
        }

        private BindingSource _gridBindingSource;
        private UserInstanceConfiguration _instanceConfiguration;
        public override string Title
        {
            get { return "Excel"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The warning label is shown only while centralised configuration is enabled.
            alertText.Visible = UserConfiguration.IsCentralisedConfigurationEnabled;

            label1.Size = new System.Drawing.Size(550, 20);
            // Places the alert 28 pixels below the top of label1, right under the widened heading.
            alertText.Location = new System.Drawing.Point(label1.Location.X, label1.Location.Y + 28);

            var configuration = Output.Configuration;

            // Template
            tbTemplateFilePath.Text = configuration.TemplateFilePath;

            // Output file path
            var rollingStrategy = (NewOnOpenFileRollingStrategy)configuration.FileRollingStrategy;
            // A null strategy shows an empty path. The direct cast above means any other strategy
            // type throws InvalidCastException here.
            if (rollingStrategy == null) {
                tbFilePath.Text = "";
            } else {
                tbFilePath.Text = rollingStrategy.FilePathPattern;
            }

            tbSheetName.Text = configuration.SheetName;
            chkSheetProtection.Checked = configuration.SheetProtection;
            tbSheetProtectionPassword.Text = configuration.SheetProtectionPassword;

            tbTargetCellRange.Text = configuration.TargetCellRange;
            chkAktivateSheet.Checked = configuration.ActiveSheetOnPackage;
            chkAutoSave.Checked = configuration.AutoSaveAfterPackage;

            // Cleared so that loading again does not add the modes a second time.
            cbExcelOutputMode.Items.Clear();

            foreach (ExcelOutputModes modeValue in Enum.GetValues(typeof(ExcelOutputModes)))
            {
                var mode = new ExcelOutputModesDesc(modeValue);

                cbExcelOutputMode.Items.Add(mode);

                // Setting SelectedItem fires SelectedIndexChanged, which already builds the grid
                // once during this loop. If no enum value matches OutputMode, nothing is selected,
                // and the grid build fails on a null mode; that error is caught, logged and shown.
                if (modeValue == configuration.OutputMode) cbExcelOutputMode.SelectedItem = mode;
            }

            // Builds the grid for the mode now selected, even if the loop above already did so.
            FillGridFromConfiguration(configuration);

        }

        public override bool ValidateForm()
        {
            // Returns true without checking any field.
            return true;
        }

        /// <summary>
        /// Grid rows need no copying here, because the grid is bound directly to TableColumns or
        /// CellSpecs.
        /// </summary>
        public override void Commit()
        {
            var configuration = Output.Configuration;

            configuration.TemplateFilePath = tbTemplateFilePath.Text;

            // An empty or whitespace-only path removes the rolling strategy. Any other text
            // becomes a new pattern strategy whose file number is not incremented.
            if (tbFilePath.Text.IsNullOrWhitespace()) configuration.FileRollingStrategy = null;
            else
            {
                configuration.FileRollingStrategy = new NewOnOpenFileRollingStrategy(tbFilePath.Text);
                configuration.FileRollingStrategy.IncrementNumber = false;
            }

            configuration.SheetName = tbSheetName.Text;

            configuration.SheetProtection = chkSheetProtection.Checked;
            configuration.SheetProtectionPassword = tbSheetProtectionPassword.Text;

            configuration.TargetCellRange = tbTargetCellRange.Text;

            // Throws a NullReferenceException if no mode is selected in the combo box.
            configuration.OutputMode = ((ExcelOutputModesDesc)cbExcelOutputMode.SelectedItem).Mode;

            configuration.ActiveSheetOnPackage = chkAktivateSheet.Checked;
            configuration.AutoSaveAfterPackage = chkAutoSave.Checked;
        }

        private void btTemplateFilePathBrowse_Click(object sender, EventArgs e)
        {
            // open file dialog
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.CheckPathExists = true;
                openFileDialog.CheckFileExists = true;
                openFileDialog.AutoUpgradeEnabled = true;
                openFileDialog.SupportMultiDottedExtensions = true;

                // file filters
                openFileDialog.Filter = "Excel|*.xlsx;*.xls;*.xlsm|All Files|*.*";
                // CheckFileExists makes the dialog accept only existing files. The unshared-folder
                // warning follows every confirmed choice while centralised configuration is
                // enabled.
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // File name copied to the designated Textbox filed 
                    if (openFileDialog.FileName != null)
                        tbTemplateFilePath.Text = openFileDialog.FileName;
                    if (UserConfiguration.IsCentralisedConfigurationEnabled)
                    {
                        CustomMessageBox.Show(
                            GUI.Properties.Resources.WarningUnsharedFolderUsage,
                            "",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.None, false);
                    }
                }
            }
        }

        private void btTakeSelectedRange_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the pattern editor for the OutputPatternString cell of the first selected row. If
        /// no row is selected, it uses the row owning the first selected cell. Without any
        /// selection nothing is edited, but the grid is still refreshed.
        /// </summary>
        private void btEditOutputPattern_Click(object sender, EventArgs e)
        {
            var tmpPattern = "";

            DataGridViewRow row = null;

            if (gridTargets.SelectedRows.Count > 0)
                row = gridTargets.SelectedRows[0];
            else if (gridTargets.SelectedCells.Count > 0)
                row = gridTargets.SelectedCells[0].OwningRow;

            if (row != null)
            {
                var targetCell = row.Cells["OutputPatternString"];

                // A null cell value, as on the new row, passes through the cast as null into
                // OutputPattern.
                var pattern = (string)targetCell.Value;

                OutputPattern outputPattern = new OutputPattern(pattern, false, false);

                var res = FormOutputPattern.ShowDialog(
                    _instanceConfiguration,
                    outputPattern,
                    true, // support package no.
                    null,
                    false);

                if (res == DialogResult.OK)
                {
                    tmpPattern = outputPattern.PatternString;

                    // A combo box cell only accepts values found in its item list, so the new
                    // pattern is registered first. Columns built in this class are text columns,
                    // so this branch applies only to combo box columns.
                    if (targetCell is DataGridViewComboBoxCell cbc)
                        EnsureValueInComboBoxCell(cbc, tmpPattern);

                    targetCell.Value = tmpPattern;
                }
            }

            // Needed to allow editing the same grid cell, after the dialog was closed
            gridTargets.Refresh();

            if (!tmpPattern.IsNullOrWhitespace())
            {
                // Setting the source to null and binding it again makes the grid re-read the list
                // after the edit.
                _gridBindingSource.DataSource = null;

                var mode = (ExcelOutputModesDesc) cbExcelOutputMode.SelectedItem;
                if (mode.Mode != ExcelOutputModes.FillCellRanges)
                {
                    _gridBindingSource.DataSource = Output.Configuration.TableColumns;
                    // Row index Count is the placeholder new row that AllowNew adds. For example,
                    // with 3 table columns, rows 0 to 2 hold data and row 3 becomes current.
                    gridTargets.CurrentCell = gridTargets[0, Output.Configuration.TableColumns.Count];
                }
                else
                {
                    _gridBindingSource.DataSource = Output.Configuration.CellSpecs;
                    gridTargets.CurrentCell = gridTargets[0, Output.Configuration.CellSpecs.Count];
                }
            }
        }

        /// <summary>
        /// The pattern form starts from the current path text and copies its pattern back only on
        /// OK.
        /// </summary>
        private void tbFilePathBrowse_Click(object sender, EventArgs e)
        {
            using (var fileNamePatternForm = new FormFileNamePattern(_instanceConfiguration))
            {
                fileNamePatternForm.Pattern = tbFilePath.Text;
                fileNamePatternForm.DefaultBrowseFilter = "Excel|*.xlsx;*.xls;*.xlsm|All Files|*.*";
                if (fileNamePatternForm.ShowDialog() == DialogResult.OK)
                    tbFilePath.Text = fileNamePatternForm.Pattern;
            }
            // This warning is shown whenever centralised configuration is enabled, whether or not
            // the dialog was confirmed.
            if (UserConfiguration.IsCentralisedConfigurationEnabled)
            {
                CustomMessageBox.Show(
                    GUI.Properties.Resources.WarningUnsharedFolderUsage,
                    "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.None, false);
            }
        }

        private void cbExcelOutputMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillGridFromConfiguration(Output.Configuration);
        }

        /// <summary>
        /// Rebuilds the grid for the selected mode. Tabular and SplitTextIntoCells share the
        /// indexed pattern grid, and SplitTextIntoCells also disables and clears the target range.
        /// FillCellRanges disables it because each row names its own range. ActiveCell hides the
        /// grid but keeps the range field. NotSet hides and disables both. Any failure, including
        /// an unknown mode, is logged and shown instead of thrown.
        /// </summary>
        private void FillGridFromConfiguration(ExcelOutputPortConfiguration excelOutputPortConfiguration)
        {
            try
            {
                var mode = GetCurrentlySelectedOutputMode();

                // Lets the grid show its new-row line, whose defaults come from
                // gridTargets_DefaultValuesNeeded.
                _gridBindingSource.AllowNew = true;

                gridTargets.DataSource = _gridBindingSource;
                // Turned off before clearing, so the grid shows only the columns added below, not
                // one for each property of the bound items.
                gridTargets.AutoGenerateColumns = false;
                gridTargets.Columns.Clear();

                switch (mode.Mode)
                {
                    case ExcelOutputModes.Tabular:

                        FillGridFromConfiguration_Tabular(excelOutputPortConfiguration);

                        toolStripContainer1.Visible = lbsOutputCells.Visible = true;
                        tbTargetCellRange.Enabled = true;
                        break;

                    case ExcelOutputModes.SplitTextIntoCells:

                        FillGridFromConfiguration_Tabular(excelOutputPortConfiguration);

                        toolStripContainer1.Visible = lbsOutputCells.Visible = true;
                        tbTargetCellRange.Enabled = false;
                        tbTargetCellRange.Text = "";
                        break;

                    case ExcelOutputModes.FillCellRanges:

                        FillGridFromConfiguration_FillCellRanges(excelOutputPortConfiguration);

                        toolStripContainer1.Visible = lbsOutputCells.Visible = true;
                        tbTargetCellRange.Enabled = false;
                        break;

                    case ExcelOutputModes.ActiveCell:

                        toolStripContainer1.Visible = lbsOutputCells.Visible = false;
                        tbTargetCellRange.Enabled = true;
                        break;

                    case ExcelOutputModes.NotSet:
                        toolStripContainer1.Visible = lbsOutputCells.Visible = false;
                        tbTargetCellRange.Enabled = false;
                        break;

                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Error in Excel pattern definer: " + exception.FlatMessage());
                CustomMessageBox.Show(
                    "Error in fetching the configuration data: " + exception.FlatMessage(),
                    "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.None, false);
            }
        }

        private ExcelOutputModesDesc GetCurrentlySelectedOutputMode()
        {
            // Returns null when nothing is selected, and callers then fail on .Mode.
            return (ExcelOutputModesDesc)cbExcelOutputMode.SelectedItem;
        }

        private DataGridViewColumn BuildOutputPatternColumn(string name, string headerText)
        {
            return new DataGridViewTextBoxColumn()
            {
                HeaderText = headerText,
                Name = name,
            };
        }

        /// <summary>
        /// Adds an Index column and a filling pattern column, then binds the grid to TableColumns.
        /// Errors are logged and rethrown so that FillGridFromConfiguration reports them.
        /// </summary>
        private void FillGridFromConfiguration_Tabular(ExcelOutputPortConfiguration excelOutputPortConfiguration)
        {                
            try
            {
                var colOutputPattern = BuildOutputPatternColumn("OutputPatternString", GUI.Properties.Resources.AusgabemusterFürDieseSpalte);

                colOutputPattern.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                gridTargets.Columns.Add("Index", "Index");
                gridTargets.Columns.Add(colOutputPattern);
                gridTargets.Columns["Index"].Width = 20;
                gridTargets.Columns["Index"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

                // Each column binds to the item property matching its Name, so renaming a column
                // here breaks its binding.
                foreach (DataGridViewColumn col in gridTargets.Columns) col.DataPropertyName = col.Name;

                _gridBindingSource.DataSource = Output.Configuration.TableColumns;

                gridTargets.AutoResizeColumns();
            }
            catch (Exception exception)
            {
                _logger.Error("Error in Excel pattern definer: " + exception.FlatMessage());
                throw;
            }
        }

        /// <summary>
        /// Adds target range, pattern and overwrite checkbox columns and binds the grid to
        /// CellSpecs. Errors are logged and rethrown to the caller.
        /// </summary>
        private void FillGridFromConfiguration_FillCellRanges(ExcelOutputPortConfiguration excelOutputPortConfiguration)
        {
            try
            {
                var colOutputPattern = BuildOutputPatternColumn("OutputPatternString",
                    GUI.Properties.Resources.AusgabemusterFürDieseSpalte);

                colOutputPattern.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                gridTargets.Columns.Add("TargetCellRange", GUI.Properties.Resources.ZielZelleBereich);
                gridTargets.Columns.Add(colOutputPattern);

                DataGridViewCheckBoxColumn colAllowOverwrite = new DataGridViewCheckBoxColumn();
                colAllowOverwrite.HeaderText = GUI.Properties.Resources.AllowOverwriteCol;
                colAllowOverwrite.Name = "AllowOverwrite";
                gridTargets.Columns.Add(colAllowOverwrite);

                gridTargets.Columns["TargetCellRange"].Width = 50;
                gridTargets.Columns["TargetCellRange"].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                gridTargets.Columns["AllowOverwrite"].Width = 30;

                // As in the tabular grid, the column names "TargetCellRange",
                // "OutputPatternString" and "AllowOverwrite" have to match the item property names
                // for binding.
                foreach (DataGridViewColumn col in gridTargets.Columns) col.DataPropertyName = col.Name;

                _gridBindingSource.DataSource = Output.Configuration.CellSpecs;

                gridTargets.AutoResizeColumns();
            }
            catch (Exception exception)
            {
                _logger.Error("Error in Excel pattern definer: " + exception.FlatMessage());
                throw;
            }
        }

        private void chkAktivateSheet_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void chkAutoSave_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void tbSheetName_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fills the new row before the user edits it. In the indexed modes, column 0 gets the
        /// highest index already used plus one; FillCellRanges rows get no defaults.
        /// </summary>
        private void gridTargets_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            try
            {
                var row = e.Row;

                var mode = GetCurrentlySelectedOutputMode();
                switch (mode.Mode)
                {
                    case ExcelOutputModes.Tabular:
                    case ExcelOutputModes.SplitTextIntoCells:
                        // Set the 'Index' column to the highest used index + 1

                        var usedIndices = gridTargets.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value)
                            .NotNull()
                            .ToList();

                        // For example, used indices 0, 1 and 4 give 5. With none used, the row's
                        // own index is taken, so the first row gets 0. A value that is not an int
                        // fails the cast, and that error is caught and shown below.
                        if (usedIndices.Any()) row.Cells[0].Value = (int)usedIndices.Max() + 1;
                        else row.Cells[0].Value = row.Index;

                        break;

                    case ExcelOutputModes.FillCellRanges:
                        break;
                }

                gridTargets.Refresh();
            }
            catch (Exception exception)
            {
                _logger.Error("Error in Excel pattern definer: " + exception.FlatMessage());
                CustomMessageBox.Show(
                    "Data Insertion Error: " + exception.FlatMessage(),
                    "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.None, false);
            }
        }

        private void gridTargets_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
        }

        private void gridTargets_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
        }

        private void gridTargets_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Adds the value to both the cell's items and its column's items, skipping either one if
        /// it is already present. A column that is not a combo box column fails the cast, which is
        /// logged and shown.
        /// </summary>
        private void EnsureValueInComboBoxCell(DataGridViewComboBoxCell cell, object newValue)
        {
            try
            {
                if (!cell.Items.Contains(newValue)) cell.Items.Add(newValue);

                var column = (DataGridViewComboBoxColumn)gridTargets.Columns[cell.ColumnIndex];
                if (!column.Items.Contains(newValue)) column.Items.Add(newValue);
            }
            catch (Exception exception)
            {
                _logger.Error("Error in Excel pattern definer: " + exception.FlatMessage());
                CustomMessageBox.Show(
                    "Data Error: " + exception.FlatMessage(),
                    "",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.None, false);
            }
        }

        private void gridTargets_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Forces a repaint of the grid after every cell click.
            gridTargets.Invalidate();
        }

        private void GridColumns_MouseLeave(object sender, EventArgs e)
        {
            if (gridTargets.IsCurrentCellDirty) gridTargets.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
    }
}
