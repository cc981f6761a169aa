using Microsoft.Office.Interop.Excel;
using IXNODEX.BalanceConnection.Non_Output_UI;
using log4net;
using IXNODEX.Collections;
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
