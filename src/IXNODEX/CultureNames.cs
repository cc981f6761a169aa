/*
 * Culture name constants in .NET's language-region form, one per listed language, from en-GB to
 * zh-CN.
 */
namespace IXNODEX
{
	public static class CultureNames
	{
		public const string enGB = "en-GB";
		public const string deDE = "de-DE";
		public const string frFR = "fr-FR";
		public const string itIT = "it-IT";
		public const string esES = "es-ES";
		public const string ptPT = "pt-PT";
		public const string nlNL = "nl-NL";
		public const string zhCN = "zh-CN";
	}

}
