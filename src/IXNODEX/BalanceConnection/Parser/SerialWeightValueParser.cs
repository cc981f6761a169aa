using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using log4net;

using IXNODEX;

namespace IXNODEX.BalanceConnection.Parser
{
	public class SerialWeightValueParser : BaseComParser
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(SerialWeightValueParser));

		private static readonly List<char> WhitespaceStartChars = new List<char>() { ' ', '\t', '\n', '\r' };
		private static readonly List<char> LineTerminationChars = new List<char>() { '\n', '\r' };
		private static readonly List<char> ForbiddenPreSufFixes = new List<char>() { '[', ']', ',', '.', '-' };

		// trigger value parse handler if a newline is appended to the buffer
		public bool? TriggerHandlerOnNewline { get; set; }
		protected override bool DefaultTriggerHandlerOnNewline
		{
			get { return TriggerHandlerOnNewline ?? true; }
		}

		protected override bool AllowDiscardStaleBufferContents { get { return true; } }
		protected override double AllowDiscardStaleBufferContentsFactor { get { return 5.0; } }

		private object _lock = new object();

		private string _lastMatchedLine = string.Empty;

		public SerialWeightValueParser()
			: base(null)
		{ }

		public SerialWeightValueParser(IPipelinePackageSource source)
			: base(source)
		{ 
			// weight value strings are short and 300 should be enough for really long ones
			// might break parsing until a \n in rare cases, but whatever
			this.Buffer.MaxBytes = 300; 
		}

		#region Helper Classes

		public class WeightValueMatch
		{
			public string Value { get; set; }
			public string Unit { get; set; }
		}

		#endregion

		#region Public Properties

		public override string ToString()
		{
			return Properties.Resources.SerialWeightValueParser;
		}

		#endregion

		// string may contain whole serial buffer or not - append should be safe either way
		public void Append(string s, Encoding encoding)
		{
			var bytes = encoding.GetBytes(s);
			this.Buffer.Append(bytes);
		}

		private ParsedData MatchOnce(bool allowNonNewlineValues, out int bytesToRemove)
		{
			bytesToRemove = 0;
			var bufferString = this.Buffer.ContentAsString;
			while (bufferString.Length > 0)
			{
				// find match
				var firstNewline = GetFirstNewline(bufferString);
				if (firstNewline >= 0)
				{
					var line = bufferString.Substring(0, firstNewline);

					// clean unwanted stuff
					var cleanedLine = PreCleanInputData(line);

					cleanedLine = ClearLine(cleanedLine);

					// line contains value?
					var parsedData = ParseLine(cleanedLine, false);

					// remove line
					bytesToRemove += this.BufferEncoding.GetByteCount(bufferString.Substring(0, line.Length + 1));
					bufferString = bufferString.Substring(line.Length + 1);

					// got a match
					if (parsedData != null)
					{
						_lastMatchedLine = line;
						AddDefaultVariables(parsedData);
						return parsedData;
					}
				}
				// no newline in buffer
				else
				{
					// don't send any data if the string isn't complete
					if (!allowNonNewlineValues)
						return null;

					var compatibilityProcessed = PreCleanInputData(bufferString);
					var parsedData = ParseFree(compatibilityProcessed);

					// got a match
					if (parsedData != null)
					{
						bytesToRemove = int.MaxValue;
						_lastMatchedLine = bufferString;
						AddDefaultVariables(parsedData);
					}

					return parsedData;
				}
			}

			// no match
			return null;
		}

		protected override bool HandleBufferChanged(bool isFirstMatchingInBufferTime, bool forcedParse)
		{
			// forcedParse can be 1 even if isFirstMatchingInBufferTime is false, because
			// forcedParse says that at least one of all matching parsers handles the buffer
			// contents with a newline at the end

			// if forcedParse is true, isFirstMatchingInBufferTime doesn't matter, because
			// the only weight parser that handles the buffer data
			// if forcedParse is false and isFirstMatchingInBufferTime is false
			// the parser would accept non-newline terminated weight strings, which is not
			// allowed in such a case, because another active parser is the one that handles 
			// the buffer data (the one that is INACTIVE normally to priority caused the 
			// activeness of lower prio parsers)
			var allowNonNewlineValues = isFirstMatchingInBufferTime && !forcedParse;

			var pattern = "^T.*\\d+.*$";
			int bytesToRemove;
			// handle line-terminated values
			var data = MatchOnce(allowNonNewlineValues, out bytesToRemove);
			if (data != null)
			{
				if (Helper.IsMatch(TrimUselessStart(_lastMatchedLine), pattern)) { data.IsTare = true; }

				//ForceReopen bool is not reused until setted true by something, so we'll use it
				data.TemplateName = "--- number ---";
				data.ForceReopen = true;

				OnParsedDataAvailable(data);
				if (bytesToRemove > 0)
					this.Buffer.RemoveFromStart(bytesToRemove);
				return true;
			}

			return false;
		}

        public WeightValueMatch GetMatch(bool allowNonNewlineValues)
		{
			int bytesToRemove;
			var weightVar = this.MatchOnce(allowNonNewlineValues, out bytesToRemove);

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
			while (true)
			{
				var nextMatch = this.GetMatch(allowNonNewlineValues);
				if (nextMatch != null)
					allMatches.Add(nextMatch);
				else
				{
					if (allMatches.Count > 0)
						return allMatches;
					else
						return null;
				}
			}
		}

		private ParsedData ParseLine(string s, bool forceUnit)
		{
			if (s.IsNullOrWhitespace())
				return null;
            string sourceModeLabels = "SJR ";
            PackageSourceModes pkgSourceMode = PackageSourceModes.Normal;

            if (s.StartsWith(sourceModeLabels))
                pkgSourceMode = PackageSourceModes.Stream;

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

			Regex regex = new Regex(pattern, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
			Match bestmatch = null;
			foreach (Match match in regex.Matches(s))
			{
				if (bestmatch == null || bestmatch.Length < match.Length)
					bestmatch = match;
			}

			if (bestmatch != null && bestmatch.Success)
			{
				if (forceUnit && bestmatch.Groups["unit"].Value.Length == 0)
					return null;

				var valueStartIndex = bestmatch.Groups["value"].Index;
				if (valueStartIndex > 0 && ForbiddenPreSufFixes.Contains(s[valueStartIndex - 1]))
					return null;

				if (bestmatch.Index + bestmatch.Length < s.Length && ForbiddenPreSufFixes.Contains(s[bestmatch.Index + bestmatch.Length]))
					return null;

				string value = bestmatch.Groups["value"].Value;

				if (value.Length <= 0)
					return null;

				if (value[0] == ':')
					value = value.Substring(1);

				if (value[0] == '=')
					value = value.Substring(1);

				value = value.Replace("[", "");
				value = value.Replace("]", "");
				value = value.Replace("(", "");
				value = value.Replace(")", "");
				value = value.Replace("/", "");
				value = value.Replace(" ", "");

				ParsedData data = new ParsedData();
				data.NewRawData = new RawData(bestmatch.Value, this.BufferEncoding);
				data.IsCompleted = true;

				var unitVar = new UnitValueVariableData(value, bestmatch.Groups["unit"].Value);
				data.GlobalGroup.AddVariable("weight", unitVar, ParsedData.VariableSources.Parser);
                data.SourceMode = pkgSourceMode;

				return data;
			}

			return null;
		}

		private ParsedData ParseFree(string s)
		{
			return ParseLine(s, true);
		}

		private static string ClearLine(string s)
		{
			while (true)
			{
				string pattern = @"\b((\d+-\d+-\d+)|(\d+\.\d+\.\d+)|(\d+/\d+/\d+))\b";
				var regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
				var match = regex.Match(s);
				if (match.Success)
					s = s.Remove(match.Index, match.Length);
				else
					break;
			}

			while (true)
			{
				string pattern = @"\b((\d+:\d+:\d+)|(\d+:\d+))\b";
				var regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
				var match = regex.Match(s);
				if (match.Success)
					s = s.Remove(match.Index, match.Length);
				else
					break;
			}

			return s.Trim();
		}

		private static string PreCleanInputData(string data)
		{
			data = TrimUselessStart(data);

			data = data.Replace(",", ".");

			data = data.Replace("\t", " ");

			// used by some AND balances
			data = data.Replace("US.", " ");
			// used by mt bc balance
			data = data.Replace("ST.", " ");
			// used by sartorius balances
			data = data.Replace("GS.", ""); // gross
			data = data.Replace("NT.", ""); // net

			data = data.Replace(".+", "+");
			data = data.Replace(". ", " ");

			return data;
		}

		private static string TrimUselessStart(string buffer)
		{
			while (buffer.Length > 0 && WhitespaceStartChars.Contains(buffer[0]))
				buffer = buffer.Substring(1);
			return buffer;
		}

		private static int GetFirstNewline(string s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (LineTerminationChars.Contains(s[i]))
				{
					// two-char line ending
					if (i < s.Length - 1 && LineTerminationChars.Contains(s[i + 1]))
						return i + 1;

					// single-char line ending
					return i;
				}
			}

			return -1;
		}
		
		protected override ParserConfiguration GetConfigurationInternal ()
		{
			return new ParserConfiguration ();
		}
		
		protected override void InitInternal (ParserConfiguration configuration)
		{
		}
	}
}
