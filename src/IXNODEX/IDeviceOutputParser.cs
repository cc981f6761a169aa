/*
 * Parses raw device bytes and text into a typed result or null.
 */
namespace IXNODEX
{
    public interface IDeviceOutputParser<OutputType>
    {
        OutputType? Parse(byte[] rawData, string dataAsString);

        int MinBufferLengthToParse { get; }
    }
}
