/*
 * Exposes a settable FilePathPattern string for a pattern file rolling strategy.
 */
namespace IXNODEX.BalanceConnection.Output
{
    public interface IPatternFileRollingStrategy
    {
        string FilePathPattern { get; set; }
    }
}
