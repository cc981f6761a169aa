/*
 * Translates a text key into a language; the two flags, both true by default, choose language and
 * key fallbacks.
 */
namespace IXNODEX {
    public interface ITranslator {
        string Translate(string languageShort, string textInternalName, bool withLanguageFallback = true, bool withFallbackToKey = true);
    }
}
