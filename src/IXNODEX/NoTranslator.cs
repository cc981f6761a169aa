namespace IXNODEX
{
	/// <summary>
	/// No translation
	/// </summary>
	public class NoTranslator : ITranslator
	{
		/// <summary>
		/// No translation
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public string Translate(string text)
		{
			return text;
		}

		/// <summary>
		/// No translation
		/// </summary>
		/// <param name="languageShort"></param>
		/// <param name="text"></param>
		/// <param name="withLanguageFallback"></param>
		/// <param name="withFallbackToKey"></param>
		/// <returns></returns>
		public string Translate(string languageShort, string text, bool withLanguageFallback = true, bool withFallbackToKey = true)
		{
			return text;
		}

		/// <summary>
		/// Read only languageshort, it's EN
		/// </summary>
		public string LanguageShort
		{
			get
			{
				return "EN";
			}
			set
			{
			}
		}
	}
}
