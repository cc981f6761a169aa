using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXNODEX.BalanceConnection.Output.Properties;

namespace IXNODEX.BalanceConnection.Output
{
    public class TimeSyncOutputFilterConfiguration : OutputConfiguration
    {
        private int _ms;
        public int Ms
        {
            get { return _ms; }
            set { SetProperty(ref _ms, value, nameof(Ms)); }
        }
    }

    /// <summary>
    /// Joins the parsed packages of its sources that come within Ms milliseconds of the first one
    /// into one package, a row for tabular outputs: the first package's variables keep their
    /// names, a later package's variable whose name is taken gets the package's place in the row
    /// appended (weight, weight2, ...), and pcdate and pctime are taken from the first package only
    /// (time synced). The row is passed on when the time is up, or at once when a package comes
    /// from a source that is already in the row, which then starts the next row. Raw packages pass
    /// unchanged.
    /// </summary>
    public class TimeSyncOutputFilter : BaseOutputFilter<TimeSyncOutputFilterConfiguration>
    {
        public int Ms { get; set; }

        private readonly object _rowLock = new object();
        private readonly List<PipelinePackage> _row = new List<PipelinePackage>();
        private Timer _timer;

        public TimeSyncOutputFilter() : this(2000)
        {
        }

        public TimeSyncOutputFilter(int ms)
        {
            Ms = ms;
            _timer = new Timer(_ => Flush());
        }

        public override string Description => string.Format(Resources.FilterTimeSyncX0Ms, Ms);

        protected override Result ProcessFilterInternal(PipelinePackage package)
        {
            if (!package.IsParsed)
                return Result.Success();

            package.Dismiss = true;
            bool startsRow;
            lock (_rowLock)
            {
                if (_row.Any(p => p.Source != null && p.Source == package.Source))
                    Flush();
                startsRow = _row.Count == 0;
                _row.Add(package);
            }
            if (startsRow)
                _timer.Change(Math.Max(Ms, 0), Timeout.Infinite);
            return Result.Success();
        }

        /// <summary>
        /// Passes on the row gathered so far, if any, as one package.
        /// </summary>
        public void Flush()
        {
            PipelinePackage joined;
            lock (_rowLock)
            {
                if (_row.Count == 0)
                    return;
                joined = Join(_row);
                _row.Clear();
            }
            SendPackageToSinks(joined);
        }

        private PipelinePackage Join(List<PipelinePackage> row)
        {
            var data = row[0].Data.Clone();
            for (int i = 1; i < row.Count; i++)
            {
                foreach (var variable in row[i].Data.GlobalGroup.Variables.ToList())
                {
                    if (variable.IsTimeSyncSameVariable)
                        continue;
                    var name = data.GlobalGroup.Variables[variable.Name] == null ? variable.Name : variable.Name + (i + 1);
                    data.GlobalGroup.AddVariable(name, variable.Value, variable.Source);
                }
            }
            var package = new PipelinePackage(this, data);
            package.CreationDate = row[0].CreationDate;
            return package;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer?.Dispose();
            base.Dispose(disposing);
        }

        protected override void FillConfigurationInternal(TimeSyncOutputFilterConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.Ms = Ms;
        }

        protected override void InitInternal(TimeSyncOutputFilterConfiguration cfg)
        {
            Ms = cfg.Ms;
        }
    }
}
