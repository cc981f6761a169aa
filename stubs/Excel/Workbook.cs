// Stands in for Microsoft.Office.Interop.Excel Workbook, Worksheets and Worksheet of the Excel host
// (see Application.cs): only the members 012 ExcelOutputPort calls. The cells are those of a
// ClosedXML workbook in memory; Save/SaveAs write it as an .xlsx file. Sheet protection is
// ClosedXML's (saved with the file); a protected sheet refuses cell changes, as Excel does.
// RefreshAll has no external data connections to refresh. PrintOutEx hands the sheet's used cells,
// one tab-separated line per row, to the print spooler (`lp`).
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbook
    {
        internal readonly XLWorkbook Book;

        internal Workbook(ApplicationClass application, XLWorkbook book, string fullName)
        {
            Application = application;
            Book = book;
            FullName = fullName;
            Worksheets = new Worksheets(this);
            ActiveSheet = (Worksheet)Worksheets[1];
        }

        public Application Application { get; }
        /// <summary>The full path of the file, or "BookN" while it was never saved.</summary>
        public string FullName { get; private set; }
        public Worksheets Worksheets { get; }
        public Worksheet ActiveSheet { get; internal set; }

        public void Save()
        {
            if (!Path.IsPathRooted(FullName)) throw new InvalidOperationException(FullName + " was never saved; use SaveAs.");
            Book.SaveAs(FullName);
        }

        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            var path = Path.GetFullPath((string)Filename);
            Book.SaveAs(path);
            FullName = path;
        }

        /// <summary>Closes the workbook without saving it.</summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            ((ApplicationClass)Application).Workbooks.Remove(this);
        }

        public void RefreshAll() { }
    }

    public class Worksheets : IEnumerable
    {
        private readonly Workbook _workbook;
        private readonly Worksheet[] _sheets;

        internal Worksheets(Workbook workbook)
        {
            _workbook = workbook;
            _sheets = workbook.Book.Worksheets.Select(s => new Worksheet(workbook, s)).ToArray();
        }

        public int Count => _sheets.Length;

        /// <summary>The sheet of that number (from 1) or name.</summary>
        public object this[object Index] => Index is string name
            ? _sheets.First(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
            : _sheets[Convert.ToInt32(Index) - 1];

        public IEnumerator GetEnumerator() => _sheets.GetEnumerator();
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet Sheet;
        private readonly Workbook _workbook;

        internal Worksheet(Workbook workbook, IXLWorksheet sheet)
        {
            _workbook = workbook;
            Sheet = sheet;
            Selection = new Range(this, 1, 1, 1, 1);
        }

        public string Name => Sheet.Name;
        public Application Application => _workbook.Application;
        /// <summary>All cells of the sheet; Cells[row, column] is one cell (from 1).</summary>
        public Range Cells => new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber);
        /// <summary>Range["B2"], Range["$A$1:$C$4"]: the cells of an A1 address or a defined name.</summary>
        public SheetRanges Range => new SheetRanges(this);
        internal Range Selection { get; set; }
        public XlEnableSelection EnableSelection { get; set; }

        public void Activate()
        {
            _workbook.ActiveSheet = this;
            ((ApplicationClass)Application).ActiveWorkbook = _workbook;
        }

        public void Protect(object Password = null) => Sheet.Protect(Password as string);

        /// <summary>Throws on a wrong password, as Excel does.</summary>
        public void Unprotect(object Password = null) => Sheet.Unprotect(Password as string);

        public void PrintOutEx(object From = null, object To = null, object Copies = null, object Preview = null, object ActivePrinter = null)
        {
            var rows = Sheet.RangeUsed()?.Rows().Select(r => string.Join("\t", r.Cells().Select(c => c.GetFormattedString()))) ?? Enumerable.Empty<string>();
            var start = new ProcessStartInfo("lp", ActivePrinter is string printer ? "-d \"" + printer + "\"" : "") { UseShellExecute = false, RedirectStandardInput = true };
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(string.Join("\n", rows) + "\n");
                process.StandardInput.Close();
                process.WaitForExit();
                if (process.ExitCode != 0) throw new InvalidOperationException("lp failed with " + process.ExitCode);
            }
        }
    }

    public class SheetRanges
    {
        private readonly Worksheet _sheet;

        internal SheetRanges(Worksheet sheet) { _sheet = sheet; }

        public Range this[object Cell1]
        {
            get
            {
                var address = _sheet.Sheet.Range((string)Cell1).RangeAddress;
                return new Range(_sheet, address.FirstAddress.RowNumber, address.FirstAddress.ColumnNumber,
                    address.LastAddress.RowNumber, address.LastAddress.ColumnNumber);
            }
        }
    }
}
