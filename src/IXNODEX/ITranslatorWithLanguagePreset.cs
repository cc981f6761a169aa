namespace IXNODEX {
    /// <summary>
    /// This translator is / should be a translator with preset language or options like a single language translator for a dedicated user or object etc...
    /// </summary>
    public interface ITranslatorWithLanguagePreset : ITranslator {
        string LanguageShort { get; set; }
        string Translate(string textInternalName, bool withLanguageFallback = true, bool withFallbackToKey = true);
    }
}
