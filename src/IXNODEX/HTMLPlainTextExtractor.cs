/*
 * Converts HTML to plain text by keeping only the body content when a body element is found,
 * turning br tags into newlines, deleting the remaining tags, and decoding HTML entities.
 */
using System.Text.RegularExpressions;
using System.Web;

namespace IXNODEX
{
	public static class HTMLPlainTextExtractor
	{
		public static string ExtractPlainText(string html)
		{
			string inner = ExtractBodyHtml(html);

			return StripTags(inner);
		}

		public static string StripTags(string html)
		{
			// Line breaks are converted first because the tag regex would otherwise delete them.
			html = html.Replace("<br>", "\n").Replace("<br />", "\n").Replace("<br/>", "\n");

			string result = StripTagsRegex.Replace(html, "");

			//remove MS Word Office tags
			result = result.Replace("<o:p>", "").Replace("</o:p>", "");

			// Entities are decoded last, so encoded brackets such as &lt;b&gt; stay as text
			// instead of being stripped as tags.
			result = DecodeEntities(result);

			return result;
		}

		private static string DecodeEntities(string text)
		{
			text = HttpUtility.HtmlDecode(text);

			return text;
		}

		private static string ExtractBodyHtml(string html)
		{
			string result;

			// The greedy capture runs to the last closing body tag.
			Match m = ExtractBodyRegex.Match(html);

			if (m.Success)
				result = m.Groups["body"].Value;
			else
				result = html;

			return result;
		}

		static Regex StripTagsRegex
			= new Regex("</?\\w+(?:\\s+[-\\w:]+(?:=(?:\"[^>\"]*\"|'[^>']*'|[-\\w:;,\\./#=&_\\?@()\\+%!*]*))?)*\\s*/?>",
				RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

		static Regex ExtractBodyRegex
			= new Regex("<body[^>]*?>(?<body>[\\s\\S]*)</body>",
				RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
	}
}
