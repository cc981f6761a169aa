/*
 * Models a language as a mutable record of database id, short code and German display name, with
 * constants for common codes and names. Static properties and FromShort build new instances on
 * demand instead of sharing cached ones, and equality compares only the short code, so instances
 * created separately still compare equal when their codes match.
 */
using System;

namespace IXNODEX
{
    /// <summary>
    ///     Representation of a language (ISO code, id in database)
    /// </summary>
    [Serializable]
    public class Language
    {
        /// <summary>
        /// Each language gets its short code, a one-letter ShortSage variant and German and English
        /// names; Chinese repeats CN for both codes, and Polish, Russian and Czech have only a
        /// short code.
        /// </summary>
        public const string GermanNameDE = "Deutsch";
        public const string GermanNameEN = "German";
        public const string GermanShort = "DE";
        public const string GermanShortSage = "D";

        public const string EnglishNameDE = "Englisch";
        public const string EnglishNameEN = "English";
        public const string EnglishShort = "EN";
        public const string EnglishShortSage = "E";

        public const string FrenchShort = "FR";
        public const string FrenchShortSage = "F";
        public const string FrenchNameDE = "Franzözisch";
        public const string FrenchNameEN = "French";

        public const string SpanishShort = "ES";
        public const string SpanishShortSage = "S";
        public const string SpanishNameDE = "Spanisch";
        public const string SpanishNameEN = "Spanish";

        public const string ItalianShort = "IT";
        public const string ItalianShortSage = "I";
        public const string ItalianNameDE = "Italienisch";
        public const string ItalianNameEN = "Italian";

        public const string DutchShort = "NL";
        public const string DutchShortSage = "N";
        public const string DutchNameDE = "Niederländisch";
        public const string DutchNameEN = "Dutch";

        public const string PortugueseShort = "PT";
        public const string PortugueseShortSage = "P";
        public const string PortugueseNameDE = "Portugisisch";
        public const string PortugueseNameEN = "Portuguese";

        public const string PolishShort = "PL";

        public const string RussianShort = "RU";

        public const string CzechShort = "CZ";

        public const string ChineseShort = "CN";
        public const string ChineseShortSage = "CN";
        public const string ChineseNameDE = "Chinesisch";
        public const string ChineseNameEN = "Chinese";

        private int _languageID;
        private string _languageNameGerman;
        private string _languageShort;

        /// <summary>
        ///     Default constructor used by the xml serializer
        /// </summary>
        protected Language()
        {
        }

        /// <summary>
        /// Stores the values exactly as given, with no check for null or empty; languageName
        /// becomes LanguageNameGerman.
        /// </summary>
        public Language(int languageID, string languageShort, string languageName)
        {
            _languageID = languageID;
            _languageShort = languageShort;
            _languageNameGerman = languageName;
        }

        public int LanguageID
        {
            get => _languageID;
            set => _languageID = value;
        }

        public string LanguageShort
        {
            get => _languageShort;
            set => _languageShort = value;
        }

        public string LanguageNameGerman
        {
            get => _languageNameGerman;
            set => _languageNameGerman = value;
        }

        /// <summary>
        /// Each read creates a fresh instance, so changing one through its public setters never
        /// affects the next read; German and English get ids 0 and 1, while French gets -1, the
        /// same id FromShort gives every language. Equality still holds across reads, since it
        /// compares LanguageShort.
        /// </summary>
        public static Language German => new Language(0, GermanShort, GermanNameDE);
        public static Language English => new Language(1, EnglishShort, EnglishNameDE);
        public static Language French => new Language(-1, FrenchShort, FrenchNameDE);

        /// <summary>
        /// The casts to object make the null tests reference checks instead of calling this
        /// operator again; two nulls are equal, a null and a non-null are not, and otherwise Equals
        /// decides.
        /// </summary>
        public static bool operator ==(Language a, Language b)
        {
            if ((object) a == null) return (object) b == null;
            return a.Equals(b);
        }

        public static bool operator !=(Language a, Language b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Only LanguageShort counts, compared with string ==, which is ordinal and case-sensitive:
        /// FromShort("DE") equals German even though their ids are -1 and 0, but "de" and "DE"
        /// differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            var comp = obj as Language;
            if (comp == null) return false;
            return comp.LanguageShort == LanguageShort;
        }

        public override int GetHashCode()
        {
            return _languageShort?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Creates a default languages fromShort a languageshortname
        /// </summary>
        /// <param name="languageShort"></param>
        /// <returns></returns>
        public static Language FromShort(string languageShort)
        {
            // Every result starts with id -1 and name "?"; only an exact, case-sensitive match
            // against six codes fills in the German name. For example FromShort("IT") gives (-1,
            // "IT", "Italienisch"), while "ES", "CN", "it" or null keep "?" and the code as
            // passed.
            var language = new Language(-1, languageShort, "?");
            switch (languageShort)
            {
                case GermanShort:
                    language.LanguageNameGerman = GermanNameDE;
                    break;
                case EnglishShort:
                    language.LanguageNameGerman = EnglishNameDE;
                    break;
                case FrenchShort:
                    language.LanguageNameGerman = FrenchNameDE;
                    break;
                case ItalianShort:
                    language.LanguageNameGerman = ItalianNameDE;
                    break;
                case DutchShort:
                    language.LanguageNameGerman = DutchNameDE;
                    break;
                case PortugueseShort:
                    language.LanguageNameGerman = PortugueseNameDE;
                    break;
            }

            return language;
        }
    }
}
