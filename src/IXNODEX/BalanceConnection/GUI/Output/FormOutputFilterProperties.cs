/*
 * The settings of one filter, opened from the outputs list: the common settings of
 * FormOutputProperties (name, enabled, sources) and the settings control of the filter's kind
 * (StabilityFilterSettings, ValueFilterSettings); the filters without one yet show their one
 * number (every T ms and time sync: the time in ms; only every Nth: N).
 */
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class FormOutputFilterProperties : FormOutputProperties
    {
        private readonly IOutputFilter _filter;
        private readonly NumericUpDown nudValue = new NumericUpDown { Name = "nudValue", Minimum = 1, Maximum = 86400000, Dock = DockStyle.Fill };

        public FormOutputFilterProperties(Coordinator coordinator, IOutputFilter filter)
            : base(coordinator, filter, SettingsControlFor(filter))
        {
            _filter = filter;
            if (filter is EveryTMsFilter everyTMs) AddNumberRow("Time (ms)", everyTMs.Ms);
            else if (filter is TimeSyncOutputFilter timeSync) AddNumberRow("Time (ms)", timeSync.Ms);
            else if (filter is OnlyNthFilter onlyNth) AddNumberRow("Every Nth package, N", onlyNth.N);
            AddSettingsControl();
        }

        public override string Title => "Filter: " + _filter.Description;

        private static BCUserControl SettingsControlFor(IOutputFilter filter)
        {
            if (filter is StabilityFilter stabilityFilter) return new StabilityFilterSettings(stabilityFilter);
            if (filter is ValueFilter valueFilter) return new ValueFilterSettings(valueFilter);
            return null;
        }

        private void AddNumberRow(string label, int value)
        {
            nudValue.Value = System.Math.Max(nudValue.Minimum, System.Math.Min(nudValue.Maximum, value));
            AddRow(label, nudValue);
        }

        public override void Commit()
        {
            base.Commit();
            if (_filter is EveryTMsFilter everyTMs) everyTMs.Ms = (int)nudValue.Value;
            else if (_filter is TimeSyncOutputFilter timeSync) timeSync.Ms = (int)nudValue.Value;
            else if (_filter is OnlyNthFilter onlyNth) onlyNth.N = (int)nudValue.Value;
        }
    }
}
