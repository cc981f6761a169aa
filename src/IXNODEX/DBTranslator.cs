/*
 * Looks up translation keys in a database for a given language and keeps the results in a static
 * dictionary per language, which all instances share. The Translate overload without a language
 * uses LanguageShort. Both overloads end in a locked lookup that reads the cache and, on a miss,
 * queries the database through TranslateInternal. The cache stores the raw database result, and
 * the fallback to the key is applied afterwards on each call. ClearCache empties the shared cache
 * for every language.
 */
using System;
namespace IXNODEX
{
	/// <summary>
	/// Translates texts by database lookup, cached per language.
	/// </summary>
	[Obsolete]
	public class DBTranslator : ITranslatorWithLanguagePreset
	{
		public string LanguageShort { get; set; }

		/// <summary>
		/// The outer key is the language short code and the inner key is the text. Inner values
		/// come from TranslateInternal called with key fallback switched off.
		/// </summary>
		static System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> _cache
			= new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();

		static object _cacheLock = new object();

		public static void ClearCache()
		{
			lock (_cacheLock)
			{
				_cache.Clear();
			}
		}

		/// <summary>
		/// This method takes no lock itself; its only caller holds _cacheLock around it.
		/// </summary>
		static System.Collections.Generic.Dictionary<string, string> GetCache(string languageShort)
		{
			return _cache.TryGetOrSetValue(languageShort, ls => new System.Collections.Generic.Dictionary<string, string>());
		}

		IDKDDBConnection _databaseConnection;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="databaseConnection"></param>
		public DBTranslator(IDKDDBConnection databaseConnection)
		{
			_databaseConnection = databaseConnection;
		}

		/// <summary>
		/// Translation in the preset language
		/// </summary>
		/// <param name="text"></param>
		/// <param name="withLanguageFallback"></param>
		/// <param name="withFallback"></param>
		/// <returns></returns>
		public string Translate(string text, bool withLanguageFallback = true, bool withFallback = true)
		{
			return Translate(LanguageShort, text, withLanguageFallback, withFallback);
		}

		/// <summary>
		/// Translation 
		/// </summary>
		/// <param name="languageShort"></param>
		/// <param name="text"></param>
		/// <param name="withLanguageFallback"></param>
		/// <param name="withFallbackToKey"></param>
		/// <returns></returns>
		public string Translate(string languageShort, string text, bool withLanguageFallback = true, bool withFallbackToKey = true)
		{
			// Only the language-fallback mode is accepted, so TranslateInternal is always reached
			// with true and calls Common.Translate_WithFallback.
			if (!withLanguageFallback)
				throw new IXNODEXNotImplementedException("TODO");

			lock (_cacheLock)
			{
				var cache = GetCache(languageShort);
				// Key fallback is off here, so one cached entry serves callers passing either
				// value of withFallbackToKey. The database call runs while the lock is held.
				var r = cache.TryGetOrSetValue(text, t => TranslateInternal(languageShort, t, withLanguageFallback, false));
				// Replaces a null result with the key only when the caller asks for it.
				return (r == null && withFallbackToKey) ? text : r;
			}
		}

		string TranslateInternal(string languageShort, string text, bool withLanguageFallback = true, bool withFallbackToKey = true)
		{
			var r = _databaseConnection.CallSingle(withLanguageFallback ? "Common.Translate_WithFallback" : "Common.Translate",
				"i18n",
				text,
				"languageShort",
				languageShort);
			// A missing result and a database NULL are handled the same way.
			if (r == null || Convert.IsDBNull(r))
			{
				if (withFallbackToKey)
					return text;
				else
					return null;
			}
			else
				return (String)r;
		}
	}
}
