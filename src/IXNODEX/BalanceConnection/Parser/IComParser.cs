/*
 * The public surface of a parser (BaseComParser): raw data goes in through AppendData, parsed data
 * comes out through the ParsedDataAvailable event, named after the source it parses for.
 */
using System.Text;

namespace IXNODEX.BalanceConnection.Parser {

  public delegate void ParsedDataAvailableHandler(IPipelinePackageSource source, IComParser parser, ParsedData data);

  public interface IComParser {
    event ParsedDataAvailableHandler ParsedDataAvailable;

    IPipelinePackageSource Source { get; set; }
    ComBuffer Buffer { get; }
    Encoding BufferEncoding { get; set; }
    Encoding Encoding { get; set; }
    Encoding DefaultEncoding { get; }
    int TimeBeforeParsing { get; set; }
    int TimeBeforeForcedParsing { get; set; }
    string Description { get; }

    void AppendData(RawData data);
    ParserConfiguration GetConfiguration();
    void Init(ParserConfiguration configuration);
    IComParser DeepClone();
  }
}
