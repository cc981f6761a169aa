/*
 * Writes pipeline package data into an Excel worksheet over COM interop, in one of four modes:
 * appending tabular rows, filling the first empty cell of configured ranges, splitting raw text
 * lines into cells, or starting a table at the current selection. Every public entry point takes a
 * static lock and resolves its target through GetExcelApplication, GetTargetWorkbook and
 * GetTargetWorksheet. These reuse the shared Excel handle, attach to a running Excel or start one,
 * then find, open or create the workbook named by the file rolling strategy. Per-instance cursors
 * cache the next free row and start column, so the costly scan for free space runs only when the
 * path, sheet or range changes or rows disappear. Each write is wrapped in unprotecting and
 * reprotecting the sheet, then followed by a throttled refresh and optional auto-save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.Com;
using Microsoft.Office.Interop.Excel;
using IXNODEX.BalanceConnection.Remote;
using log4net;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// The Excel handle and the lock are static, so every instance in the process shares one Excel
    /// instance and takes turns on COM access, while the row and column cursors belong to each
    /// port.
    /// </summary>
    public class ExcelOutputPort : OutputPortWithScenarios<ExcelOutputPortConfiguration>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ExcelOutputPort));
        /// <summary>
        /// Reused while it still answers Workbooks.Count; ReleaseExcelApplication releases it and
        /// sets it back to null.
        /// </summary>
        private static Application _excelApplication;
        /// <summary>
        /// Set only when GetExcelApplication created Excel with new Application(); CloseInternal
        /// checks it to drop a handle to an Excel it started whose window is hidden.
        /// </summary>
        private static bool _excelApplicationStartedByBC;
        /// <summary>
        /// Serializes all COM calls across port instances; methods that call each other under it
        /// re-enter it on the same thread.
        /// </summary>
        private static object _globalExcelLock = new object();

        /// <summary>
        /// Row where the next tabular row goes; -1 means unknown and makes the next write call
        /// TabularGetStartRowCol to scan the sheet. LostExcel and OpenTargetWorkbook reset it.
        /// </summary>
        int _tabularNextFreeRow = -1;
        /// <summary>
        /// Column of the table's first cell; table column indices are offsets added to it.
        /// </summary>
        int _tabularStartCol = -1;
        /// <summary>
        /// TargetCellRange in effect at the last scan; when the configured range differs, the
        /// cached final row and column are discarded.
        /// </summary>
        string _initialTargetCellRange = "";
        /// <summary>
        /// Position found by the last scan, reused as the next scan's start so it need not begin
        /// again at the top of the target range.
        /// </summary>
        int _finalFilledColumnInTabularActive = -1;
        int _finalFilledRowInTabularActive = -1;
        /// <summary>
        /// Used by OpenTargetWorkbook and SaveWorkbook to show at most one error dialog per minute;
        /// errors are still logged and rethrown every time.
        /// </summary>
        DateTime? _lastErrorShownAt = null; // avoids repeated error dialogs
        /// <summary>
        /// Column count of the previous tabular package; a change makes the write-all-variables
        /// path write a new heading row.
        /// </summary>
        int _lastColCount = -1;

        /// <summary>
        /// Set by GetTargetWorksheet when the workbook's FullName starts with "http"; it switches
        /// MatchesWorkbookPath to FileComparisonHelper and enables the refresh in
        /// EnsureContentDisplayAndAutoSaveInExcel.
        /// </summary>
        private bool isOnlineFile = false;
        /// <summary>
        /// Records that the Excel window was seen minimized, so a recalculation can run once it is
        /// restored.
        /// </summary>
        private bool isExcelMinimised = false;
        /// <summary>
        /// Key made of path, sheet name and target range for the last package; a new key resets all
        /// tabular cursors to -1.
        /// </summary>
        string _lastUsedExcelWithTargetSheetRange = "";
        /// <summary>
        /// Start of the last refresh and auto-save pass; passes run at most once every two seconds.
        /// </summary>
        private DateTime _lastRefreshedTime;
        public ExcelOutputPortConfiguration Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// Path of the workbook to find or open; set in GetTargetWorkbook and OpenWorkbook, and
        /// null when no rolling strategy gives a path.
        /// </summary>
        public string CurrentTargetPath { get; private set; }

        public override string Description
        {
            get { return "Excel"; }
        }

        /// <summary>
        /// Gives a default configuration so Configuration is not null before InitInternal replaces
        /// it.
        /// </summary>
        public ExcelOutputPort()
        {
            Configuration = new ExcelOutputPortConfiguration();
        }

        /// <summary>
        /// A visible Excel is left running for the user. In the hidden, self-started case the
        /// handle is cleared first, so ReleaseExcelApplication then runs only its garbage
        /// collection passes; otherwise it also releases the remaining COM reference.
        /// </summary>
        protected override Result CloseInternal()
        {
            lock (_globalExcelLock)
            {
                if (_excelApplicationStartedByBC
                    && _excelApplication != null)
                {
                    try
                    {
                        if (!_excelApplication.Visible)
                        {
                            _excelApplicationStartedByBC = false;
                            _excelApplication = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Could not close excel application", ex);
                    }
                }
                ReleaseExcelApplication();
            }
            return Result.Success();
        }

        /// <summary>
        /// Passes false so a health check never starts Excel; a missing Excel counts as OK when a
        /// template path is set, because processing opens Excel on demand and creates the workbook.
        /// </summary>
        protected override PortState CheckInternal()
        {
            lock (_globalExcelLock)
            {
                try
                {
                    var excelApplication = GetExcelApplication(false);

                    if (excelApplication == null)
                    {
                        if (Configuration.TemplateFilePath != null)
                            return PortState.OK();
                        return PortState.Error("No excel instance found.");
                    }

                    // Reading Workbooks.Count probes the COM proxy; if Excel has been closed the
                    // call throws, which is reported as "Excel application closed."
                    int workbookCount = excelApplication.Workbooks.Count;
                    return PortState.OK();
                }
                catch (Exception)
                {
                    return PortState.Error("Excel application closed.");
                }

            }
        }

        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            lock (_globalExcelLock)
            {
                return ProcessPackageInternalDefaultScenarioInternal(package);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: check the package type for the mode, resolve the worksheet,
        /// optionally activate it, unprotect it, reset cursors on a target change, dispatch to the
        /// mode writer, reprotect in finally, then refresh and auto-save.
        /// </summary>
        private Result ProcessPackageInternalDefaultScenarioInternal(PipelinePackage package)
        {
            // Tabular, FillCellRanges and ActiveCell accept only parsed packages, and
            // SplitTextIntoCells accepts only unparsed raw data; a package of the other kind gets
            // Waiting rather than an error. NotSet returns an error and an unknown enum value
            // throws.
            switch (Configuration.OutputMode)
            {
                case ExcelOutputModes.Tabular:
                    if (!package.IsParsed)
                        return Result.Waiting(null);
                    break;
                case ExcelOutputModes.FillCellRanges:
                    if (!package.IsParsed)
                        return Result.Waiting(null);
                    break;
                case ExcelOutputModes.SplitTextIntoCells:
                    if (package.IsParsed)
                        return Result.Waiting(null);
                    break;
                case ExcelOutputModes.ActiveCell:
                    if (!package.IsParsed)
                        return Result.Waiting(null);
                    break;
                case ExcelOutputModes.NotSet:
                    return Result.Error("Excel output mode not set.");
                default:
                    throw new Exception("Unknown excel output mode.");
            }

            if (Configuration.OutputMode == ExcelOutputModes.NotSet)
            {
                return Result.Error("Excel output mode not set.");
            }

            // Only raises the strategy's ForceTakeNewFilePath flag from package.ForceReopen; a
            // flag that is already set is never cleared here.
            if (Configuration.FileRollingStrategy != null)
                if (!Configuration.FileRollingStrategy.ForceTakeNewFilePath)
                    Configuration.FileRollingStrategy.ForceTakeNewFilePath = package.ForceReopen;
            

            // Opens Excel if needed; returns null when there is no Excel, no workbook or no sheet
            // matching SheetName.
            Worksheet workSheet = GetTargetWorksheet(true, false, package);
            if (workSheet == null)
                return Result.Error("Could not get Excel worksheet.");

            if (Configuration.ActiveSheetOnPackage)
                workSheet.Activate();

            // Unlock sheet, if protected.
            EnsureUnlocked(workSheet);

            // Example: switching from Book1.xlsx/Sheet1/A1 to Book2.xlsx/Sheet1/A1 changes the
            // key, so the next tabular write rescans instead of continuing at the old row.
            if (_lastUsedExcelWithTargetSheetRange != CurrentTargetPath + Configuration.SheetName + Configuration.TargetCellRange)
            {
                _lastUsedExcelWithTargetSheetRange = CurrentTargetPath + Configuration.SheetName + Configuration.TargetCellRange;
                //seems in multi-BC scenarion, these variables were reset, forcing the 
                //TabularGetStartRowCol to be called, every time (the expensive part of Excel code in BC, to
                //determine where to start writing rows to
                _finalFilledColumnInTabularActive = -1;
                _finalFilledRowInTabularActive = -1;
                _tabularNextFreeRow = -1;
                _tabularStartCol = -1;
                _tabularStartCol = -1;
            }

            Result result;
            // The finally block reprotects the sheet even when a writer throws; the exception then
            // propagates and the refresh and auto-save are skipped.
            try
            {
                switch (Configuration.OutputMode)
                {
                    case ExcelOutputModes.Tabular:
                        result = ProcessPackage_Tabular(workSheet, package, false);
                        break;
                    case ExcelOutputModes.FillCellRanges:
                        result = ProcessPackage_FillCellRanges(workSheet, package);
                        break;
                    case ExcelOutputModes.SplitTextIntoCells:
                        result = ProcessPackage_SplitTextIntoCells(workSheet, package);
                        break;
                    case ExcelOutputModes.ActiveCell:
                        result = ProcessPackage_ActiveCell(workSheet, package);
                        break;
                    default:
                        throw new Exception("Unknown excel output mode.");
                }

            }
            finally
            {
                EnsureLocked(workSheet);
            }

            EnsureContentDisplayAndAutoSaveInExcel(workSheet);

            return result;
        }

        /// <summary>
        /// Writes one row at the cursor. With configured TableColumns, each column's OutputPattern
        /// result goes to the start column plus its Index. With none, every global variable is
        /// written in order, and a unit-valued variable takes two cells, value then unit. Returns
        /// Success; COM failures throw.
        /// </summary>
        private Result ProcessPackage_Tabular(Worksheet workSheet, PipelinePackage package, bool autoSelectNextRow)
        {
            bool isFirstRow = false;
            bool dataColsHasChanged = false;
            bool writeAllVariables = false;

            // Offsets that IsFreeRow tests to decide whether a row is empty.
            var colsToPrint = Configuration.TableColumns.Select(tc => tc.Index).ToList();

            int colCount = Configuration.TableColumns.Count;

            // With no configured columns, the offsets become 0 to count-1 over the global
            // variables, e.g. 3 variables give offsets 0, 1 and 2.
            if (colCount == 0)
            {
                colCount = package.Data.GlobalGroup.Variables.Count;
                writeAllVariables = true;
                colsToPrint = new List<int>();
                for (int i = 0; i < colCount; i++)
                    colsToPrint.Add(i);
            }


            // Get initial position
            if (_lastColCount < 0)
                _lastColCount = colCount;

            if (colCount != _lastColCount)
                dataColsHasChanged = true;
            
            // Cursor unknown: scan the sheet from the target range for the first empty row.
            if (_tabularNextFreeRow < 0)
                TabularGetStartRowCol(workSheet, 0, colsToPrint, out isFirstRow);

            var prevRow = _tabularNextFreeRow - 1;
            // If the row just above the cursor is empty, rows were deleted; the cached position is
            // dropped and the scan restarts from the target range. Rows start at 1, so this runs
            // only when the cursor is above row 1.
            if (_tabularNextFreeRow > 1)
            {
                if (IsFreeRow(workSheet, _tabularStartCol, colsToPrint, prevRow))
                {
                    // The previous row is free (the user may have deleted rows meanwhile)
                    _finalFilledRowInTabularActive = -1;
                    _finalFilledColumnInTabularActive = -1;
                    TabularGetStartRowCol(workSheet, 0, colsToPrint, out isFirstRow);
                }
            }

            int row;
            // Moves forward past rows the user has filled since, for at most 30 rows. For example,
            // a cursor at 10 with values typed into rows 10 and 11 ends at 12. After 30 filled
            // rows it stops at cursor+30 and writes there.
            for (row = _tabularNextFreeRow; !IsFreeRow(workSheet, _tabularStartCol, colsToPrint, row) && row - _tabularNextFreeRow < 30;) row++; // 30 = quick free row check to handle manual row deletions
            _tabularNextFreeRow = row;

            // A scan that found the start row already empty means the table is new, so headings
            // are written first.
            if (isFirstRow)
                dataColsHasChanged = true;

            int col = 0;

            if (writeAllVariables)
            {
                //prepare for more  data than before
                var vars = package.Data.GlobalGroup.Variables;
                // The heading row holds variable names; a unit-valued variable leaves the next
                // heading cell blank for its unit column. The cursor then moves down so data goes
                // under the headings.
                if (dataColsHasChanged)
                {
                    foreach (var v in vars)
                    {
                        Range colName = (Range)workSheet.Cells[_tabularNextFreeRow, (_tabularStartCol + col)];
                        colName.Value = v.Name;
                        col++;

                        // make an extra column for the unit
                        if (v.Value is UnitValueVariableData)
                            col++;
                    }
                    // add row for headings
                    _tabularNextFreeRow++;
                    col = 0;
                }

                foreach (var v in vars)
                {
                    Range colXY = (Range)workSheet.Cells[_tabularNextFreeRow, (_tabularStartCol + col)];

                    if (v.Value is UnitValueVariableData)
                    {
                        var unitVal = (UnitValueVariableData)v.Value;
                        colXY.Value = unitVal.Value;

                        // Add unit to next column
                        Range unitCell = (Range)workSheet.Cells[_tabularNextFreeRow, (_tabularStartCol + col + 1)];
                        unitCell.Value = unitVal.Unit;
                        col += 2;
                    }
                    else
                    {
                        colXY.Value = v.ValueAsString;
                        col++;
                    }

                }

            }
            else
            {
                //we do not write all the variables in the txt to Excel, but check what was configured as columns to be written
                //if some columns have been skipped by configuration, we need to skip that column
                int currentCol = 0;
                // currentCol stays 0, so each value lands exactly Index columns right of the start
                // column, and cells for unconfigured indices are left untouched.
                var sortedColsToPrint = Configuration.TableColumns.OrderBy(tc => tc.Index);// This is fast as there are only a few columns

                foreach (var tc in sortedColsToPrint)
                {

                     col = currentCol + tc.Index;
                     Range colXY = (Range)workSheet.Cells[_tabularNextFreeRow, (_tabularStartCol + col)]; ;
                     string value = GetCellContentString(package, tc.OutputPattern, false);
                     colXY.Value = value;
                }
            }

            // Cursor advances past the written row, so the next package goes directly below
            // without a rescan.
            _tabularNextFreeRow++;
            // Also keep track of the last used column

            _lastColCount = colCount;


            // Select the next row start cell to save time if required
            if (autoSelectNextRow)
            {
                Range nextCell = (Range)workSheet.Cells[_tabularNextFreeRow, _tabularStartCol];
                nextCell.Select();
            }

            return Result.Success();
        }

        /// <summary>
        /// Start position is A1 when no target range is set, otherwise the cached final position,
        /// otherwise the top-left cell of the target range. From there it walks down to the first
        /// row whose offset cells are all empty and caches that row and column. Example: target B5
        /// with rows 5 to 7 filled gives row 8, column 2 and isFirstRow false.
        /// </summary>
        private void TabularGetStartRowCol(Worksheet workSheet, int minColCount, IEnumerable<int> columnIndizes, out bool isFirstRow)
        {
            // Get initial position
            if (_initialTargetCellRange != Configuration.TargetCellRange)
            {
                // Forget the last position, since the target range changed
                _finalFilledColumnInTabularActive = -1;
                _finalFilledRowInTabularActive = -1;
            }

            int col;
            int row;
            if (Configuration.TargetCellRange.IsNullOrWhitespace())
            {
                col = 1;
                row = 1;
            }
            else if (_finalFilledRowInTabularActive != -1
                && _finalFilledColumnInTabularActive != -1)
            {
                col = _finalFilledColumnInTabularActive;
                row = _finalFilledRowInTabularActive;
            }
            else
            {

                var rg = workSheet.Range[Configuration.TargetCellRange];
                col = rg.Column;
                row = rg.Row;

            }

            isFirstRow = true;
            // No upper bound; the loop ends at the first row that IsFreeRow accepts.
            while (true)
            {
                // Jump to free space in table ignoring values in excel
                if (IsFreeRow(workSheet, col, columnIndizes, row))
                    break;

                row++;
                isFirstRow = false; // At least one row is already filled
            }

            // Save next row number
            _initialTargetCellRange = Configuration.TargetCellRange;
            _tabularNextFreeRow = row;
            _tabularStartCol = col;
            _finalFilledRowInTabularActive = row;
            _finalFilledColumnInTabularActive = col;
        }

        /// <summary>
        /// A row is free when every offset cell is null or whitespace text; a cell holding 0 is not
        /// free because its text "0" is not whitespace. An empty offset list makes every row free.
        /// </summary>
        private bool IsFreeRow(Worksheet workSheet, int startCol, IEnumerable<int> columnIndizes, int startRow)
        {
            foreach (var i in columnIndizes)
            {
                // Skip used cells
                var column = startCol + i;
                Range v = (Range)workSheet.Cells[startRow, column];
                object cellValue = v.Value;
                if (cellValue != null && !String.IsNullOrWhiteSpace(cellValue.ToString()))
                {
                    // There is already a value in input range
                    // Continue search in next field
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rescans when the cursor is unknown or the target range changed, comparing without regard
        /// to case; offsets come from TableColumns or default to column 0. Each raw text line
        /// becomes one row, with its tokens placed in consecutive columns.
        /// </summary>
        private Result ProcessPackage_SplitTextIntoCells(Worksheet workSheet, PipelinePackage package)
        {
            bool isFirstRow;
            // Get initial position
            if (_tabularNextFreeRow < 0 || !Configuration.TargetCellRange.IsNullOrWhitespace() && _initialTargetCellRange.ToUpper() != Configuration.TargetCellRange.ToUpper())
                TabularGetStartRowCol(workSheet, 0, Configuration.TableColumns.SafeAny() ? GetColumnIndexes(Configuration.TableColumns) : new List<int> { 0 }, out isFirstRow);


            var rawData = package.RawData.ToEncodedString();
            // Splitting on both CR and LF and dropping empty entries makes "\r\n" one line break
            // and skips blank lines, so no empty rows are written.
            var manualLines = rawData.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var l in manualLines)
            {
                // Runs of spaces or tabs count as one separator, e.g. "A  1\tB" fills three cells,
                // not four or five.
                var split = l.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int col = 0;
                foreach (var crtString in split)
                {
                    Range cell = (Range)workSheet.Cells[_tabularNextFreeRow, (_tabularStartCol + col)];
                    // Tokens that TryString2Double accepts are stored as numbers so Excel can
                    // calculate with them; all others are stored as text.
                    var d = Helper.Numbers.TryString2Double(crtString, false);
                    if (d != null)
                    {
                        cell.Value = d.Value;
                    }
                    else
                    {
                        cell.Value = crtString;
                    }
                    col++;
                }

                // Switch to next row
                _tabularNextFreeRow++;
            }
            return Result.Success();
        }

        /// <summary>
        /// Every cell spec is tried even after one fails; the result is an Error without a message
        /// if any spec found no cell to write or had no content.
        /// </summary>
        private Result ProcessPackage_FillCellRanges(Worksheet workSheet, PipelinePackage package)
        {
            var success = true;
            foreach (var cellSpec in Configuration.CellSpecs)
            {
                // Dry weight packages must not write time and value cells again
                string rawText = package.Data?.AllRawData?.ToString();
                if (rawText != null && rawText.StartsWith("Dry W(g) ")
                    && (cellSpec.OutputPattern.PatternString.Contains("<<<time>>>") || cellSpec.OutputPattern.PatternString.Contains("<<<value>>>")))
                    continue;

                var cellSuccess = FillCellSpec(workSheet, package, cellSpec);
                if (!cellSuccess)
                    success = false;
            }

            if (success)
                return Result.Success();
            else
                return Result.Error();
        }

        /// <summary>
        /// If the target sheet is active and the selection is a Range, its A1-style address
        /// replaces TargetCellRange in the configuration, and the cursor reset makes the tabular
        /// writer scan from the selection's top-left cell. Otherwise the previous TargetCellRange
        /// is kept.
        /// </summary>
        private Result ProcessPackage_ActiveCell(Worksheet workSheet, PipelinePackage package)
        {
            // Set selection as output range
            
            if (workSheet.Application.ActiveSheet == workSheet)
            {
                Range selectedCells = workSheet.Application.Selection as Range;
                if (selectedCells != null)
                {
                    // Update target range to selected cells
                    Configuration.TargetCellRange = selectedCells.Address[Type.Missing, Type.Missing, XlReferenceStyle.xlA1];
                    _tabularNextFreeRow = -1; // recalculate the next row, a new table starts at the selected area
                }
            }

            // Use tabular method, since we are writing one line only and we already calculated the selection
            return ProcessPackage_Tabular(workSheet, package, false);
        }

        private IEnumerable<int> GetColumnIndexes(IEnumerable<ExcelTableColumn> tableColumns)
        {
            return tableColumns.Select(tc => tc.Index).ToList();
        }

        private bool FillCellSpec(Worksheet workSheet, PipelinePackage package, ExcelCellSpec cellSpec)
        {
            return SetFirstFreeCell(workSheet, cellSpec.TargetCellRange, package, cellSpec.OutputPattern, cellSpec.AllowOverwrite);
        }

        /// <summary>
        /// Pattern plus parsed package gives the pattern result; no pattern plus unparsed package
        /// gives the raw text; the other two combinations give null, which callers treat as nothing
        /// to write. A numeric result with a comma and no dot has its commas turned into dots, e.g.
        /// "12,5" becomes "12.5", while "1.234,5" stays as it is.
        /// </summary>
        private static string GetCellContentString(PipelinePackage package, OutputPattern outputPattern, bool forSendKeys)
        {
            if (outputPattern != null)
            {
                if (package.IsParsed)
                {
                    var res = outputPattern.ApplyTo(package.Data, forSendKeys);
                    if (res != null)
                    {
                        if (Helper.Numbers.TryString2Double(res, false).HasValue && !res.Contains("."))
                            res = res.Replace(",", ".");
                    }
                    return res;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (!package.IsParsed)
                {
                    return package.RawData?.ToEncodedString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Also updates isOnlineFile. It is set only after the workbook has been resolved, so
        /// MatchesWorkbookPath during that resolution sees the value from the previous call.
        /// Without a sheet name the active sheet, or else the first sheet, is used; otherwise the
        /// name match ignores case and null is returned when nothing matches.
        /// </summary>
        private Worksheet GetTargetWorksheet(bool openExcelIfRequired, bool fromCommandSequence = false, PipelinePackage package = null)
        {
            Workbook workBook = GetTargetWorkbook(openExcelIfRequired, fromCommandSequence, package);
            if (workBook == null)
            {
                isOnlineFile = false;
                return null;
            }

            if (workBook.FullName is string fileName && fileName.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                isOnlineFile = true;
            else
                isOnlineFile = false;

            if (Configuration.SheetName.IsNullOrWhitespace())
            {
                return (Worksheet)(workBook.ActiveSheet ?? workBook.Worksheets[1]);
            }

            foreach (Worksheet workSheet in workBook.Worksheets)
            {
                if (MatchesWorksheetName(workSheet.Name))
                    return workSheet;
            }

            return null;

        }
        /// <summary>
        /// Without Excel, the cursor is reset and null is returned. With no open workbooks, the
        /// target is opened or created. With no rolling strategy outside command sequences,
        /// whichever workbook is active is used. Otherwise the path comes from the template, for
        /// command sequences without rolling, or from the strategy, and is matched against the open
        /// workbooks before a new one is opened.
        /// </summary>
        private Workbook GetTargetWorkbook(bool openExcelIfRequired, bool fromCommandSequence = false, PipelinePackage package = null)
        {
            Microsoft.Office.Interop.Excel.Application excelApplication = GetExcelApplication(openExcelIfRequired);
            if (excelApplication == null)
            {
                LostExcel();
                return null;
            }

            if (excelApplication.Workbooks.Count == 0)
            {
                CurrentTargetPath = GetExcelFilePath(false, package);
                _logger.Info("new target path: " + CurrentTargetPath);
                return OpenTargetWorkbook(excelApplication, "no workbooks");
            }

            if (Configuration.FileRollingStrategy == null && !fromCommandSequence)
            {
                return excelApplication.ActiveWorkbook;
            }
            else
            {
                CurrentTargetPath = (fromCommandSequence && Configuration.FileRollingStrategy == null) ? Configuration.TemplateFilePath : GetExcelFilePath(false, package);

                // Command-sequence paths may arrive quoted; RemoveStartIfExists handles a leading
                // quote-backslash pair, and then all remaining quotation marks are removed.
                if (fromCommandSequence)
                {
                    // Strip quotation marks from the path
                    string withoutLeadingQuotation = CurrentTargetPath.RemoveStartIfExists("\"" + "\\", false);

                    CurrentTargetPath = withoutLeadingQuotation.Replace("\"", string.Empty);
                }

                _logger.Info("new target path: " + CurrentTargetPath);
                foreach (Workbook workBook in excelApplication.Workbooks)
                {
                    if (MatchesWorkbookPath(workBook.FullName))
                        return workBook;
                }

                return OpenTargetWorkbook(excelApplication, "no matching workbook");
            }
        }

        /// <summary>
        /// Only the cursor is reset; the cached final row and column stay, so the next scan can
        /// start from the last known position.
        /// </summary>
        private void LostExcel()
        {
            _tabularNextFreeRow = -1;
        }

        /// <summary>
        /// Lets the rolling strategy move to a new file when the base class handles a forced
        /// reopen.
        /// </summary>
        protected override void OnForcedReopen(PipelinePackage package)
        {
            base.OnForcedReopen(package);
            if (Configuration.FileRollingStrategy != null)
            {
                Configuration.FileRollingStrategy.Reopen();
            }
        }

        /// <summary>
        /// An existing file is opened. Otherwise a workbook is created from the template, or blank,
        /// and saved to the target path right away so later searches find it by FullName. On
        /// failure a dialog appears at most once a minute, e.g. failures at 0s, 30s and 70s show
        /// dialogs at 0s and 70s, and the exception is always logged and rethrown.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Workbook OpenTargetWorkbook(Microsoft.Office.Interop.Excel.Application application, string reason = null)
        {
            _logger.Debug("Opening target workbook: " + reason);

            LostExcel();


            // Null when there is no rolling strategy and no path came from a command sequence.
            if (CurrentTargetPath == null)
            {
                _logger.Error("No target path given.");
                return null;
            }
            try
            {
                if (File.Exists(CurrentTargetPath))
                {
                    _logger.Debug("Opening target workbook - target path exists, opening...");
                    return application.Workbooks.Open(CurrentTargetPath);
                }
                else
                {
                    Microsoft.Office.Interop.Excel.Workbook wb;
                    if (!Configuration.TemplateFilePath.IsNullOrWhitespace())
                    {
                        wb = application.Workbooks.Add(Configuration.TemplateFilePath);
                    }
                    else
                    {
                        wb = application.Workbooks.Add();
                    }

                    _logger.Debug("Creating new workbook: " + CurrentTargetPath);
                    SaveWorkbook(wb, CurrentTargetPath);

                    return wb;
                }
            }
            catch (Exception ex)
            {
                bool isErrorDialogDue = !_lastErrorShownAt.HasValue ||
                    DateTime.Now > _lastErrorShownAt + TimeSpan.FromMinutes(1);

                if (isErrorDialogDue)
                {
                    _lastErrorShownAt = DateTime.Now;
                    Helper.HandleMessageBox("Error occured: " + ex.FlatMessage(), true);
                }

                _logger.Error("Error in excel: " + ex.FlatMessage());
                throw;
            }
        }


        /// <summary>
        /// Returns null without a rolling strategy. Paths containing &lt;&lt;&lt; or &gt;&gt;&gt;
        /// placeholders are filled in from the data of a parsed package; an unparsed or missing
        /// package keeps the path already in use, so it keeps writing to the same file.
        /// </summary>
        private string GetExcelFilePath(bool forceTakeNew, PipelinePackage package = null)
        {
            if (Configuration.FileRollingStrategy == null) return null;

            var targetPath = Configuration.FileRollingStrategy.TakeNewFilePath(forceTakeNew);

            if (package is { IsParsed: true } && (targetPath.Contains("<<<") || targetPath.Contains(">>>")))
            {
                var pattern = new OutputPattern(targetPath, false, false);
                targetPath = pattern.ApplyTo(package.Data, false);
            }
            else if (targetPath.Contains("<<<") || targetPath.Contains(">>>"))
            {
                return CurrentTargetPath;
            }

            return targetPath;
        }

        private bool MatchesWorksheetName(string actualName)
        {
            return actualName.EqualsCaseInsensitive(Configuration.SheetName);
        }

        /// <summary>
        /// Online paths are compared with the file-name equivalence helper, local paths as text
        /// ignoring case.
        /// </summary>
        private bool MatchesWorkbookPath(string actualPath)
        {
            if (isOnlineFile)
            {
                if (Helper.FileComparisonHelper.AreFileNamesEquivalent(CurrentTargetPath, actualPath))
                    return true;
            }
            else
            {
                // Not case sensitive on Windows
                if (CurrentTargetPath.EqualsCaseInsensitive(actualPath))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tries three steps in order: probe the cached handle, attach to a running Excel through
        /// Marshal.GetActiveObject, then create a new instance only when openNewIfRequired is true.
        /// An attached instance is always made visible. Failures in the first two steps are logged
        /// at debug level; a failed creation is logged and returns null.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application GetExcelApplication(bool openNewIfRequired)
        {
            if (_excelApplication != null)
            {
                try
                {
                    // The probe throws if the Excel process has gone away; the catch then falls
                    // through to releasing the handle and attaching again.
                    int cnt = _excelApplication.Workbooks.Count;
                    if (cnt >= 0)
                    {
                        // Reuse
                        if (openNewIfRequired && !_excelApplication.Visible)
                            _excelApplication.Visible = true;
                        return _excelApplication;
                    }
                    else if (!_excelApplication.Visible)
                    {
                        // Old hidden instance
                        ReleaseExcelApplication();
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug("Could not bring excel app visible: " + ex.Flatten());
                }

                // Force getting old instance
                ReleaseExcelApplication();
                _excelApplication = null;
            }

            try
            {

                // Throws when no Excel is registered in the running object table, which leads to
                // the create step.
                _excelApplication = (Microsoft.Office.Interop.Excel.Application)Marshal.GetActiveObject("Excel.Application");
                _excelApplication.Visible = true;
                // Reading Workbooks.Count makes an attached but unresponsive instance throw here
                // instead of failing later during a write.
                int counter = _excelApplication.Workbooks.Count; //Application is currently running as ROT entry - but is it defunct ??
                if (openNewIfRequired && !_excelApplication.Visible)
                    _excelApplication.Visible = true;

                return _excelApplication;
            }
            catch (Exception ex)
            {
                _logger.Debug("Could not get excel app handle: " + ex.Flatten());
                ReleaseExcelApplication();
            }

            _logger.Debug("No excel instance or old instance is defunct.");
            if (!openNewIfRequired)
                return null;

            try
            {
                _excelApplication = new Microsoft.Office.Interop.Excel.Application();
                _excelApplication.Visible = true;
                // Marks the instance as self-started so CloseInternal can tell it apart from one
                // the user opened.
                _excelApplicationStartedByBC = true;
                return _excelApplication;
            }
            catch (Exception ex)
            {
                _logger.Error("Could not open Excel instance: " + ex.FlatMessage()); // We eat it to support hidden scenario
                return null;
            }
        }

        /// <summary>
        /// Release errors are ignored so shutdown and reconnect paths continue.
        /// </summary>
        private void SafeReleaseCOMObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Writes are synchronous under the lock, so nothing is pending.
        /// </summary>
        protected override void WaitTillNonPendingInternal() { }

        /// <summary>
        /// Base initialization runs first, then the given configuration replaces the default one.
        /// </summary>
        protected override void InitInternal(ExcelOutputPortConfiguration cfg)
        {
            base.InitInternal(cfg);
            Configuration = cfg;
        }

        /// <summary>
        /// Copies every Excel-specific setting back into the configuration object being filled.
        /// </summary>
        protected override void FillConfigurationInternal(ExcelOutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.OutputMode = Configuration.OutputMode;
            cfg.TemplateFilePath = Configuration.TemplateFilePath;
            cfg.FileRollingStrategy = Configuration.FileRollingStrategy;
            cfg.SheetName = Configuration.SheetName;
            cfg.SheetProtection = Configuration.SheetProtection;
            cfg.SheetProtectionPassword = Configuration.SheetProtectionPassword;
            cfg.TargetCellRange = Configuration.TargetCellRange;
            cfg.TableColumns = Configuration.TableColumns;
            cfg.ActiveSheetOnPackage = Configuration.ActiveSheetOnPackage;
            cfg.AutoSaveAfterPackage = Configuration.AutoSaveAfterPackage;
            cfg.CellSpecs = Configuration.CellSpecs;
        }

        private bool _disposed = false;

        /// <summary>
        /// Runs once; ReleaseExcelApplication is the only cleanup, and the base Dispose runs even
        /// if it throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;

            try
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    // No managed resources so far...
                }

                // Dispose unmanaged resources.
                ReleaseExcelApplication();

                // Mark as disposed.
                _disposed = true;
            }
            finally
            {
                // Base class dispose (port related)
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Two collect and finalizer rounds let the runtime release COM wrappers for ranges, sheets
        /// and workbooks before the application reference itself is released with ReleaseComObject.
        /// </summary>
        private void ReleaseExcelApplication()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            if (_excelApplication != null)
            {
                SafeReleaseCOMObject(_excelApplication);
                _excelApplication = null;
            }
        }

        /// <summary>
        /// NotSet is always an error; Tabular requires table columns and FillCellRanges requires
        /// cell specs. SplitTextIntoCells and ActiveCell add no checks of their own before the base
        /// check.
        /// </summary>
        public override bool HasConfigurationError
        {
            get
            {
                if (Configuration.OutputMode == ExcelOutputModes.NotSet)
                    return true;

                if (Configuration.OutputMode == ExcelOutputModes.Tabular)
                {
                    if (!Configuration.TableColumns.SafeAny())
                        return true;
                }
                else if (Configuration.OutputMode == ExcelOutputModes.FillCellRanges)
                {
                    if (!Configuration.CellSpecs.SafeAny())
                        return true;
                }

                return base.HasConfigurationError;
            }
        }


        /// <summary>
        /// Returns false without touching the sheet when there is no content, e.g. a parsed package
        /// with no pattern.
        /// </summary>
        protected bool SetFirstFreeCell(Worksheet worksheet, string cellRange, PipelinePackage package, OutputPattern outputPattern, bool allowOverwrite)
        {
            string valueString = GetCellContentString(package, outputPattern, false);
            if (valueString == null)
                return false;

            return SetFirstFreeCell(worksheet, cellRange, valueString, allowOverwrite);
        }

        /// <summary>
        /// Writes into the first cell, in range order, whose Value is null; a cell holding an empty
        /// string counts as used. When none is empty, it overwrites only a single-cell range, and
        /// only with allowOverwrite, a non-blank value and no "?". Example: B2:B4 with B2 filled
        /// writes B3; a filled C1 with value "5" is overwritten, while a value "?" returns false.
        /// </summary>
        protected bool SetFirstFreeCell(Worksheet worksheet, string cellRange, string valueString, bool allowOverwrite)
        {
            var range = worksheet.Range[cellRange];
            if (range.Count!=0)
            {
                var cells = range.Cells;

                foreach (Range c in cells)
                {
                    if (c.Value == null)
                    {
                        // There is still room in range for new value
                        SetCellValue(valueString, c);
                        return true;
                    }
                }

                if (allowOverwrite && range.Cells.Count == 1 && !valueString.IsNullOrWhitespace() && !valueString.Contains("?"))
                {
                    var lastCellValue = range.Cells[1, Type.Missing];
                    SetCellValue(valueString, lastCellValue);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Values are stored as strings.
        /// </summary>
        private static void SetCellValue(string valueString, Range cell)
        {
            cell.Value = valueString;
        }

        /// <summary>
        /// Resolves the workbook as a command sequence and always allows overwriting. The pattern
        /// is applied only to parsed packages, so an unparsed package writes nothing; the success
        /// flag is not returned.
        /// </summary>
        public void SetCellRange(string cellRange, PipelinePackage package, string outputPatternString)
        {
            lock (_globalExcelLock)
            {
                Worksheet workSheet = GetTargetWorksheet(true, true, null);

                // Unlock sheet, if protected.
                EnsureUnlocked(workSheet);
                try
                {
                    SetFirstFreeCell(workSheet, cellRange, package, new OutputPattern(outputPatternString, false, false), true);
                }
                finally
                {
                    EnsureLocked(workSheet);
                }
            }
        }

        /// <summary>
        /// Selects a range on the command-sequence target sheet without unprotecting it.
        /// </summary>
        public void SelectCellRange(string cellRange)
        {
            lock (_globalExcelLock)
            {
                Worksheet workSheet = GetTargetWorksheet(true, true, null);
                Range range = workSheet.Range[cellRange];
                range.Select();
            }
        }

        /// <summary>
        /// CurrentTargetPath is set to the template path, not to filePath, and filePath is opened
        /// in Excel, which is started if needed.
        /// </summary>
        public void OpenWorkbook(string filePath)
        {
            lock (_globalExcelLock)
            {
                CurrentTargetPath = Configuration.TemplateFilePath;

                var application = GetExcelApplication(true);
                application.Workbooks.Open(filePath);
            }
        }

        /// <summary>
        /// An empty path saves in place. An .xlsm path is saved in macro-enabled format, and any
        /// other path uses SaveAs with Excel's default format. Errors follow the same once-a-minute
        /// dialog, log and rethrow rule as OpenTargetWorkbook.
        /// </summary>
        private void SaveWorkbook(Workbook workBook, string filePath)
        {
            try
            {
                if (filePath.IsNullOrWhitespace())
                    workBook.Save();
                else
                {
                    if (filePath.EndsWithSafe(".xlsm", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var interopFormat = XlFileFormat.xlOpenXMLWorkbookMacroEnabled;

                        workBook.SaveAs(filePath,
                            interopFormat
                            ,
                            Type.Missing,
                            Type.Missing,
                            Type.Missing,
                            Type.Missing,
                            XlSaveAsAccessMode.xlNoChange,
                            Type.Missing,
                            Type.Missing,
                            Type.Missing,
                            Type.Missing,
                            Type.Missing);
                    }
                    else
                    {
                        workBook.SaveAs(filePath, Type.Missing,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing,
                        XlSaveAsAccessMode.xlNoChange,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing);

                    }
                }
            }
            catch (Exception ex)
            {
                bool isErrorDialogDue = !_lastErrorShownAt.HasValue ||
                    DateTime.Now > _lastErrorShownAt + TimeSpan.FromMinutes(1);

                if (isErrorDialogDue)
                {
                    _lastErrorShownAt = DateTime.Now;
                    Helper.HandleMessageBox("Error occured: " + ex.FlatMessage(), true);
                }

                _logger.Error("Error in excel: " + ex.FlatMessage());
                throw;
            }
        }

        /// <summary>
        /// May start Excel to resolve the target and falls back to the active workbook; when
        /// neither exists it returns without saving or reporting anything.
        /// </summary>
        public void SaveWorkbook(string filePath, bool fromCommandSequence = false)
        {
            lock (_globalExcelLock)
            {
                // Try to get target workbook
                var application = GetTargetWorkbook(true, fromCommandSequence);
                if (application == null)
                    application = GetExcelApplication(false)?.ActiveWorkbook;

                if (application == null)
                    return;

                SaveWorkbook(application, filePath);
            }
        }

        /// <summary>
        /// Never starts Excel; closes the target or else the active workbook, and does nothing when
        /// neither exists.
        /// </summary>
        public void CloseWorkbook()
        {
            lock (_globalExcelLock)
            {
                var workbook = GetTargetWorkbook(false, true);
                if (workbook == null)
                    workbook = GetExcelApplication(false)?.ActiveWorkbook;

                if (workbook != null)
                    workbook.Close();
            }
        }


        /// <summary>
        /// ClearContents removes values and formulas but keeps formatting; the sheet is unprotected
        /// around it and reprotected in finally.
        /// </summary>
        public void ClearCellRange(string cellRange)
        {
            lock (_globalExcelLock)
            {
                Worksheet workSheet = GetTargetWorksheet(true, true, null);

                // Unlock sheet, if protected.
                EnsureUnlocked(workSheet);

                try
                {
                    Range range = workSheet.Range[cellRange];
                    range.ClearContents();
                }
                finally
                {
                    EnsureLocked(workSheet);
                }
            }
        }

        /// <summary>
        /// Prints the command-sequence target sheet; a null printer name is passed as it is.
        /// </summary>
        public void Print(string printerName = null)
        {
            lock (_globalExcelLock)
            {
                Worksheet workSheet = GetTargetWorksheet(true, true);
                workSheet.PrintOutEx(ActivePrinter: printerName);
            }
        }

        // The configured password locks the sheet; without one, a secure password generated at runtime
        private static string _runtimePassword;

        /// <summary>
        /// One static runtime password is shared by all instances whenever no password is
        /// configured.
        /// </summary>
        private string SheetPassword => string.IsNullOrEmpty(Configuration.SheetProtectionPassword) ? GetRuntimePassword() : Configuration.SheetProtectionPassword;

        /// <summary>
        /// Does nothing unless SheetProtection is on; failures are logged and processing continues.
        /// </summary>
        private void EnsureUnlocked(Worksheet sheet)
        {
            if (!Configuration.SheetProtection)
                return;

            try
            {
                var pw = SheetPassword;
                sheet.Unprotect(pw);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not unlock Excel sheet: " + ex.FlatMessage());
            }
        }

        /// <summary>
        /// Protects first and then sets EnableSelection, because Excel applies that setting only to
        /// protected sheets; this stops users from selecting cells. Failures are only logged.
        /// </summary>
        private void EnsureLocked(Worksheet sheet)
        {
            if (!Configuration.SheetProtection)
                return;

            try
            {
                var pw = SheetPassword;
                sheet.Protect(pw);
                sheet.EnableSelection = XlEnableSelection.xlNoSelection;
            }
            catch (Exception ex)
            {
                _logger.Error("Could not lock Excel sheet: " + ex.FlatMessage());
            }
        }


        /// <summary>
        /// Runs at most once every two seconds; the first call always runs, since the stored time
        /// starts at its default. Example: packages at 0s, 1s and 2.5s run passes at 0s and 2.5s,
        /// so the 1s write is not auto-saved until the 2.5s pass. The minimized state is sampled on
        /// every call.
        /// </summary>
        private void EnsureContentDisplayAndAutoSaveInExcel(Worksheet sheet)
        {
            if (DateTime.Now - _lastRefreshedTime > TimeSpan.FromSeconds(2))
            {
                // refresh the worksheet to show calculated values for measurments list as an enterprise package is sent
                try
                {
                    if (isOnlineFile)
                    {
                        Workbook wb = GetTargetWorkbook(false);
                        // Taken before RefreshAll: a target sheet that is not the active sheet
                        // needs an explicit recalculation.
                        bool needsCalc = sheet.Name != sheet.Application.ActiveSheet.Name;

                        wb.RefreshAll();
                        // Recalculates also after Excel was minimized and is now restored, then
                        // clears the flag.
                        if (needsCalc || (isExcelMinimised && sheet.Application.WindowState != XlWindowState.xlMinimized))
                        {
                            sheet.Application.Calculate();
                            isExcelMinimised = false;
                        }
                    }
                }

                catch (Exception ex)
                {
                    _logger.Error("Issue in screen updating the Excel:" + ex.FlatMessage());
                }

                try
            { 
                    if (Configuration.AutoSaveAfterPackage)
                    {
                        // SaveWorkbook(null) resolves the target workbook, re-entering the lock
                        // already held, and saves it in place.
                        SaveWorkbook(null);
                    }
                }
            catch (Exception ex)
            {
                _logger.Error("Issue in saving the Excel:" + ex.FlatMessage());
            }
                _lastRefreshedTime = DateTime.Now;
            }

            // Once set, the flag is cleared only by the recalculation above.
            if (!isExcelMinimised)
            {
                isExcelMinimised = sheet.Application.WindowState == XlWindowState.xlMinimized;
            }
        }

        /// <summary>
        /// Four characters from the required classes come first, then random allowed characters up
        /// to length, then all are shuffled by sorting on random keys. A length below 4 still
        /// returns those 4 characters; GetRuntimePassword asks for 20, which gives 4 required plus
        /// 16 random.
        /// </summary>
        public static string GenerateSecurePassword(int length = 16)
        {
            const string AllowedChars =
                "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!@#$%^&*()-_=+[]{}|;:,.<>?/~";

            StringBuilder password = new StringBuilder();

            // Ensure the password has at least one uppercase letter, one lowercase letter, one digit, and one special character
            password.Append(GetRandomChar("ABCDEFGHIJKLMNOPQRSTUVWXYZ")); // At least one uppercase letter
            password.Append(GetRandomChar("abcdefghijklmnopqrstuvwxyz")); // At least one lowercase letter
            password.Append(GetRandomChar("0123456789")); // At least one digit
            password.Append(GetRandomChar("!@#$%^&*()-_=+[]{}|;:,.<>?/~")); // At least one special character

            // Fill the remaining characters with random allowed characters
            while (password.Length < length)
            {
                password.Append(GetRandomChar(AllowedChars));
            }

            // Shuffle the password to avoid predictable sequences (like "Aa1!")
            return new string(password.ToString().OrderBy(_ => GetRandomInt()).ToArray());
        }

        /// <summary>
        /// Lives only in static memory, so a new process generates a different password than the
        /// one a sheet was protected with earlier.
        /// </summary>
        private static string GetRuntimePassword()
        {
            // Generated once and reused, so the sheet can be protected and
            // unprotected multiple times during the session.
            if (string.IsNullOrEmpty(_runtimePassword))
                _runtimePassword = GenerateSecurePassword(20);
            return _runtimePassword;
        }

        // Helper to get a random character from the string
        private static char GetRandomChar(string chars)
        {
            byte[] bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
                int randomIndex = BitConverter.ToInt32(bytes, 0) & int.MaxValue;
                return chars[randomIndex % chars.Length];
            }
        }

        // Helper to get a random integer (used for shuffling)
        private static int GetRandomInt()
        {
            byte[] bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
                return BitConverter.ToInt32(bytes, 0) & int.MaxValue;
            }
        }
    }
}
