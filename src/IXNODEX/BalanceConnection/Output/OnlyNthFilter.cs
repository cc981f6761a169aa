using IXNODEX.BalanceConnection.Output.Properties;

namespace IXNODEX.BalanceConnection.Output
{
    public class OnlyNthFilterConfiguration : OutputConfiguration
    {
        private int _n;
        public int N
        {
            get { return _n; }
            set { SetProperty(ref _n, value, nameof(N)); }
        }
    }

    /// <summary>
    /// Passes on only every Nth package (the Nth, the 2Nth, ...) and holds back the others;
    /// parsed and raw packages are counted apart. N of 1 or less passes all.
    /// </summary>
    public class OnlyNthFilter : BaseOutputFilter<OnlyNthFilterConfiguration>
    {
        public int N { get; set; }
        protected int _countParsed;
        protected int _countRaw;

        public OnlyNthFilter()
        {
            N = 1;
        }

        public OnlyNthFilter(int n)
        {
            N = n;
        }

        public override string Description => string.Format(Resources.FilterOnlyEveryX0th, N);

        protected override Result ProcessFilterInternal(PipelinePackage package)
        {
            if (N <= 1)
                return Result.Success();

            int count = package.IsParsed ? ++_countParsed : ++_countRaw;
            if (count % N != 0)
                package.Dismiss = true;
            return Result.Success();
        }

        protected override void FillConfigurationInternal(OnlyNthFilterConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.N = N;
        }

        protected override void InitInternal(OnlyNthFilterConfiguration cfg)
        {
            N = cfg.N;
            _countParsed = 0;
            _countRaw = 0;
        }
    }
}
