/*
 * Grid cell that edits double values through the grid's UnitNumericUpDown editor, limited by a
 * step, a minimum and a maximum. It can also supply a default value for new rows.
 */
using System;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    public class DoubleNumericUpDownGridCell : UnitNumericUpDownGridCell
    {
        private double _min;
        private double _max;
        private double _increment;
        private double? _defaultValue;

        public DoubleNumericUpDownGridCell() { }
        public DoubleNumericUpDownGridCell(double increment, double min, double max, double defaultValue)
        {
            Increment = increment;
            Min = min;
            Max = max;
            _defaultValue = defaultValue;
        }

        public override object Clone()
        {
            // Every setting is copied onto the base clone, so cells copied from this one keep the
            // same step, range and default.
            var result = base.Clone() as DoubleNumericUpDownGridCell;
            result.Increment = Increment;
            result.Min = Min;
            result.Max = Max;
            result._defaultValue = _defaultValue;
            return result;
        }

        public double Min { get { return _min; } set { _min = value; } }
        public double Max { get { return _max; } set { _max = value; } }
        public double Increment { get { return _increment; } set { _increment = value; } }

        public override object DefaultNewRowValue
        {
            // A cell made with the parameterless constructor has no default, so the base value is
            // used.
            get { return _defaultValue.HasValue ? (object)_defaultValue.Value : base.DefaultNewRowValue; }
        }


        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // The grid's editing control is given a converter built from this cell's current
            // settings each time editing starts.
            var UNUD = DataGridView.EditingControl as UnitNumericUpDown;
            UNUD.Converter = new DoubleUNUDConverter(Increment, Min, Max);
            // Empty text is stored as negative infinity, and a null value shows as empty text.
            dataGridViewCellStyle.DataSourceNullValue = double.NegativeInfinity;
            dataGridViewCellStyle.NullValue = "";
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        }

        public override Type ValueType { get { return typeof(double); } }
        public override Type FormattedValueType { get { return typeof(string); } }
    }
}
