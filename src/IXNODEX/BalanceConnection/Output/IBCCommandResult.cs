/*
 * Result of one executed step: success, description and message, plus a settable GotoIndex, Step
 * and Abort flag.
 */
namespace IXNODEX.BalanceConnection.Output
{
    public interface IBCCommandResult
    {
        bool IsSuccessful { get; }
        int? GotoIndex { get; set; }
        string CommandDescription { get; }
        string Message { get; }
        IBCCommandSequenceStep Step { get; set; }
        bool Abort { get; set; }
    }
}
