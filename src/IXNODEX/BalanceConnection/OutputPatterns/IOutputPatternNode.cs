/*
 * A pattern node: AsString gives its text, and Process renders parsed data within a context.
 */
namespace IXNODEX.BalanceConnection.OutputPatterns
{
    public interface IOutputPatternNode
    {
        string AsString { get; }

        string Process(
            ParsedData data, 
            PatternProcessContext context);
    }
}
