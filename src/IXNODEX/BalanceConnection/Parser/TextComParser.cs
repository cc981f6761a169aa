/*
 * Parses what a device sends by the patterns of its TextComProtocol. Each interaction's device
 * text (the request when the device starts it, the response when the client does) is turned into
 * a regular expression by RegularExpressionBuilder; the buffer is matched against each in turn,
 * and the first match gives one ParsedData with a variable per pattern variable, converted by its
 * variable type. A line end counts as one "\n" whatever the device sends, and spaces and blank
 * lines around line ends are ignored. The matched bytes, and anything before them, are removed
 * from the buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IXNODEX.BalanceConnection.Parser.Protocol;
using log4net;

namespace IXNODEX.BalanceConnection.Parser {
  public class TextComParser : BaseComParser {

    private static readonly ILog _logger = LogManager.GetLogger(typeof(TextComParser));

    private class CompiledPattern {
      public TextComProtocol.Interaction Interaction;
      public Regex Regex;
      public Dictionary<string, VariablePattern> Variables;
    }

    private readonly List<CompiledPattern> _patterns = new List<CompiledPattern>();

    public TextComProtocol Protocol { get; private set; }

    protected override bool DefaultTriggerHandlerOnNewline { get { return true; } }
    protected override bool AllowDiscardStaleBufferContents { get { return true; } }
    protected override double AllowDiscardStaleBufferContentsFactor { get { return 30.0; } }

    public TextComParser() : base(null) {}

    public TextComParser(IPipelinePackageSource source, TextComProtocol protocol, VariablePatternRepository variablePatternRepository) : base(source) {
      Protocol = protocol;
      var builder = new RegularExpressionBuilder(variablePatternRepository);
      foreach (var interaction in protocol.Interactions) {
        var pattern = interaction.DeviceText;
        if (pattern == null || pattern.PatternString.IsNullOrWhitespace()) continue;
        Dictionary<string, VariablePattern> variables;
        var regex = builder.Build(pattern, false, out variables);
        _patterns.Add(new CompiledPattern {
          Interaction = interaction,
          Regex = new Regex(regex, RegexOptions.CultureInvariant),
          Variables = variables ?? new Dictionary<string, VariablePattern>()
        });
      }
    }

    public override string ToString() {
      return Properties.Resources.TextComParser;
    }

    /// <summary>
    /// The buffer text with each line end, and the spaces, tabs and blank lines around it, as one
    /// "\n" (as the pattern has it); ends[i] is where the original text of normalized char i ends.
    /// </summary>
    private static string NormalizeLineEnds(string s, out int[] ends) {
      var sb = new System.Text.StringBuilder();
      var endList = new List<int>();
      int pos = 0;
      foreach (Match m in Regex.Matches(s, @"[ \t]*(?:[\r\n][ \t]*)+")) {
        for (; pos < m.Index; pos++) { sb.Append(s[pos]); endList.Add(pos + 1); }
        sb.Append('\n');
        endList.Add(m.Index + m.Length);
        pos = m.Index + m.Length;
      }
      for (; pos < s.Length; pos++) { sb.Append(s[pos]); endList.Add(pos + 1); }
      ends = endList.ToArray();
      return sb.ToString();
    }

    /// <summary>
    /// The first match of the buffer with any interaction's pattern, or null.
    /// </summary>
    public ParsedData TryParse(string text, out int charsConsumed) {
      charsConsumed = 0;
      int[] ends;
      var normalized = NormalizeLineEnds(text, out ends);
      foreach (var p in _patterns) {
        var match = p.Regex.Match(normalized);
        if (!match.Success || match.Length == 0) continue;

        var parsed = new ParsedData { IsCompleted = true, TemplateName = p.Interaction.Name };
        foreach (var variable in p.Variables) {
          var group = match.Groups[variable.Key];
          if (!group.Success) continue;
          parsed.GlobalGroup.AddVariable(variable.Key, variable.Value.CreateValue(group.Value.Trim()), ParsedData.VariableSources.Parser);
        }
        charsConsumed = ends[match.Index + match.Length - 1];
        return parsed;
      }
      return null;
    }

    protected override bool HandleBufferChanged(bool isFirstMatchingInBufferTime, bool forcedParse) {
      ParsedData parsed;
      int bytesToRemove;
      lock (Buffer.Lock) {
        var text = Buffer.ContentAsString;
        int charsConsumed;
        parsed = TryParse(text, out charsConsumed);
        if (parsed == null) return false;
        bytesToRemove = Buffer.Encoding.GetByteCount(text.Substring(0, charsConsumed));
        parsed.NewRawData = Buffer.Take(bytesToRemove);
        parsed.AllRawData = parsed.NewRawData;
      }
      AddDefaultVariables(parsed);
      OnParsedDataAvailable(parsed);
      Buffer.RemoveFromStart(bytesToRemove);
      return true;
    }

    protected override ParserConfiguration GetConfigurationInternal() {
      return new ParserConfiguration();
    }

    protected override void InitInternal(ParserConfiguration configuration) {
    }
  }
}
