/*
 * Defines KCP answer status codes and parse outcomes, including answers needing another line.
 */
namespace IXNODEX.Com
{
    public enum KCPAnswerStatusCodes
    {
        Ack = 0,
        Invalid = 1,
        Unknown = 2,
        Busy = 3,
    }

    public enum KCPCmdAnswerStatus
    {
        OK,
        RequiresAnotherLine,
        Error,
    }
}
