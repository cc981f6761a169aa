using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using IXNODEX;
using log4net;

namespace IXNODEX.BalanceConnection.Parser.Protocol
{
	public class RegularExpressionBuilder
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(RegularExpressionBuilder));
		
		// special chars replacements
		private const string SavedBracketLeft = @"__BL__";
		private const string SavedBracketRight = @"__BR__";
		private const string SavedStar = @"__STAR__";
		private const string SavedQuestionMark = @"__QUESTION__";

		private VariablePatternRepository _variablePatternRepository;

		public bool NumberedLines { get; set; }

		public RegularExpressionBuilder(VariablePatternRepository variablePatternRepository)
		{
			_variablePatternRepository = variablePatternRepository;
		}

	    public string Build(TextComProtocol.Pattern pattern)
	    {
	        Dictionary<string, VariablePattern> output;
	        return Build(pattern, false, out output);
	    }

		/// <summary>
		/// Build and Regex from a given pattern string, if asPreviewForUser is true,
		/// the variables will be left in their pattern string form. If asPreviewForUser 
		/// is false, the variable parts will be replaced with their corresponding regex
		/// and the resulting string will be used as matcher expression.
		/// </summary>
		/// <param name="pattern">Pattern.</param>
		/// <param name="asPreviewForUser">If set to <c>true</c> as preview for user.</param>
		public string Build(TextComProtocol.Pattern pattern, bool asPreviewForUser, out Dictionary<string, VariablePattern> variablePatterns)
		{
			return this.Process(
				pattern,
				(s) => PrecleanPattern(s, asPreviewForUser),
				(vp) => vp.RegexSnippet,
				asPreviewForUser,
				out variablePatterns);
		}

		public string BuildMatch(TextComProtocol.Pattern pattern, bool asPreviewForUser, Func<string, string> regexMatcher)
		{
			Dictionary<string, VariablePattern> tmp;
			return this.Process(
				pattern,
				(s) => PrebuildPatternForMatch(s, asPreviewForUser),
				(vp) => regexMatcher(vp.RegexSnippet),
				asPreviewForUser,
				out tmp);
		}

		private string Process(TextComProtocol.Pattern pattern, Func<string, string> precleaner, Func<VariablePattern, string> patternReplacer, bool asPreviewForUser, out Dictionary<string, VariablePattern> variablePatterns)
		{
			// extracts the variable data from the pattern string
			var extractor = new PatternVariablesExtractor(_variablePatternRepository);

			// the resulting pattern string
			var processed = "";
			// current pattern processing position
			int curpos = 0;

			// no pattern string has been specified
			if (pattern.PatternString == null)
			{
				_logger.Info ("No pattern given.");
				variablePatterns = null;
				return processed;
			}

			var patternString = pattern.PatternString;

			// convert & remember bracket groups from pattern string
			patternString = this.BuildGroups(patternString);

			// remove unnecessary stuff from pattern string
			// this can also remove [[[...]]] group tags
			patternString = precleaner(patternString);

			// extract the variables from the pattern string
			var locations = extractor.Extract(patternString);

			// format pattern string
			foreach (var loc in locations)
			{
				// length of prefix string till current variable declaration
				int prefixLength = loc.Index - curpos;

				// append prefix string (the processed pattern part) to processed result string
				processed += patternString.Substring(curpos, prefixLength);

                string patternSnippet = patternReplacer(loc.VariablePattern);
                patternSnippet = patternSnippet.Replace("(?<name>", "(?<" + loc.Name + ">");

			    // hotfix
                // if previous string was a any-of-space pattern,
                // and the variable pattern allows the current group to be empty,
                // force the any-of-space pattern to be non-greedy.
                // (the reverse case is handled by the "name:dependant" varpat modifier)
			    if (loc.VariablePattern.AllowsEmpty && processed.EndsWith("[ ]+"))
                    processed = processed.RemoveEndIfExists("[ ]+") + "[ ]*";

			    processed += patternSnippet;

				curpos = loc.EndIndex;
			}

			// add ending
			processed += patternString.Substring(curpos);

			processed = PostcleanPattern(processed, asPreviewForUser);

			variablePatterns = new Dictionary<string, VariablePattern>();
			foreach (var loc in locations)
			{
				variablePatterns[loc.Name] = loc.VariablePattern;
			}

			return processed;
		}

		// <summary>
		// Regex replacing groups: [[[GROUPNAME: content]]] --> variable name prefixes.
		// 
		// This function finds the groups and remembers the names. It will temporarily
		// save two distinct marker characters to mark the group borders, which are not
		// valid pattern chars (BL and BR are BracketLeft and BracketRight, but it could be
		// anything really). If all group markers are removed, in the ProcessVariables function
		// it will prefix the variable names of each group by the remembered group name.
		// </summary> 
		private string BuildGroups(string src)
		{
			// also used as line end markers
			var optionalLine = @"[\r\n]+#####[ ]*[\r\n]+";
			var optionalLineCount = Regex.Matches(src, optionalLine, RegexOptions.Multiline).Count;
			src = Regex.Replace(src, optionalLine, "\n" + SavedBracketLeft, RegexOptions.Multiline);

			for (int a = 0; a < optionalLineCount; a++)
				src += SavedBracketRight + SavedQuestionMark;

			// {@<end>}
			src = Regex.Replace(
				src,
				@"\[\[\[END:[ ]*[\r\n](?<content>.*?)\]\]\]",
				(m) => SavedBracketLeft + SavedQuestionMark + "<end>" + m.Groups["content"].Value + SavedBracketRight,
				RegexOptions.Singleline | RegexOptions.IgnoreCase
			);

			// {variables with prefix}
			src = Regex.Replace(
				src,
				@"\[\[\[(?<groupName>.+?):[ ]*[\r\n](?<content>.*?)\]\]\]",
				(m) => PrefixVariablesByGroupName(m.Groups["groupName"].Value, m.Groups["content"].Value),
				RegexOptions.Singleline
			);

			return src;
		}

		// <summary>
		// placeholder for bracket regex substituation - prefixes all variable names in
		// the groups by their group name as prefix.
		// </summary>
		private string PrefixVariablesByGroupName(string groupName, string content)
		{
			var extractor = new PatternVariablesExtractor(_variablePatternRepository);
			return SavedBracketLeft + extractor.PrefixVariableNames(content, groupName + "_") + SavedBracketRight + SavedStar;
		}

		private static string PrecleanPattern(string src, bool asPreviewForUser)
		{
			src = src.EnsureNoCarriageReturn();

			// some devices use these as newline chars (literally "{CR}" and "{LF}").
			src = src.Replace("{CR}", "\n");
			src = src.Replace("{LF}", "\n");

			// remove empty spaces at the end and at the beginning of a line.
			src = Regex.Replace(src, @"\s+[\n]", "\n", RegexOptions.Singleline);
			src = Regex.Replace(src, @"[\n]\s+", "\n", RegexOptions.Singleline);

			// Escape special chars.
			src = src.Replace(@"[", @"\[");
			src = src.Replace(@"]", @"\]");
			src = src.Replace(@"(", @"\(");
			src = src.Replace(@")", @"\)");

			// Add markers to make the next regexp work
			for (int i = 0; i < 3; i++)
				src = Regex.Replace(src, @"[\n]~(?<pattern>[^\n]+)[\n]", "\n($1)OPTIONALLINEENDMARKER\n", RegexOptions.Singleline);

			// Had problems with lots of newline statements mixed with patterns, convert these 
			// lots of newlines unneded for recognition to something to fake-remove for now
			src = src.Replace("\n*\n", "LOTSOFLINESWEDONTCAREABOUT");

			// remove \t, \v, and \f
			src = Regex.Replace(src, "[\\t\\v\\f]", " ");

			// collapse multiple newlines
			src = Regex.Replace(src, @"\n+", "\n");

			// scales' linefeeds usually add spaces at the end, which would be best described
			// by // [*4*] --> {' }+{2+}, 
			// but this has bad performance cost, so workaround by first: remove trailing spaces...
			src = Regex.Replace(src, @"[ ]+$", "", RegexOptions.Multiline);
			src = Regex.Replace(src, @"^[ ]+", "", RegexOptions.Multiline);
			src = Regex.Replace(src, @"[ ]+", " ");
			// ...then allow empty spaces with linebreaks
			src = src.Replace(@" ", @"[ ]+");

			if (!asPreviewForUser)
			{
				src = Regex.Replace(src, @"\n", @"\n+");
			}

			// more cleaniness for weird breaks
			src = src.Replace(@"LOTSOFLINESWEDONTCAREABOUT", @"[\s\S]*?");

			return src;
		}

		private static string PostcleanPattern(string result, bool asPreviewForUser)
		{
			// (should be removed in the right places upstream)
			// remove superfluous .*'s, because this would cause much worse performance
			result = result.Replace(@".+.+", ".+");
		    result = result.Replace(@".*.+", ".+");
		    result = result.Replace(@".+.*", ".+");
		    result = result.Replace(@".*.*", ".*");
		    result = result.Replace(@"[ ]*[ ]*", @"[ ]*");

			// groups [[[group:content]]] were converted to SavedBracketLeft + "content" +
			// SavedBracketRight (plus saved quantifiers) in BuildGroups; turn these markers
			// into real regex groups and quantifiers now.
			result = result.Replace(SavedBracketLeft, @"(");
			result = result.Replace(SavedBracketRight, @")");
			result = result.Replace(SavedStar, "*");
			result = result.Replace(SavedQuestionMark, "?");

			result = result.Replace(@")OPTIONALLINEENDMARKER\n+", @"\n)?\n*");
			result = result.Replace(@")OPTIONALLINEENDMARKER\n", @"\n)?\n*");
			result = result.Replace(@")OPTIONALLINEENDMARKER[\s\S]*?", @"\n)?[\s\S]*?");
			result = result.Replace(@")OPTIONALLINEENDMARKER", @"\n)?\n*");

			// Now remove repairing readd of lines that
			// were unnecessarily skipped previously
			result = result.Replace(@"\n*[\s\S]*?", @"[\s\S]*");

			return result;
		}

		private static string PrebuildPatternForMatch(string src, bool asPreviewForUser)
		{
			// no changes 
			return src;
		}
	}
}
