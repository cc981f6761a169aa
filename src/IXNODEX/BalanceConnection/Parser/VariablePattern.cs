/*
 * A variable type of the protocol patterns ("{name:type}"): its name, the regular expression its
 * text matches, whether that text may be empty, and how the text becomes variable data (a
 * converter, or a string by default). The repository keeps the types in the order they were added;
 * the tabular parser tries them in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXNODEX.BalanceConnection.Parser
{
    public class VariablePattern
    {
        public string Name { get; private set; }
        public string Regex { get; private set; }
        public bool AllowsEmpty { get; private set; }
        private readonly Func<string, IParsedVariableData> _converter;
        private readonly Regex _wholeTextRegex;

        public VariablePattern(string name, string regex, bool allowsEmpty, Func<string, IParsedVariableData> converter = null)
        {
            Name = name;
            Regex = regex;
            AllowsEmpty = allowsEmpty;
            _converter = converter;
            _wholeTextRegex = new Regex("^(?:" + regex + ")$", RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// The regex of this type as a named group; "(?&lt;name&gt;" is replaced by the variable's name.
        /// </summary>
        public string RegexSnippet
        {
            get { return "(?<name>" + Regex + ")"; }
        }

        /// <summary>
        /// The variable data of a text this type matched.
        /// </summary>
        public IParsedVariableData CreateValue(string text)
        {
            if (_converter != null) return _converter(text);
            return new StringVariableData(text);
        }

        /// <summary>
        /// The variable data if the whole text matches this type, otherwise null.
        /// </summary>
        public IParsedVariableData TryParse(string text)
        {
            if (text == null || !_wholeTextRegex.IsMatch(text)) return null;
            return CreateValue(text);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class VariablePatternRepository
    {
        private readonly List<VariablePattern> _variablePatterns = new List<VariablePattern>();

        public IEnumerable<VariablePattern> VariablePatterns
        {
            get { return _variablePatterns; }
        }

        public VariablePattern Add(string name, string regex, bool allowsEmpty, Func<string, IParsedVariableData> converter = null)
        {
            var vp = new VariablePattern(name, regex, allowsEmpty, converter);
            _variablePatterns.RemoveAll(p => p.Name == name);
            _variablePatterns.Add(vp);
            return vp;
        }

        /// <summary>
        /// The variable type of that name, or null.
        /// </summary>
        public VariablePattern Get(string name)
        {
            return _variablePatterns.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
