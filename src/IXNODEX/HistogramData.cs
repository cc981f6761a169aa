/*
 * Keeps every added value and a histogram of counts over equal-width bins starting at the smallest
 * value. Add stores a value and counts it in its bin. When the value falls outside the current
 * bins, Rebucket recomputes Min, Max, bin width and BinCount from all stored values and refills
 * the bins from scratch. Setting BinSize also rebuckets; a zero BinSize lets the width follow the
 * data range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace IXNODEX
{
  public class HistogramData
  {
    private List<double> _dataValues;
    /// <summary>
    /// Exposes the live list rather than a snapshot, so enumerating it later also sees values added
    /// since.
    /// </summary>
    public System.Collections.Generic.IEnumerable<double> DataValues
    {
      get { return _dataValues; }
    }
    public int[] Bins { get; private set; }
    public int BinCount { get; private set; }
    /// <summary>
    /// lower limit of values of the Bins
    /// </summary>
    public double Min { get; private set; }
    /// <summary>
    /// upper limit of the values of the Bins
    /// </summary>
    public double Max { get; private set; }
    /// <summary>
    /// the size of a bin as calculated from the dataValues and DefaultBinCount
    /// </summary>
    public double CurrentBinSize { get; private set; }
    private double _binSize = 0.0;
    /// <summary>
    /// the size of a bin
    /// </summary>
    public double BinSize
    {
      get { return _binSize; }
      set { _binSize = value;  Rebucket(); }
    }

    /// <summary>
    /// the maximum bin count for performance reasons.
    /// </summary>
    public const int MaxBinCount = 500;
    /// <summary>
    /// the number of bins used to derive the bin size when it is not set manually
    /// </summary>
    public const int DefaultBinCount = 50;

    public HistogramData()
    {
      _dataValues = new List<double>();
    }

    #region buckets
    private void Rebucket()
    {
      CalculateMinMaxBins();

      Bins = new int[BinCount];
      foreach (var dataVal in _dataValues)
        FillIn(dataVal, true);
    }

    private void CalculateMinMaxBins()
    {
      if (_dataValues.Count == 0)
      {
        //default
        Min = 0;
        Max = CurrentBinSize - double.Epsilon;
        if (Max < Min)
          Max = Min;
      }
      else
      {
        Min = DataValues.Min();
        Max = DataValues.Max();
      }

      // if not manually set
      if (Math.Abs(BinSize) < double.Epsilon)
        CurrentBinSize = Math.Pow(10, (int)(Math.Log10((Max - Min) / DefaultBinCount)));
      else
        CurrentBinSize = BinSize;

      // With automatic width, values 0 to 1000 give 1000/50 = 20, whose log10 of 1.30 truncates to
      // 1, so the width is 10 and there are (int)(1000/10)+1 = 101 bins. BinCount is capped at
      // 500, and values beyond the capped last bin stay uncounted.
      if (CurrentBinSize <= double.Epsilon)
        BinCount = 1;
      else         
        BinCount = Math.Min(MaxBinCount, (int)((Max - Min) / CurrentBinSize) + 1);
    }

    public int Add(double val)
    {
      _dataValues.Add(val);
      // Before the first rebucket BinCount is 0, so the first value always triggers one. After a
      // rebucket this returns -1 even though the value has been counted in the new bins.
      return FillIn(val, false);
    }

    private int FillIn(double val, bool fromRebucketing)
    {
      var index = CalculateBinIndex(val);
      if (index < 0 || index >= BinCount)
      {
        if (!fromRebucketing)
          Rebucket();

        return -1;
      }
      Bins[index]++;
      return index;
    }

    private int CalculateBinIndex(double val)
    {
      if (CurrentBinSize <= double.Epsilon)
        return val == Min ? 0 : -1;
      return (int)Math.Floor((val - Min) / CurrentBinSize);
    }

    public double GetBinMin(int binIndex)
    {
      return Min + binIndex * CurrentBinSize;
    }

    /// <summary>
    /// Takes a bin's start as returned by GetBinMin, not a bin index.
    /// </summary>
    public double GetBinMax(double binStart)
    {
      return binStart + CurrentBinSize;
    }
    #endregion

    public HistogramData DeepClone()
    {
      var c = (HistogramData)this.MemberwiseClone();
      // The value list and bin array are copied, so adding to the clone leaves this instance
      // unchanged.
      c._dataValues = new List<double>(_dataValues);
      if (Bins != null)
        c.Bins = (int[])Bins.Clone();
      return c;
    }
  }
}
