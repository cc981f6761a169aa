/*
 * Lists the ways output can be placed in Excel; NotSet is the zero value, so unset fields default
 * to it.
 */
using log4net;
using IXNODEX.BalanceConnection.OutputPatterns;

namespace IXNODEX.BalanceConnection.Output
{
    public enum ExcelOutputModes
    {
        NotSet,
        Tabular,
        FillCellRanges,
        SplitTextIntoCells,
        ActiveCell
    }
}
