/*
 * Finds "{name:type}" placeholders in a pattern string. It can report where each placeholder sits,
 * with the variable pattern that its type resolves to in the repository. It can also rewrite every
 * placeholder with a name prefix. Both operations scan with the same shared compiled regex.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Parser.Protocol
{
	public class PatternVariablesExtractor
	{
		/// <summary>
		/// The name is one or more word characters, and the type may also contain hyphens; for
		/// example "{w:num-x}" gives name "w" and type "num-x".
		/// </summary>
		private static Regex _variablesFinderRegex = new Regex(@"{(?<name>[\w]+):(?<type>[-\w]+)}", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
		
		private VariablePatternRepository _variablePatternRepository;
		public PatternVariablesExtractor(VariablePatternRepository variablePatternRepository)
		{
			_variablePatternRepository = variablePatternRepository;
		}
		
		public class VariablePatternLocation
		{
			public VariablePattern VariablePattern { get; private set; }
			public string Name { get; private set; }
			public int Index { get; private set; }
			public int Length { get; private set; }

			public VariablePatternLocation(VariablePattern varpat, string name, int index, int length)
			{
				this.VariablePattern = varpat;
				this.Name = name;
				this.Index = index;
				this.Length = length;
			}

			public int EndIndex
			{
				get { return Index + Length; }
			}
		}

		/// <summary>
		/// This is an iterator, so the scan and the repository lookups run only while the caller
		/// enumerates. An unknown type therefore throws at that point, not when Extract is called.
		/// </summary>
		public IEnumerable<VariablePatternLocation> Extract(string patternString)
		{
			var matches = _variablesFinderRegex.Matches(patternString);
			
			foreach (Match match in matches)
			{
				var name = match.Groups["name"].Value;
				var type = match.Groups["type"].Value;
				var varpat = _variablePatternRepository.Get(type);
				
				if (varpat == null)
					throw new NotImplementedException("Variable pattern for " + match.Value);
				
				yield return new VariablePatternLocation(varpat, name, match.Index, match.Length);
			}
		}

		public string PrefixVariableNames(string patternString, string prefix)
		{
			var matches = _variablesFinderRegex.Matches(patternString);

			foreach (Match match in matches)
			{
				var name = match.Groups["name"].Value;
				var type = match.Groups["type"].Value;
				// Replace hits every occurrence of the placeholder text, so a repeated placeholder
				// is prefixed everywhere; for example, prefix "G_" turns "{w:num}" into
				// "{G_w:num}".
				patternString = patternString.Replace(match.Value, "{" + prefix + name + ":" + type + "}");
			}

			return patternString;
		}
	}
}
