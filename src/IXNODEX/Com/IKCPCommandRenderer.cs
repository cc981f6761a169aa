/*
 * Encodes commands to bytes, classifies answers, and extracts answers from receive buffers.
 */
namespace IXNODEX.Com
{
    public interface IKCPCommandRenderer
    {
        byte[] GenerateCommandBytes(IKCPCmd cmd);
        KCPCmdAnswerStatus ReadAnswer(IKCPCmd cmd, byte[] answer);
        byte[] ExtractAnswerOrClear(IKCPCmd cmd, RawData buffer);
    }
}
