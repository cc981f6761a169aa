using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// One column of a spreadsheet table output: its offset from the start column (Index) and the
    /// pattern that gives its cell for a package. The settings grid edits the pattern as text.
    /// </summary>
    [Serializable]
    public class ExcelTableColumn
    {
        public int Index { get; set; }

        public string OutputPatternString { get; set; }

        /// <summary>The pattern of OutputPatternString; null when none is set (the raw data).</summary>
        public OutputPattern OutputPattern => OutputPatternString == null ? null : new OutputPattern(OutputPatternString, false, false);
    }
}
