/*
 * Holds country name and two-letter code constants, and recognises Austria from its short code,
 * German name or English name. IsAustria hands the three Austria constants to HasNameOrShort,
 * which returns false for null and otherwise compares the input with each candidate using
 * EqualsCaseInsensitive.
 */
using static IXNODEX.Helper;

namespace IXNODEX
{
    public static class Countries
    {
        public const string GermanyNameDE = "Deutschland";
        public const string GermanyNameEN = "Germany";
        public const string GermanyShort = "DE";
        public const string SwitzerlandNameDE = "Schweiz";
        public const string SwitzerlandNameEN = "Switzerland";
        public const string SwitzerlandShort = "CH";
        public const string AustriaNameDE = "Österreich";
        public const string AustriaNameEN = "Austria";
        public const string AustriaShort = "AT";
        public const string ItalyNameDE = "Italien";
        public const string ItalyNameEN = "Italy";
        public const string ItalyShort = "IT";
        public const string FranceShort = "FR";
        public const string NederlandsShort = "NL";
        public const string SpainShort = "ES";
        public const string GBShort = "GB";
        public const string UKShort = "UK";

        public static bool IsAustria(string countryNameOrShort)
        {
            return HasNameOrShort(countryNameOrShort, AustriaShort, AustriaNameDE, AustriaNameEN);
        }

        /// <summary>
        /// Returns true when the input matches any of the three candidates ignoring case. For
        /// IsAustria, both "at" and "AUSTRIA" match. Null input returns false before any comparison
        /// is made.
        /// </summary>
        private static bool HasNameOrShort(string countryNameOrShort, string shortName, string austriaNameDE, string austriaNameEN)
        {
            if (countryNameOrShort == null)
                return false;
            return (countryNameOrShort.EqualsCaseInsensitive(shortName) || countryNameOrShort.EqualsCaseInsensitive(austriaNameDE) || countryNameOrShort.EqualsCaseInsensitive(austriaNameEN));
        }

    }
}
