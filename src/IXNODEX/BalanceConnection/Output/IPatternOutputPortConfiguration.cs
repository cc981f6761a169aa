/*
 * Output port settings: whether output is formatted, plus its simple output pattern.
 */
using IXNODEX.BalanceConnection.OutputPatterns;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IPatternOutputPortConfiguration
    {
        bool FormattedOutput { get; set; }
        OutputPattern SimpleOutputPattern { get; set; }
    }

}
