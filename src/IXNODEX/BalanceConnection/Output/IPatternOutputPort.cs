/*
 * Output port with a FormattedOutput switch and a settable SimpleOutputPattern.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Core;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IPatternOutputPort : IOutputPort
    {
        bool FormattedOutput { get; set; }
        OutputPattern SimpleOutputPattern { get; set; }
    }
}
