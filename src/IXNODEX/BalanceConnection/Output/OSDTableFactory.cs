/*
 * Declares the kinds of OSD display and the available OSD X-axis types.
 */
using System.Windows.Forms;


namespace IXNODEX.BalanceConnection.Output
{
    public enum OSDTypes { Label, Tabular, Chart, Log, Histogram };
    public enum OSDXAxisType { CurrentTime, RunTimeInDays, RunTimeInHours};
}
