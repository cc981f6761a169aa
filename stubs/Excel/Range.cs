// Stands in for Microsoft.Office.Interop.Excel Range of the Excel host (see Application.cs): a block
// of cells of a Worksheet stand-in, from row/column (1-based) to row/column. Only the members
// 012 ExcelOutputPort calls. Values are those of the ClosedXML cells: an empty cell reads null, a
// number a double; a text that reads as a number is stored as one, as Excel does.
using System;
using System.Collections;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Range : IEnumerable
    {
        private readonly Worksheet _sheet;
        private readonly int _row1, _column1, _row2, _column2;

        internal Range(Worksheet sheet, int row1, int column1, int row2, int column2)
        {
            _sheet = sheet;
            _row1 = row1; _column1 = column1; _row2 = row2; _column2 = column2;
        }

        public int Row => _row1;
        public int Column => _column1;
        public int Count => (_row2 - _row1 + 1) * (_column2 - _column1 + 1);
        public Range Cells => this;

        /// <summary>Cells[row, column] from this range's first cell (1, 1); Cells[n, Missing] the n-th cell, row by row.</summary>
        public Range this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = Convert.ToInt32(RowIndex);
                if (ColumnIndex == null || ColumnIndex == Type.Missing)
                {
                    int width = _column2 - _column1 + 1;
                    return Cell(_row1 + (row - 1) / width, _column1 + (row - 1) % width);
                }
                return Cell(_row1 + row - 1, _column1 + Convert.ToInt32(ColumnIndex) - 1);
            }
        }

        /// <summary>The value of the first cell; setting it sets every cell of the range.</summary>
        public object Value
        {
            get
            {
                var cell = _sheet.Sheet.Cell(_row1, _column1);
                return cell.IsEmpty() ? null : cell.Value;
            }
            set
            {
                EnsureChangeable();
                _sheet.Sheet.Range(_row1, _column1, _row2, _column2).Value = value;
            }
        }

        /// <summary>Address[RowAbsolute, ColumnAbsolute, ReferenceStyle]: "$A$1" or "$A$1:$C$4" (A1 style).</summary>
        public AddressText Address => new AddressText(this);

        public void Select()
        {
            _sheet.Activate();
            _sheet.Selection = this;
        }

        public void ClearContents()
        {
            EnsureChangeable();
            _sheet.Sheet.Range(_row1, _column1, _row2, _column2).Clear(XLClearOptions.Contents);
        }

        public IEnumerator GetEnumerator()
        {
            for (int row = _row1; row <= _row2; row++)
                for (int column = _column1; column <= _column2; column++)
                    yield return Cell(row, column);
        }

        private Range Cell(int row, int column) => new Range(_sheet, row, column, row, column);

        private void EnsureChangeable()
        {
            if (_sheet.Sheet.IsProtected) throw new InvalidOperationException("The cell is on a protected sheet.");
        }

        public class AddressText
        {
            private readonly Range _range;

            internal AddressText(Range range) { _range = range; }

            public string this[object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1]
            {
                get
                {
                    string rowMark = RowAbsolute is bool r && !r ? "" : "$", columnMark = ColumnAbsolute is bool c && !c ? "" : "$";
                    string first = columnMark + XLHelper.GetColumnLetterFromNumber(_range._column1) + rowMark + _range._row1;
                    return _range.Count == 1 ? first
                        : first + ":" + columnMark + XLHelper.GetColumnLetterFromNumber(_range._column2) + rowMark + _range._row2;
                }
            }
        }
    }
}
