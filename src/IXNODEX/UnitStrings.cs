/*
 * Collects the unit symbols used across the program as string constants, grouped by quantity.
 * AppendUnit joins a formatted number to a unit. Only the bare degree sign is written without a
 * space; every other unit is separated by one space. Several quantities offer a second spelling
 * through the Alternative constants.
 */
using System.Security.Policy;

namespace IXNODEX
{
    public static class UnitStrings
    {
        /// <summary>
        /// Temperature and Celsius hold the same text, so comparing a unit with either gives the
        /// same result.
        /// </summary>
        public const string Temperature = "°C";
        public const string Humidity = "%";

        public const string Pascal = "Pa";
        public const string HektoPascal = "hPa";

        public const string MuGram = "µg";
        public const string MilliGram = "mg";
        public const string Gram = "g";
        public const string KiloGram = "kg";
        public const string Ton = "t";
        public const string Carat = "ct";

        public const string MicroNewton = "µN";
        public const string CentiNewton = "cN";
        public const string MilliNewton = "mN";
        public const string Newton = "N";
        public const string KiloNewton = "kN";
        public const string MegaNewton = "MN";

        public const string PicoMeter = "pm";
        public const string NanoMeter = "nm";
        public const string MicroMeter = "µm";
        public const string MilliMeter = "mm";
        public const string CentiMeter = "cm";
        public const string DeciMeter = "dm";
        public const string Meter = "m";
        public const string KiloMeter = "km";

        /// <summary>
        /// These seven match the strings TimeUnit builds its static units from and the symbols
        /// TimeUnit.FromString rewrites unit words into.
        /// </summary>
        public const string MilliSecond = "ms";
        public const string Second = "s";
        public const string Minute = "min";
        public const string Hour = "h";
        public const string Day = "d";
        public const string Month = "mon";
        public const string Year = "yr";

        /// <summary>
        /// Dollar and the USDollar forms are separate strings, so a plain comparison treats "$" and
        /// "USD" as different units.
        /// </summary>
        public const string Dollar = "$";
        public const string USDollar = "US$";
        public const string USDollarAlternative = "USD";
        public const string Euro = "€";
        public const string EuroAlternative = "EUR";
        public const string JpYen = "JPY";
        public const string Rmb = "CNY";
        public const string RmbAlternative = "RMB";
        public const string CHF = "CHF";
        public const string BritishPound = "£";
        public const string BritishPoundoAlternative = "GBP";

        public const string mVpV = "mV/V";
        public const string mVpVpN = "mV/V/N";

        public const string MetersPerSecond2 = "m/s²";
        public const string MilliMetersPerSecond2 = "mm/s²";

        public const string DeziBel = "dB";

        public const string MilliMetersPerMinute = "mm/min";
        public const string CentiMetersPerMinute = "cm/min";
        public const string MetersPerMinute = "m/min";
        public const string MetersPerSecond = "m/s";
        public const string KiloMetersPerHour = "km/h";

        public const string DegreesPerSecond = "°/s";

        public const string Lux = "lx";

        public const string Hertz = "Hz";
        public const string KiloHertz = "kHz";
        public const string MegaHertz = "MHz";

        public const string MilliNewtonMeter = "mNm";
        public const string NewtonMeter = "Nm";
        public const string KiloNewtonMeter = "kNm";
        public const string MegaNewtonMeter = "MNm";

        public const string NewtonPerSecond = "N/s";

        public const string MegaVolt = "MV";
        public const string KiloVolt = "kV";
        public const string Volt = "V";
        public const string MilliVolt = "mV";

        public const string Ampere = "A";
        public const string MilliAmpere = "mA";

        public const string Liter = "l";
        public const string MilliLiter = "ml";
        public const string MicroLiter = "µl";

        public const string SquareM = "m²";
        public const string SquareCM = "cm²";
        public const string SquareMM = "mm²";

        public const string CubicM = "m³";
        public const string CubicCM = "cm³";
        public const string CubicMM = "mm³";

        public const string KgPerM3 = "kg/m³";
        public const string GPerCm3 = "g/cm³";

        /// <summary>
        /// Degrees is the only constant IsSpaceLessUnit checks; Celsius starts with the same sign
        /// but is still spaced.
        /// </summary>
        public const string Degrees = "°";
        public const string Celsius = "°C";


        /// <summary>
        /// Examples: AppendUnit("45", "°") gives "45°", AppendUnit("20", "°C") gives "20 °C", and
        /// AppendUnit("3", "mm") gives "3 mm".
        /// </summary>
        public static string AppendUnit(string str, string unit)
        {
            if (IsSpaceLessUnit(unit))
                return str + unit;
            return str + " " + unit;
        }

        private static bool IsSpaceLessUnit(string unit)
        {
            // This is plain string equality, so only the exact text "°" matches. "°/s" counts as
            // spaced, and a null unit yields the text followed by a trailing space.
            return unit == Degrees;
        }
    }
}
