/*
 * Passes buffered bytes through without parsing them. Each handler call copies the whole buffer
 * into a ParsedData as new raw data, clears the buffer and publishes the result. It triggers on
 * newlines, discards content older than 30 × TimeBeforeForcedParsing ms and supports no
 * configuration.
 */
using System;

namespace IXNODEX.BalanceConnection.Parser {
  public class DummyParser : BaseComParser {

    public DummyParser(IPipelinePackageSource source) : base(source) {}

    protected override bool DefaultTriggerHandlerOnNewline {
      get {
        return true;
      }
    }

    protected override bool AllowDiscardStaleBufferContents {
      get {
        return true;
      }
    }

    protected override double AllowDiscardStaleBufferContentsFactor {
      get { return 30.0; }
    }

    protected override bool HandleBufferChanged(bool isFirstMatchingInBufferTime, bool allowNonNewlineValues) {
      var parsed = new ParsedData();
      parsed.NewRawData = new RawData(Buffer.Content);

      // Clearing before publishing means handlers see an empty buffer. Returning true with an
      // empty buffer also ends the base class loop.
      Buffer.Clear();
      OnParsedDataAvailable(parsed);
      return true;
    }

    protected override ParserConfiguration GetConfigurationInternal() {
      throw new NotSupportedException();
    }

    protected override void InitInternal(ParserConfiguration configuration) {
      throw new NotSupportedException();
    }

  }
}
