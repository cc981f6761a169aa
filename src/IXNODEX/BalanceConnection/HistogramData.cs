/*
 * Collects measured values and counts them into equal-width bins starting at the smallest value.
 * Add records a value and increments its bin; a value outside the current range triggers Rebucket,
 * which recomputes range, width and bin count from all stored values and refills every bin. A
 * BinSize of zero picks the width automatically as a power of ten, and any other value fixes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection
{
    public class HistogramData
    {
        public const int MaxBinCount = 500;
        public const int DefaultBinCount = 50;

        List<double> _dataValues;
        double _binSize = 0;

        public IEnumerable<double> DataValues { get { return _dataValues; } }
        /// <summary>
        /// Null until the first Rebucket, which happens when BinSize is set or when an Add doesn't
        /// fit.
        /// </summary>
        public int[] Bins { get; private set; }
        public int BinCount { get; private set; }
        public double Min { get; private set; }
        public double Max { get; private set; }
        public double CurrentBinSize { get; private set; }

        public double BinSize
        {
            get { return _binSize; }
            set
            {
                _binSize = value;
                Rebucket();
            }
        }

        public HistogramData()
        {
            _dataValues = new List<double>();
        }

        private void Rebucket()
        {
            CalculateMinMaxBins();
            Bins = new int[BinCount];
            foreach ( double val in _dataValues )
                FillIn(val, true);
        }

        private void CalculateMinMaxBins()
        {
            if ( _dataValues.Count == 0 )
            {
                Min = 0;
                Max = CurrentBinSize - double.Epsilon;
                if ( Max < Min ) Max = Min;
            }
            else
            {
                Min = DataValues.Min();
                Max = DataValues.Max();
            }
            // Automatic width is the range over DefaultBinCount, truncated to a power of ten: a
            // range of 30 gives 0.6, Log10 of about -0.22 truncates to 0, so the width is 1 and
            // the count is (int)(30 / 1) + 1 = 31 bins.
            if ( Math.Abs(BinSize) < double.Epsilon )
                CurrentBinSize = (Math.Pow(10, (int)Math.Log10((Max - Min) / DefaultBinCount)));
            else
                CurrentBinSize = BinSize;
            // The +1 keeps Max itself inside the last bin, and MaxBinCount caps the count; a width
            // at or below epsilon falls back to one bin.
            if ( CurrentBinSize <= double.Epsilon ) BinCount = 1;
            else BinCount = Math.Min(MaxBinCount, (int)((Max - Min) / CurrentBinSize) + 1);
        }

        public int Add(double val)
        {
            _dataValues.Add(val);
            return FillIn(val, false);
        }

        private int FillIn(double val, bool fromRebucketing)
        {
            int binIndex = CalculateBinIndex(val);
            if ( binIndex < 0 || binIndex >= BinCount )
            {
                // The caller gets -1 even though the value is counted after rebucketing; inside
                // Rebucket a value that still doesn't fit is left uncounted instead of recursing.
                if ( !fromRebucketing ) Rebucket();
                return -1;
            }
            Bins[binIndex] += 1;
            return binIndex;
        }

        private int CalculateBinIndex(double val)
        {
            // Flooring gives a value below Min a negative index, so it triggers a rebucket; a
            // width at or below epsilon means a single bin covering Min to Max.
            if ( CurrentBinSize <= double.Epsilon ) return ( val >= Min && val <= Max ) ? 0 : -1;
            return (int)Math.Floor((val - Min) / CurrentBinSize);
        }

        public double GetBinMin(int binIndex)
        {
            return Min + (binIndex * CurrentBinSize);
        }
    }
}
