using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// One target of a fill-cell-ranges output: the cell or column range (e.g. "B2:B20") whose
    /// first free cell takes the pattern's text, or with AllowOverwrite the next cell in turn.
    /// </summary>
    [Serializable]
    public class ExcelCellSpec
    {
        public string TargetCellRange { get; set; }

        public string OutputPatternString { get; set; }

        public bool AllowOverwrite { get; set; }

        /// <summary>The pattern of OutputPatternString; null when none is set (the raw data).</summary>
        public OutputPattern OutputPattern => OutputPatternString == null ? null : new OutputPattern(OutputPatternString, false, false);
    }
}
