/*
 * Collects raw balance bytes in the base parser's buffer and pulls weight readings out of
 * line-terminated text only. MatchOnce walks the buffered text line by line and cleans each line,
 * then scans it with a number-plus-unit regex. Cleaning strips leading whitespace, turns commas
 * into dots, blanks "N" and some device prefixes, and removes dates and times. Lines without a
 * value are consumed and skipped. HandleBufferChanged raises the parsed data, while GetMatch and
 * GetAllMatches return plain value/unit pairs; each path removes the consumed bytes from the
 * buffer start. Text after the last line break stays buffered until a terminator arrives.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using IXNODEX;

namespace IXNODEX.BalanceConnection.Parser
{
	public class SerialWeightValueParserSimpleForThatOneClientBecauseOtherOneIsBugged : BaseComParser
	{
		private static readonly List<char> WhitespaceStartChars = new List<char>() { ' ', '\t', '\n', '\r' };
		private static readonly List<char> LineTerminationChars = new List<char>() { '\n', '\r' };
		/// <summary>
		/// If one of these characters comes right before the value or right after the whole match,
		/// ParseLine rejects the line.
		/// </summary>
		private static readonly List<char> ForbiddenPreSufFixes = new List<char>() { '[', ']', ',', '.', '-' };

		protected override bool DefaultTriggerHandlerOnNewline { get { return true; } }

		protected override bool AllowDiscardStaleBufferContents { get { return true; } }
		protected override double AllowDiscardStaleBufferContentsFactor { get { return 5.0; } }

		private object _lock = new object();

		public SerialWeightValueParserSimpleForThatOneClientBecauseOtherOneIsBugged()
			: base(null)
		{ }

		public SerialWeightValueParserSimpleForThatOneClientBecauseOtherOneIsBugged(IPipelinePackageSource source, Encoding encoding)
			: base(source)
		{
			this.Buffer.MaxBytes = 100;
		}

		#region Helper Classes

		public class WeightValueMatch
		{
			public string Value { get; set; }
			public string Unit { get; set; }
		}

		#endregion

		public override string ToString()
		{
			return Properties.Resources.SerialWeightValueParser;
		}

		public void Append(byte[] bytes)
		{
			this.Buffer.Append(bytes);
		}

		/// <summary>
		/// bytesToRemove sums the encoded byte count of every consumed line plus one terminator
		/// character, including lines without a value. With "abc\n12 g\n" in a single-byte
		/// encoding, it returns the "12 g" data with bytesToRemove 8.
		/// </summary>
		private ParsedData MatchOnce(out int bytesToRemove)
		{
			bytesToRemove = 0;
			var bufferString = this.Buffer.ContentAsString;
			while (bufferString.Length > 0)
			{
				// only line-terminated values are accepted
				var firstNewline = GetFirstNewline(bufferString);
				if (firstNewline < 0)
					return null;

				// For a two-char ending, firstNewline points at the second char, so the line keeps
				// the first one. For "5 g\r\n", the line is "5 g\r" and five characters are
				// consumed.
				var line = bufferString.Substring(0, firstNewline);

				var cleanedLine = PreCleanInputData(line);
				cleanedLine = ClearLine(cleanedLine);

				var parsedData = ParseLine(cleanedLine, false);

				// remove line
				bytesToRemove += this.BufferEncoding.GetByteCount(bufferString.Substring(0, line.Length + 1));
				bufferString = bufferString.Substring(line.Length + 1);

				if (parsedData != null)
				{
					AddDefaultVariables(parsedData);
					return parsedData;
				}
			}

			return null;
		}

		protected override bool HandleBufferChanged(bool isFirstMatchingInBufferTime, bool forcedParse)
		{
			int bytesToRemove;
			var data = MatchOnce(out bytesToRemove);

			if (bytesToRemove > 0)
				this.Buffer.RemoveFromStart(bytesToRemove);

			if (data == null)
				return false;

			data.TemplateName = "--- number ---";
			OnParsedDataAvailable(data);
			return true;
		}

		public WeightValueMatch GetMatch(bool allowNonNewlineValues)
		{
			int bytesToRemove;
			var weightVar = this.MatchOnce(out bytesToRemove);

			if (bytesToRemove > 0)
				this.Buffer.RemoveFromStart(bytesToRemove);

			if (weightVar == null)
				return null;

			var weightVarMatch = new WeightValueMatch();
			var weightVarData = weightVar.GlobalGroup.Variables["weight"];
			var weightVarDataWeightInfo = (UnitValueVariableData)weightVarData.Value;
			weightVarMatch.Value = weightVarDataWeightInfo.Value;
			weightVarMatch.Unit = weightVarDataWeightInfo.Unit;
			return weightVarMatch;
		}

		public IList<WeightValueMatch> GetAllMatches(bool allowNonNewlineValues)
		{
			var allMatches = new List<WeightValueMatch>();
			WeightValueMatch nextMatch;
			while ((nextMatch = this.GetMatch(allowNonNewlineValues)) != null)
				allMatches.Add(nextMatch);

			// Returns null instead of an empty list when the buffer yields no value.
			return allMatches.Count > 0 ? allMatches : null;
		}

		private ParsedData ParseLine(string s, bool forceUnit)
		{
			if (s.IsNullOrWhitespace())
				return null;

			// The value is a signed integer or a decimal, optionally followed by one to three
			// digits in brackets, in parentheses or after a slash, then an optional unit. "+
			// 12.34[5] g" gives value "+ 12.34[5]" and unit "g", which cleans to "+12.345".
			string pattern = @"(\s|:|=|\b|\.|,|^)(?<value>"
				+ @"([+-]?\s*[0-9]+\.((\[[0-9]{1,3}\s*\]|\([0-9]{1,3}\s*\)|/[0-9]{1,3})" // xxx.xx(xx) or xxx.xx[xx] or xxx.xx/xx
				+		@"|"
				+		@"[0-9]+(\[[0-9]{1,3}\s*\]|\([0-9]{1,3}\s*\)|/[0-9]{1,3})?)"		// xxx.xxxx or xxx.xxxx[xx] or xxx.xxxx/xx etc
				+		@"|" +
				@"([+-]?\s*[0-9]+)" +
				@"))" +
				@"\s*" + // whitespace
				@"(?<unit>z|b|%|pcs|oz|lb|dwt|ozt|GN|gn|t|g|mg|kg|ct|FFa)?" + // unit
				@"(\s|\b|$)"; // whitespace

			var regex = new Regex(pattern, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

			// the longest match wins
			Match bestmatch = null;
			foreach (Match match in regex.Matches(s))
			{
				// The comparison is strict, so among equally long matches the earliest one is
				// kept.
				if (bestmatch == null || bestmatch.Length < match.Length)
					bestmatch = match;
			}

			if (bestmatch == null || !bestmatch.Success)
				return null;

			var valueStartIndex = bestmatch.Groups["value"].Index;
			if (valueStartIndex > 0 && ForbiddenPreSufFixes.Contains(s[valueStartIndex - 1]))
				return null;

			var matchEndIndex = bestmatch.Index + bestmatch.Length;
			if (matchEndIndex < s.Length && ForbiddenPreSufFixes.Contains(s[matchEndIndex]))
				return null;

			string value = bestmatch.Groups["value"].Value;
			if (value.Length <= 0)
				return null;

			if (value[0] == ':')
				value = value.Substring(1);

			if (value[0] == '=')
				value = value.Substring(1);

			foreach (var removable in new[] { "[", "]", "(", ")", "/", " " })
				value = value.Replace(removable, "");

			var data = new ParsedData();
			data.NewRawData = new RawData(bestmatch.Value, this.BufferEncoding);
			data.IsCompleted = true;

			var unitVar = new UnitValueVariableData(value, bestmatch.Groups["unit"].Value);
			data.GlobalGroup.AddVariable("weight", unitVar, ParsedData.VariableSources.Parser);

			return data;
		}

		/// <summary>
		/// Each search restarts at the beginning of the string, so text joined by a removal can be
		/// matched again.
		/// </summary>
		private static string RemoveAllMatches(string s, string pattern)
		{
			var regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
			Match match;
			while ((match = regex.Match(s)).Success)
				s = s.Remove(match.Index, match.Length);
			return s;
		}

		/// <summary>
		/// Dates and times are removed so their digits are not taken as the weight; "10:15 5 g"
		/// becomes " 5 g" before trimming.
		/// </summary>
		private static string ClearLine(string s)
		{
			// dates
			s = RemoveAllMatches(s, @"\b((\d+-\d+-\d+)|(\d+\.\d+\.\d+)|(\d+/\d+/\d+))\b");
			// times
			s = RemoveAllMatches(s, @"\b((\d+:\d+:\d+)|(\d+:\d+))\b");

			return s.TrimWithNewlines();
		}

		private static string PreCleanInputData(string data)
		{
			data = TrimUselessStart(data);

			data = data.Replace(",", ".");
			data = data.Replace("\t", " ");

			// "N:" is replaced first so it becomes a single space; every remaining "N" is then
			// blanked too.
			data = data.Replace("N:", " ");
			data = data.Replace("N", " ");

			data = data.Replace("US.", " ");
			data = data.Replace("ST.", " ");
			data = data.Replace("GS.", ""); // gross
			data = data.Replace("NT.", ""); // net

			// A dot directly before a plus sign is dropped.
			data = data.Replace(".+", "+");

			return data;
		}

		private static string TrimUselessStart(string buffer)
		{
			int start = 0;
			while (start < buffer.Length && WhitespaceStartChars.Contains(buffer[start]))
				start++;
			return buffer.Substring(start);
		}

		/// <summary>
		/// Returns the index of the last terminator character of the first line ending, or -1 when
		/// there is none. Any two adjacent characters from CR and LF count as one ending, so "\n\n"
		/// is consumed together.
		/// </summary>
		private static int GetFirstNewline(string s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (!LineTerminationChars.Contains(s[i]))
					continue;

				// two-char line ending
				bool followedByTerminator = i < s.Length - 1 && LineTerminationChars.Contains(s[i + 1]);
				return followedByTerminator ? i + 1 : i;
			}

			return -1;
		}

		protected override ParserConfiguration GetConfigurationInternal()
		{
			return new ParserConfiguration();
		}

		protected override void InitInternal(ParserConfiguration configuration)
		{
		}
	}
}
