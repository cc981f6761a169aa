/*
 * Makes a sample text that a protocol pattern would match, as a device of that protocol would send
 * it: each "{name:type}" becomes a random value of its type, optional lines ("~line") are kept or
 * dropped at random, the group and optional-line markers of the pattern are dropped, "{CR}"/"{LF}"
 * become line ends, and every line ends with CR LF. Used by the simulator port.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using IXNODEX.BalanceConnection.Parser.Protocol;

namespace IXNODEX.BalanceConnection.Parser.Generator
{
    public class TextGenerator
    {
        private readonly PatternVariablesExtractor _extractor;
        private readonly Random _random = new Random();

        public TextGenerator(VariablePatternRepository variablePatternRepository)
        {
            _extractor = new PatternVariablesExtractor(variablePatternRepository);
        }

        public string FromPattern(TextComProtocol.Pattern pattern)
        {
            if (pattern?.PatternString == null) return "";

            var src = pattern.PatternString.Replace("\r", "").Replace("{CR}", "\n").Replace("{LF}", "\n");
            var sb = new StringBuilder();
            foreach (var rawLine in src.Split('\n'))
            {
                var line = rawLine.Trim();
                if (line.StartsWith("#####") || line == "*" || line == "]]]") continue;
                if (Regex.IsMatch(line, @"^\[\[\[[^:]+:$")) continue;
                if (line.StartsWith("~"))
                {
                    if (_random.Next(2) == 0) continue;
                    line = line.Substring(1);
                }
                line = line.Replace("]]]", "");
                if (line.Length == 0) continue;
                sb.Append(FillVariables(line)).Append("\r\n");
            }
            return sb.ToString();
        }

        private string FillVariables(string line)
        {
            var result = new StringBuilder();
            int pos = 0;
            foreach (var loc in _extractor.Extract(line).ToList())
            {
                result.Append(line, pos, loc.Index - pos);
                result.Append(SampleValue(loc.VariablePattern.Name));
                pos = loc.EndIndex;
            }
            result.Append(line.Substring(pos));
            return result.ToString();
        }

        private string SampleValue(string type)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (type)
            {
                case "weight": return (_random.Next(0, 2) == 0 ? "+ " : "- ") + (_random.Next(0, 2000000) / 1000.0).ToString("0.000", inv) + " g";
                case "number": return _random.Next(0, 100000).ToString(inv);
                case "date": return DateTime.Now.ToString("dd.MM.yyyy", inv);
                case "time": return DateTime.Now.ToString("HH:mm:ss", inv);
                case "modelname": return "SIM-BALANCE";
                case "serial": return "SN" + _random.Next(10000, 99999).ToString(inv);
                case "easy": return "";
                default: return "text";
            }
        }
    }
}
