/*
 * An answer that links back to its command and carries a status and a success flag.
 */
namespace IXNODEX.BalanceConnection.Com
{
    public interface IKCPCmdAnswer
    {
        IKCPCmd Command { get; set; }
        bool IsSuccess { get; }
        KCPAnswerStatusCodes Status { get; }
    }
}
