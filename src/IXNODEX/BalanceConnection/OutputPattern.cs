/*
 * Holds an output pattern string for a scale reading, splits it into literal, variable and key
 * parts, and renders those parts to text or bytes. Setting PatternString or DisableKeyPresses
 * re-runs ParsePattern and then raises PatternChanged, so Parts always mirror the current string;
 * every edit helper goes through that setter. ApplyTo and ApplyToBytes walk Parts in order,
 * evaluate each variable through an Irony parse tree built from VariableGrammar, and map each key
 * name to text or bytes. GetEasy and SetFromEasy translate between the pattern string and a fixed
 * date, time, value, unit layout with short literal text after each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using IXNODEX.BalanceConnection.OutputPatterns;
using Irony.Parsing;
using System.Xml.Serialization;
using System.Configuration;
using Irony.Interpreter;
using IXNODEX.BalanceConnection.Remote;

namespace IXNODEX.BalanceConnection
{

	/// <summary>
	/// Stored as XML in application settings; only the public settable properties carry state,
	/// while Parts is ignored and rebuilt whenever PatternString is assigned.
	/// </summary>
	[Serializable]
	[SettingsSerializeAs(SettingsSerializeAs.Xml)]
	public class OutputPattern
	{
		/// <summary>
		/// Sentinel returned by TryConvertKeyToString for BS and BACKSPACE; ApplyTo recognises it
		/// and deletes the last output character instead of appending anything.
		/// </summary>
		private const string BackSpaceMagicString = "!!BACKSPACE!!";

		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(OutputPattern));

		/// <summary>
		/// Variable names used between the &lt;&lt;&lt; and &gt;&gt;&gt; delimiters; GetEasy
		/// recognises only pcdate, pctime, value and unit, compared after lower-casing.
		/// </summary>
		public class CommonVariables
		{
			public const string PCDate = "pcdate";
			public const string PCTime = "pctime";
			public const string Value = "value";
			public const string Unit = "unit";
			public const string PCUser = "pcuser";
			public const string PCName = "pcname";
			public const string PCDomain = "pcdomain";
			public const string Weight = "weight";
			public const string AverageWeight = "averageWeight";
		}

		/// <summary>
		/// Ordered by Index and covering the whole pattern without gaps; ParsePattern replaces it
		/// as a whole and never changes it in place.
		/// </summary>
		private List<Part> _parts;
		private bool _decimalPointToggle = false;
		private bool _disableKeyPresses = false;
		private string _patternString;

		/// <summary>
		/// MemberwiseClone gives a shallow copy, so the clone starts with the same field values,
		/// including the parts list, the parser, its lock and the PatternChanged subscribers.
		/// </summary>
		public OutputPattern DeepClone()
		{
			return (OutputPattern)this.MemberwiseClone();
		}

		/// <summary>
		/// For example, GetKeyPattern("ENTER") gives "{ENTER}" and GetVariablePattern("value")
		/// gives "&lt;&lt;&lt;value&gt;&gt;&gt;"; these delimiters must match the two regexes used
		/// by ParsePattern.
		/// </summary>
		public static string GetKeyPattern(string keyName) => "{" + keyName + "}";
		public static string GetVariablePattern(string variableName) => "<<<" + variableName + ">>>";

		/// <summary>
		/// Returns a fresh array copy on each call, so callers cannot alter the parsed list; the
		/// constructors assign PatternString first, so _parts is set before any read.
		/// </summary>
		[XmlIgnore]
		public Part[] Parts => _parts.ToArray();

		/// <summary>
		/// One slice of the pattern: Index is its start in PatternString and Length is its span
		/// including delimiters, e.g. a value variable at 0 has Length 11 for
		/// "&lt;&lt;&lt;value&gt;&gt;&gt;".
		/// </summary>
		public class Part
		{
			public enum Types
			{
				String,
				Variable,
				Key,
			}

			public Types Type { get; set; }
			public int Index { get; set; }
			public string InnerText { get; set; }
			public string Text
			{
				get
				{
					switch (Type)
					{
						case Types.String: return InnerText;
						case Types.Key: return GetKeyPattern(InnerText);
						case Types.Variable: return GetVariablePattern(InnerText);
						default: throw new Exception("Unknown pattern part type.");
					}
				}
			}
			/// <summary>
			/// Fixed at construction from Text, so later changes to Type or InnerText do not update
			/// it.
			/// </summary>
			public int Length { get; private set; }

			public Part(Types type, int index, string innerText)
			{
				Type = type;
				Index = index;
				InnerText = innerText;
				Length = Text.Length;
			}
		}

		/// <summary>
		/// Parsing does not use this flag, so only the event fires; the value reaches variable
		/// evaluation through PatternProcessContext in ParseVariable.
		/// </summary>
		public bool DecimalPointToggle
		{
			get { return _decimalPointToggle; }
			set
			{
				if (_decimalPointToggle != value)
				{
					_decimalPointToggle = value;
					OnPatternChanged();
				}
			}
		}
		/// <summary>
		/// Key detection in ParsePattern depends on this flag, so the parts are rebuilt before
		/// listeners are told; with keys disabled, text in braces stays literal.
		/// </summary>
		public bool DisableKeyPresses
		{
			get => _disableKeyPresses;
			set
			{
				if (_disableKeyPresses != value)
				{
					_disableKeyPresses = value;
					ParsePattern();
					OnPatternChanged();
				}
			}
		}
		public string PatternString
		{
			get => _patternString;
			// Null becomes an empty string, so PatternString is never null after construction, and
			// the parts are rebuilt before PatternChanged fires so handlers read Parts that match
			// the new string.
			set
			{
				if (_patternString != value)
				{
					_patternString = (value ?? "").EnsureCarriageReturn();
					CleanupString(_patternString);
					ParsePattern();
					OnPatternChanged();
				}
			}
		}

		public event EventHandler PatternChanged;
		protected virtual void OnPatternChanged()
		{
			PatternChanged?.Invoke(this, null);
		}

		/// <summary>
		/// The field starts as null, so assigning the empty string counts as a change and runs
		/// ParsePattern, which initialises _parts.
		/// </summary>
		public OutputPattern()
		{
			PatternString = "";
			DecimalPointToggle = false;
			DisableKeyPresses = false;
		}

		public OutputPattern(string patternString) : this(patternString, false) { }

		public OutputPattern(string patternString, bool decimalPointToggle, bool disableKeyPress = false)
		{
			PatternString = patternString ?? "";
			DecimalPointToggle = decimalPointToggle;
			DisableKeyPresses = disableKeyPress;
		}

		/// <summary>
		/// Cleans up the bad patterns
		/// </summary>
		/// <param name="v"></param>
		/// <returns></returns>
		private string CleanupString(string v)
		{
			if (v == null) return null;

			// Make sure each \n is actually \r\n
			v = v.EnsureCarriageReturn();

			return v;
		}

		public override string ToString() => PatternString;

		/// <summary>
		/// The name group needs at least one character, and its last character may not be a
		/// backslash, so "&lt;&lt;&lt;&gt;&gt;&gt;" stays literal text and a backslash just before
		/// the closing delimiter stops the match from ending there.
		/// </summary>
		private static Regex _regexVariables = new Regex("<<<(?<name>[^>]*[^\\\\])>>>");
		private static Regex _regexKeys = new Regex("{(?<name>[^}]*[^\\\\])}");
		/// <summary>
		/// Variables are matched first, then keys unless they are disabled; a key whose start lies
		/// strictly inside an already collected part is dropped, e.g. in
		/// "&lt;&lt;&lt;f{x}&gt;&gt;&gt;" the key at 4 falls inside the variable at 0 of length 10.
		/// The gaps between parts become String parts, so the result spans the whole string.
		/// </summary>
		private void ParsePattern()
		{
			var newParts = new List<Part>();

			// Variables
			newParts.AddRange(_regexVariables.Matches(PatternString).Cast<Match>().Select(
				m => new Part(Part.Types.Variable, m.Index, m.Groups["name"].Value)));

			if (!_disableKeyPresses)
			{
				//Keys
				newParts.AddRange(_regexKeys.Matches(PatternString).Cast<Match>()
					.Where(m => !newParts.Any(p => p.Index < m.Index && p.Index + p.Length > m.Index))
					.Select(m => new Part(Part.Types.Key, m.Index, m.Groups["name"].Value)));
			}

			// Sort
			newParts = newParts.OrderBy(p => p.Index).ToList();

			// Create strings inbetween
			int minIndex = 0;
			// Iterates a copy because String parts are added to newParts inside the loop;
			// "A<<<value>>>{ENTER}" yields String "A" at 0, a Variable at 1 of length 11 and a Key
			// at 12 of length 7, and minIndex ends at 19, the string length, so no rest is added.
			foreach (var part in newParts.ToList())
			{
				if (minIndex < part.Index)
				{
					string text = PatternString.Substring(minIndex, part.Index - minIndex);
					newParts.Add(new Part(Part.Types.String, minIndex, text));
				}
				minIndex = part.Index + part.Length;
			}
			// Add rest
			if (minIndex < PatternString.Length)
			{
				string text = PatternString.Substring(minIndex, PatternString.Length - minIndex);
				newParts.Add(new Part(Part.Types.String, minIndex, text));
			}

			// This final sort places the added String parts between the variables and keys.
			_parts = newParts.OrderBy(p => p.Index).ToList();
		}

		/// <summary>
		/// Renders each part into raw bytes with the given encoding: variable results and literal
		/// text are encoded, and key names go through TryConvertKeyToBytes, so control names such
		/// as STX become single bytes.
		/// </summary>
		public RawData ApplyToBytes(ParsedData data, Encoding encoding)
		{
			var ret = new RawData();

			foreach (var part in Parts)
			{
				switch (part.Type)
				{
					case Part.Types.Variable:
						{
							string toPrint = ParseVariable(part.InnerText, data);
							var bytes = encoding.GetBytes(toPrint);
							ret.Append(bytes);
						}
						break;
					case Part.Types.Key:
						{
							var bytes = TryConvertKeyToBytes(part.InnerText, encoding);
							if (bytes != null)
								ret.Append(bytes);
						}
						break;
					default:
						var partBytes = encoding.GetBytes(part.Text);
						ret.Append(partBytes);
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// With forSendKeys true the output uses SendKeys syntax: keys keep their {NAME} form and
		/// variable values are escaped, while literal text passes through unchanged in both modes;
		/// otherwise keys become real characters.
		/// </summary>
		public string ApplyTo(ParsedData data) => ApplyTo(data, false);

		public string ApplyTo(ParsedData data, bool forSendKeys)
		{
			var ret = new StringBuilder();

			foreach (var part in Parts)
			{
				switch (part.Type)
				{
					case Part.Types.Variable:
						{
							string toPrint = ParseVariable(part.InnerText, data);
							if (forSendKeys)
							{
								string escaped = SendKeysEscaper.Instance.escape(toPrint, false);
								ret.Append(escaped);
							}
							else
							{
								ret.Append(toPrint);
							}
						}
						break;
					case Part.Types.Key:
						if (forSendKeys)
							ret.Append(part.Text);
						else
						{
							var keyText = TryConvertKeyToString(part.InnerText);
							// Backspace removes the last character produced so far, e.g.
							// "<<<value>>>{BS}" with the value 12.5 gives "12."; at the start of
							// the output it does nothing.
							if (keyText == BackSpaceMagicString)
							{
								if (ret.Length > 0)
								{
									ret.Remove(ret.Length - 1, 1);
								}
							}
							else
							{
								if (keyText != null)
									ret.Append(keyText);
							}
						}
						break;
					default:
						ret.Append(part.Text);
						break;
				}
			}

			return ret.ToString();
		}
		/// <summary>
		/// ENTER gives CR LF; other names are converted to bytes as UTF-8 and decoded back, e.g.
		/// TAB gives a tab character and {a} gives "a".
		/// </summary>
		private string TryConvertKeyToString(string s)
		{
			switch (s)
			{
				case "BS": return BackSpaceMagicString;
				case "BACKSPACE": return BackSpaceMagicString;
				case "ENTER": return "\r\n";
				default:
					{
						var encoding = Encoding.UTF8;
						var answer = TryConvertKeyToBytes(s, encoding);
						return encoding.GetString(answer);
					}
			}
		}

		/// <summary>
		/// Matching is case-sensitive and is tried in this order: a single character, text prefixed
		/// with \x handed to Helper.Bytes.StringToBytes, ENTER, then the control names; anything
		/// else becomes the encoded "?".
		/// </summary>
		private byte[] TryConvertKeyToBytes(string s, Encoding encoding)
		{
			// A one-character key is emitted as itself, so {a} is the same as a literal a; in
			// UTF-8 a non-ASCII character can give several bytes.
			if (s.Length == 1)
				return encoding.GetBytes(s);

			// special \x-coded character?
			if (s.Length >= 3 && s[0] == '\\' && s[1] == 'x')
			{
				return Helper.Bytes.StringToBytes(s.Substring(2));
			}

			switch (s)
			{
				case "ENTER": return new byte[] { 13, 10 };
			}

			var result = ConvertKeyToByte(s);
			if (result != null)
				return new[] { result.Value };

			return encoding.GetBytes("?");
		}

		/// <summary>
		/// Longest literal text GetEasy accepts for any single easy-mode field; longer text makes
		/// the pattern non-easy.
		/// </summary>
		public const int MaxEasyMacroLength = 30;

		/// <summary>
		/// Maps ASCII control-code mnemonics to their byte value; null means the name is unknown.
		/// </summary>
		private byte? ConvertKeyToByte(string s)
		{
			switch (s)
			{
				case "NUL": return 0;
				case "SOH": return 1;
				case "STX": return 2;
				case "ETX": return 3;
				case "EOT": return 4;
				case "ENQ": return 5;
				case "ACK": return 6;
				case "BEL": return 7;
				case "BSX": return 8;
				case "HT": return 9;
				case "TAB": return 9;
				case "LF": return 10;
				case "VT": return 11;
				case "FF": return 12;
				case "CR": return 13;
				case "SO": return 14;
				case "SI": return 15;
				case "DLE": return 16;
				case "DC1": return 17;
				case "DC2": return 18;
				case "DC3": return 19;
				case "DC4": return 20;
				case "NAK": return 21;
				case "SYN": return 22;
				case "ETB": return 23;
				case "CAN": return 24;
				case "EM": return 25;
				case "SUB": return 26;
				case "ESC": return 27;
				case "FS": return 28;
				case "GS": return 29;
				case "RS": return 30;
				case "US": return 31;
				case "DEL": return 127;
			}
			return null;
		}

		/// <summary>
		/// Created on first use and reused for every variable of this instance; _parserLock
		/// serialises all access to it.
		/// </summary>
		private Irony.Parsing.Parser _parser;
		private object _parserLock = new object();

		/// <summary>
		/// Evaluates one variable expression against the reading: it parses the text, takes the
		/// first child of the root AST node and lets that node produce the string using the two
		/// toggles in the context. If parsing fails, the raw expression text is output instead,
		/// while a root child of any other node type throws.
		/// </summary>
		private string ParseVariable(string variableName, ParsedData data)
		{
			var context = new PatternProcessContext();
			context.DecimalPointToggle = DecimalPointToggle;
			context.DisableKeyPresses = DisableKeyPresses;

			// Checked after the context is built but before parsing, so a null reading fails even
			// for names that cannot be parsed.
			data.ThrowIfNull("data not set");

			var tree = ParseVariableToTree(variableName);
			if (tree == null)
			{
				_logger.Info($"Variable parse error of {variableName}");
				return variableName;
			}

			RootNode evalRooted = (RootNode)tree.Root.AstNode;

			var innerNode = evalRooted.ChildNodes[0];

			if (!(innerNode is IOutputPatternNode))
				throw new Exception("Unknown node");

			var result = ((IOutputPatternNode)innerNode).Process(data, context);

			return result;
		}

		/// <summary>
		/// Any parse status other than Parsed, or an exception from Irony, yields null after
		/// logging; parser messages are logged as warnings even when the tree still parsed.
		/// </summary>
		private ParseTree ParseVariableToTree(string variableString)
		{
			var grammar = VariableGrammar.Instance;
			lock (_parserLock)
			{
				// Building the parser's language data writes into the grammar, which all patterns
				// share, so two patterns must not build theirs at the same time.
				if (_parser == null)
					lock (grammar) _parser = new Irony.Parsing.Parser(grammar);
				try
				{
					var tree = _parser.Parse(variableString);

					if (tree.HasErrors())
						_logger.Warn("Parser reported error: " + tree.ParserMessages.ToCommaSeparatedList());

					if (tree.Status != ParseTreeStatus.Parsed)
						return null;

					return tree;
				}
				catch (Exception e)
				{
					_logger.Warn("Parser reported error: " + e.FlatMessage());
					return null;
				}
			}
		}

		/// <summary>
		/// Appends unescaped (normal) text at the end
		/// </summary>
		/// <param name="text"></param>
		public void AppendText(string text)
		{
			var escaped = Escape(text);
			AppendRaw(escaped);
		}
		/// <summary>
		/// Inserts unescaped (normal) text at the position
		/// <paramref name="pos"/> is like with a list - so allows negative indexing
		/// and too long indeces will result in an append
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="text"></param>
		public void InsertText(int pos, string text)
		{
			var escaped = Escape(text);
			InsertRaw(pos, escaped);
		}

		/// <summary>
		/// Appends already escaped pattern text
		/// </summary>
		/// <param name="rawText"></param>
		public void AppendRaw(string rawText)
		{
			PatternString += rawText;
		}
		/// <summary>
		/// Inserts already escaped pattern text
		/// <paramref name="pos"/> is like with a list - so allows negative indexing
		/// and too long indeces will result in an append
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="rawText"></param>
		public void InsertRaw(int pos, string rawText)
		{
			// Any negative pos prepends rather than counting from the end, and a whitespace-only
			// pattern is replaced outright, dropping its content; each branch assigns
			// PatternString once, giving one re-parse and one PatternChanged per call.
			if (PatternString.IsNullOrWhitespace())
			{
				PatternString = rawText;
			}
			else if (pos < 0)
			{
				PatternString = rawText + PatternString;
			}
			else if (pos >= PatternString.Length)
			{
				// Append
				PatternString += rawText;
			}
			else
				PatternString = PatternString.Insert(pos, rawText);
		}

		public void AppendVariable(string variableName)
		{
			string raw = GetVariablePattern(variableName);
			AppendRaw(raw);
		}
		public void InsertVariable(int pos, string variableName)
		{
			string raw = GetVariablePattern(variableName);
			InsertRaw(pos, raw);
		}
		public void AppendKey(string key)
		{
			if (IsKey(key))
			{
				string raw = GetKeyPattern(key);
				AppendRaw(raw);
			}
			else
				AppendText(key);
		}
		public void InsertKey(int pos, string key)
		{
			if (IsKey(key))
			{
				string raw = GetKeyPattern(key);
				InsertRaw(pos, raw);
			}
			else
				InsertText(pos, key);
		}

		private string Escape(string text)
		{
			// do nothing now
			return text;
		}

		private bool IsKey(string key)
		{
			return false;
		}

		/// <summary>
		/// Each property is assigned through its setter, so up to three PatternChanged events fire
		/// and the parts are rebuilt for the copied string and flag.
		/// </summary>
		public void CopyFrom(OutputPattern srcPattern)
		{
			PatternString = srcPattern.PatternString;
			DecimalPointToggle = srcPattern.DecimalPointToggle;
			DisableKeyPresses = srcPattern.DisableKeyPresses;
		}

		/// <summary>
		/// Returns a new instance on every access, with the pattern "&lt;&lt;&lt;value&gt;&gt;&gt;
		/// &lt;&lt;&lt;unit&gt;&gt;&gt;{ENTER}" and both flags off.
		/// </summary>
		public static OutputPattern IXNODEXDefault => new OutputPattern(GetVariablePattern(CommonVariables.Value) + " " + GetVariablePattern(CommonVariables.Unit) + GetKeyPattern("ENTER"), false, false);

		#region Easy Access

		/// <summary>
		/// Runs the full GetEasy analysis on every read.
		/// </summary>
		public bool IsEasy => GetEasy() != null;

		/// <summary>
		/// Flat form of a pattern holding optional pcdate, pctime, value and unit in that order,
		/// each followed by its own literal text, plus the text before the first one; a null macro
		/// means no text.
		/// </summary>
		public class EasyRepresentation
		{
			public bool DecimalPointToggle { get; set; }
			public bool DisableKeyPresses { get; set; }
			public string MacroBefore { get; set; }
			public bool WithDate { get; set; }
			public string MacroDate { get; set; }
			public bool WithTime { get; set; }
			public string MacroTime { get; set; }
			public bool WithValue { get; set; }
			public string MacroValue { get; set; }
			public bool WithUnit { get; set; }
			public string MacroUnit { get; set; }
		}

		/// <summary>
		/// Slices PatternString between variables: the text after each variable, up to the next one
		/// or the end, becomes that variable's macro, so keys and literal text land in macros
		/// unchanged, e.g. "&lt;&lt;&lt;value&gt;&gt;&gt; &lt;&lt;&lt;unit&gt;&gt;&gt;{ENTER}"
		/// gives MacroValue " " and MacroUnit "{ENTER}". The With checks reject a repeated or
		/// out-of-order variable, e.g. pctime after value returns null, as do unknown names, no
		/// variables at all, or a macro over 30 characters.
		/// </summary>
		public EasyRepresentation GetEasy()
		{
			var parts = Parts;
			var ret = new EasyRepresentation();
			ret.DecimalPointToggle = DecimalPointToggle;
			ret.DisableKeyPresses = DisableKeyPresses;

			var variableParts = parts.Where(p => p.Type == Part.Types.Variable).ToArray();
			if (variableParts.Length == 0)
				return null;

			for (int i = 0; i < variableParts.Length; i++)
			{
				var part = variableParts[i];
				// Lower-cased, so <<<VALUE>>> also counts as value.
				var varName = part.InnerText.ToLower();

				int indexNext = PatternString.Length;
				if (i < variableParts.Length - 1)
				{
					var partNext = variableParts[i + 1];
					indexNext = partNext.Index;
				}

				int macroStart = part.Index + part.Length;
				string macro = PatternString.Substring(macroStart, indexNext - macroStart);
				if (macro == "")
					macro = null;

				if (i == 0)
				{
					int macroBeforeStart = 0;
					if (i > 0)
					{
						var partBefore = variableParts[i - 1];
						macroBeforeStart = partBefore.Index + partBefore.Length;
					}
					string macroBefore = PatternString.Substring(macroBeforeStart, part.Index - macroBeforeStart);
					if (macroBefore == "")
						macroBefore = null;
					ret.MacroBefore = macroBefore;
				}

				switch (varName)
				{
					case CommonVariables.PCDate:
						if (ret.WithDate || ret.WithTime || ret.WithValue || ret.WithUnit)
							return null;
						ret.WithDate = true;
						ret.MacroDate = macro;
						break;
					case CommonVariables.PCTime:
						if (ret.WithTime || ret.WithValue || ret.WithUnit)
							return null;
						ret.WithTime = true;
						ret.MacroTime = macro;
						break;
					case CommonVariables.Value:
						if (ret.WithValue || ret.WithUnit)
							return null;
						ret.WithValue = true;
						ret.MacroValue = macro;
						break;
					case CommonVariables.Unit:
						if (ret.WithUnit)
							return null;
						ret.WithUnit = true;
						ret.MacroUnit = macro;
						break;
					default:
						return null;
				}
			}

			// A few checks
			if (ret.MacroBefore != null && ret.MacroBefore.Length > MaxEasyMacroLength)
				return null;
			if (ret.MacroDate != null && ret.MacroDate.Length > MaxEasyMacroLength)
				return null;
			if (ret.MacroTime != null && ret.MacroTime.Length > MaxEasyMacroLength)
				return null;
			if (ret.MacroUnit != null && ret.MacroUnit.Length > MaxEasyMacroLength)
				return null;
			if (ret.MacroValue != null && ret.MacroValue.Length > MaxEasyMacroLength)
				return null;

			return ret;
		}
		/// <summary>
		/// Rebuilds the string in the fixed order; null macros add nothing, and if everything is
		/// null the setter turns the null string into an empty one, so the result of GetEasy gives
		/// back the same layout.
		/// </summary>
		public void SetFromEasy(EasyRepresentation easy)
		{
			string patternString = easy.MacroBefore;
			if (easy.WithDate)
				patternString += GetVariablePattern(CommonVariables.PCDate) + easy.MacroDate;
			if (easy.WithTime)
				patternString += GetVariablePattern(CommonVariables.PCTime) + easy.MacroTime;
			if (easy.WithValue)
				patternString += GetVariablePattern(CommonVariables.Value) + easy.MacroValue;
			if (easy.WithUnit)
				patternString += GetVariablePattern(CommonVariables.Unit) + easy.MacroUnit;

			PatternString = patternString;
			DecimalPointToggle = easy.DecimalPointToggle;
			DisableKeyPresses = easy.DisableKeyPresses;
		}

		/// <summary>
		/// Starts from an empty pattern, so the string and both flags come only from easy.
		/// </summary>
		public static OutputPattern FromEasy(EasyRepresentation easy)
		{
			var ret = new OutputPattern();
			ret.SetFromEasy(easy);
			return ret;
		}
		#endregion


	}
}
