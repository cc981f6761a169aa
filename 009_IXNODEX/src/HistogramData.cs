using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
	public class HistogramData
	{
		public const int MaxBinCount = 500;
		public const int DefaultBinCount = 50;

		List<double> _dataValues;

		public IEnumerable<double> DataValues => _dataValues;

		public int[] Bins { get; private set; }
		public int BinCount { get; private set; }

		public double Min { get; private set; }
		public double Max { get; private set; }
		public double CurrentBinSize { get; private set; }

		double _binSize;
		public double BinSize
		{
			get
			{
				return _binSize;
			}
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

		/// <summary>
		/// Rebucket means: Recalculate entire histogram.
		/// This happens when BinSize changes, or when a data value is encountered
		/// which is out of the recent Min&Max range.
		/// </summary>
		private void Rebucket()
		{
			CalculateMinMaxBins();

			Bins = new int[BinCount];

			foreach (double val in _dataValues)
				FillIn(val, fromRebucketing: true);
		}

		private void CalculateMinMaxBins()
		{
			if (_dataValues.Count == 0)
			{
				Min = 0.0;
				Max = CurrentBinSize - double.Epsilon;

				if (Max < Min)
					Max = Min;
			}
			else
			{
				Min = DataValues.Min();
				Max = DataValues.Max();
			}

			if (System.Math.Abs(BinSize) < double.Epsilon)
				CurrentBinSize = System.Math.Pow(10, (int)System.Math.Log10((Max - Min) / DefaultBinCount));
			else
				CurrentBinSize = BinSize;
			
			if (CurrentBinSize <= double.Epsilon)
				BinCount = 1;
			else
				BinCount = System.Math.Min(MaxBinCount, (int)((Max - Min) / CurrentBinSize) + 1);
		}

		/// <summary>
		/// Returns the BinIndex in which the val should be counted.
		/// If returns -1 then the val isn't in bucket range.
		/// </summary>
		public int Add(double val)
		{
			_dataValues.Add(val);

			return FillIn(val, fromRebucketing: false);
		}

		int FillIn(double val, bool fromRebucketing)
		{
			int binIndex = CalculateBinIndex(val);

			if (binIndex < 0 || binIndex >= BinCount)
			{
				if (!fromRebucketing)
					Rebucket();

				return -1;
			}
			else
			{
				Bins[binIndex]++;
				return binIndex;
			}
		}

		private int CalculateBinIndex(double val)
		{
			if (CurrentBinSize <= double.Epsilon)
				return val == Min ? 0 : -1;

			return (int)System.Math.Floor((val - Min) / CurrentBinSize);
		}

		public double GetBinMin(int binIndex)
		{
			return Min + binIndex * CurrentBinSize;
		}
	}
}
