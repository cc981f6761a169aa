// Stands in for the Excel host program as Microsoft.Office.Interop.Excel reaches it (Application,
// ApplicationClass, Workbooks and the Xl* enums), which is not served here and needs Excel on
// Windows. Only the members 012 ExcelOutputPort calls. Application is declared as the interop
// declares it (a COM interface whose coclass `new Application()` creates); here the coclass is a
// plain object that keeps the open workbooks in memory, read and written as .xlsx files with
// ClosedXML (see Workbook.cs). Visible and WindowState are flags, as there is no window.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        bool Visible { get; set; }
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        Worksheet ActiveSheet { get; }
        object Selection { get; }
        XlWindowState WindowState { get; set; }
        void Calculate();
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass() { Workbooks = new Workbooks(this); }

        public bool Visible { get; set; }
        public Workbooks Workbooks { get; }
        /// <summary>The workbook opened, added or activated last and not closed since.</summary>
        public Workbook ActiveWorkbook { get; internal set; }
        public Worksheet ActiveSheet => ActiveWorkbook?.ActiveSheet;
        /// <summary>The range selected last on the active sheet (its first cell until one is selected).</summary>
        public object Selection => ActiveSheet?.Selection;
        public XlWindowState WindowState { get; set; } = XlWindowState.xlNormal;

        public void Calculate()
        {
            foreach (Workbook wb in Workbooks) wb.Book.RecalculateAllFormulas();
        }
    }

    public class Workbooks : IEnumerable
    {
        private readonly ApplicationClass _application;
        private readonly List<Workbook> _books = new List<Workbook>();
        private int _added;

        internal Workbooks(ApplicationClass application) { _application = application; }

        public int Count => _books.Count;

        /// <summary>Opens the .xlsx file; FullName is its full path.</summary>
        public Workbook Open(string Filename)
        {
            var path = Path.GetFullPath(Filename);
            return Opened(new Workbook(_application, new XLWorkbook(path), path));
        }

        /// <summary>A new unsaved workbook ("Book1", ...): a copy of the template file when one is given, else one empty sheet.</summary>
        public Workbook Add(object Template = null)
        {
            var book = Template is string template ? new XLWorkbook(template) : new XLWorkbook();
            if (book.Worksheets.Count == 0) book.AddWorksheet("Sheet1");
            return Opened(new Workbook(_application, book, "Book" + ++_added));
        }

        private Workbook Opened(Workbook workbook)
        {
            _books.Add(workbook);
            _application.ActiveWorkbook = workbook;
            return workbook;
        }

        internal void Remove(Workbook workbook)
        {
            _books.Remove(workbook);
            if (_application.ActiveWorkbook == workbook) _application.ActiveWorkbook = _books.LastOrDefault();
        }

        public IEnumerator GetEnumerator() => _books.ToList().GetEnumerator();
    }

    public enum XlWindowState { xlMaximized = -4137, xlMinimized = -4140, xlNormal = -4143 }
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }
    public enum XlFileFormat { xlOpenXMLWorkbook = 51, xlOpenXMLWorkbookMacroEnabled = 52 }
    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }
    public enum XlEnableSelection { xlNoRestrictions = 0, xlUnlockedCells = 1, xlNoSelection = -4142 }
}
