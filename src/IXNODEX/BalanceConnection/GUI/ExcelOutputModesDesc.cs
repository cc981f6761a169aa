using System.Text.RegularExpressions;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// An output mode of the spreadsheet outputs as the mode combo boxes list it: the mode and its
    /// name in words ("FillCellRanges" shows "Fill cell ranges").
    /// </summary>
    public class ExcelOutputModesDesc
    {
        public ExcelOutputModesDesc(ExcelOutputModes mode)
        {
            Mode = mode;
        }

        public ExcelOutputModes Mode { get; }

        public override string ToString() => Regex.Replace(Mode.ToString(), "(?<=[a-z])([A-Z])", m => " " + m.Value.ToLowerInvariant());
    }
}
