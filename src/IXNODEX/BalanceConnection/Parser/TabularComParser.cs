/*
 * Parses text tables line by line into named variables. Each complete line is split on spaces; the
 * first piece becomes a cleaned variable name, and the rest is tried against the repository's
 * patterns in order, with the first match winning. HandleBufferChanged runs the parse under the
 * buffer's lock, publishes only results with new data when a Standard license is present, and then
 * removes the consumed bytes. It never triggers on newlines itself and relies on the base class
 * timer instead.
 */
using System;
using System.Text;
using IXNODEX;
using System.Linq;

using log4net;

namespace IXNODEX.BalanceConnection.Parser {
  /// <summary>
  /// A parser for streams of data which are tables separated by whitespace and empty lines.
  /// </summary>
  public class TabularComParser : BaseComParser {

    private class TableParameters {
      public string[] VerticalSeparators { get; set; }
    }

    private static readonly ILog _logger = LogManager.GetLogger(typeof(TabularComParser));

    private VariablePatternRepository _variablePatternRepository;

    protected override bool DefaultTriggerHandlerOnNewline { get { return false; } }

    protected override bool AllowDiscardStaleBufferContents {
      get {
        return true;
      }
    }
    protected override double AllowDiscardStaleBufferContentsFactor {
      get { return 30.0; }
    }

    public TabularComParser() : base(null) {}

    public TabularComParser(IPipelinePackageSource source, VariablePatternRepository variablePatternRepository) : base(source) {
      _variablePatternRepository = variablePatternRepository;
    }

    public override string ToString() {
      return Properties.Resources.TabularComParser;
    }

    protected override bool HandleBufferChanged(bool isFirstMatchingInBufferTime, bool forcedParse) {
      ParsedData parsed = null;
      int bytesToRemoveFromBuffer;
      // Holding Buffer.Lock keeps the newline scan, the line split and Take working on the same
      // content.
      lock (Buffer.Lock) {
        parsed = TryParseAndPopBufferSecured(out bytesToRemoveFromBuffer);
      }
      if(parsed != null && parsed.HasNewData) {

        // Without the license, the result is logged as an error and dropped, but the method still
        // reports success.
        if(!BCCoreAssemblyConfiguration.HasLicense(BCLicenseModes.Standard, true)) {
          _logger.Error("Text-Parser requires at least the Standard license.");
          return true;
        }

        OnParsedDataAvailable(parsed);
        // Consumed bytes are removed only after subscribers have received the data.
        Buffer.RemoveFromStart(bytesToRemoveFromBuffer);
        return true;
      }
      else {
        Buffer.RemoveFromStart(bytesToRemoveFromBuffer);
        return false;
      }
    }

    private ParsedData TryParseAndPopBufferSecured(out int bytesToRemoveFromBuffer) {
      var newlineChrs = new char[] { '\r', '\n' };

      var posOfLast = Buffer.GetPositionOfLast(newlineChrs);
      // A position of 0 means there is nothing to consume, so no bytes are removed and no data is
      // produced.
      if(posOfLast == 0) {
        bytesToRemoveFromBuffer = 0;
        return null;
      }

      // Only complete lines are used. Blank lines are filtered out when the content ends with a
      // newline.
      string[] lines = Buffer.GetContentAsLines(true, newlineChrs);
      TableParameters tableParameters = DetectTableParameters(lines);

      ParsedData parsed = new ParsedData {
        TemplateName = null,
        ForceReopen = true,
        IsCompleted = true
      };
      var g = parsed.GlobalGroup;
      foreach (var line in lines) {
        // separate into columns
        var parts = line.Split(tableParameters.VerticalSeparators, StringSplitOptions.RemoveEmptyEntries);
        // Lines without a value column are skipped. For example, "Net   12.5 kg" splits into
        // "Net", "12.5" and "kg", because empty pieces are removed.
        if(parts.Length < 2) {
          continue;
        }
        var varName = this.CleanupVariableName(parts[0]);
        // Rejoining with single spaces collapses runs of spaces, so the pattern sees "12.5 kg".
        var varText = string.Join(" ", parts.Skip(1));

        foreach (var pattern in _variablePatternRepository.VariablePatterns) {
          var value = pattern.TryParse(varText);
          if(value != null) {
            g.AddVariable(varName, value, ParsedData.VariableSources.Parser);
            break;
          }
        }
      }

      this.AddDefaultVariables(parsed);
      // Consumes the bytes before the last newline position. A trailing partial line stays in the
      // buffer for a later round.
      bytesToRemoveFromBuffer = posOfLast;
      parsed.AllRawData = Buffer.Take(bytesToRemoveFromBuffer);
      parsed.OldRawData = null;
      parsed.NewRawData = parsed.AllRawData;

      return parsed;
    }

    private string CleanupVariableName(string v) {
      if(v is null) return null;
      // Example: "Gew. brutto:" becomes "Gew brutto:" and then "Gewbrutto", since only letters and
      // digits are kept. "Größe" becomes "Groesse".
      v = v.RemoveAnyOf(new[] { '.', ',' })
        .ReplaceCI("ä", "ae")
        .ReplaceCI("ö", "oe")
        .ReplaceCI("ü", "ue")
        .ReplaceCI("ß", "ss")
        .Replace("\t", " ");
      var builder = new StringBuilder();
      foreach (var c in v) {
        if(char.IsLetterOrDigit(c))
          builder.Append(c);
      }
      return builder.ToString();
    }

    private TableParameters DetectTableParameters(string[] lines) {
      var ret = new TableParameters();

      // Always uses a single space as the separator, whatever the lines contain.
      ret.VerticalSeparators = new string[]{ " " };

      return ret;
    }

    protected override ParserConfiguration GetConfigurationInternal() {
      return new ParserConfiguration {
      };
    }

    protected override void InitInternal(ParserConfiguration configuration) {
    }
  }
}
