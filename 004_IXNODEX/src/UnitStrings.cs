/*
 * Collects unit symbols as string constants grouped by quantity, plus currency signs and codes.
 * Each constant is the exact symbol text, so matching must be an exact, case-sensitive comparison:
 * "MV" and "mV", "MN" and "mN", and "MNm" and "mNm" differ only in case. Several symbols are
 * prefixes of others, such as "m" of "mm", "min" and "m/s", so a parser has to match whole tokens
 * or try longer symbols first.
 */
namespace IXNODEX
{
    public static class UnitStrings
    {
        #region Temperatur

        /// <summary>
        /// Same text as Celsius, so a lookup from a symbol back to its constant cannot tell the two
        /// apart, and a map keyed by symbol would get this key twice.
        /// </summary>
        public const string Temperature = "°C";

        #endregion

        #region Humidity

        /// <summary>
        /// A bare percent sign; nothing in the text marks it as humidity, so it equals any other
        /// percentage symbol.
        /// </summary>
        public const string Humidity = "%";

        #endregion

        #region Druck

        /// <summary>
        /// Pa
        /// </summary>
        public const string Pascal = "Pa";
        /// <summary>
        /// hPa
        /// </summary>
        public const string HektoPascal = "hPa";
        #endregion

        #region Masse

        /// <summary>
        /// µg
        /// </summary>
        public const string MuGram = "µg";
        /// <summary>
        /// mg
        /// </summary>
        public const string MilliGram = "mg";
        /// <summary>
        /// g
        /// </summary>
        public const string Gram = "g";
        /// <summary>
        /// kg
        /// </summary>
        public const string KiloGram = "kg";
        /// <summary>
        /// t
        /// </summary>
        public const string Ton = "t";
        /// <summary>
        /// ct
        /// </summary>
        public const string Carat = "ct";
        #endregion

        #region Kraft

        /// <summary>
        /// µN
        /// </summary>
        public const string MicroNewton = "µN";
        /// <summary>
        /// cN
        /// </summary>
        public const string CentiNewton = "cN";
        /// <summary>
        /// mN
        /// </summary>
        public const string MilliNewton = "mN";
        /// <summary>
        /// N
        /// </summary>
        public const string Newton = "N";
        /// <summary>
        /// kN
        /// </summary>
        public const string KiloNewton = "kN";
        /// <summary>
        /// MN
        /// </summary>
        public const string MegaNewton = "MN";
        #endregion

        #region Länge

        /// <summary>
        /// pm
        /// </summary>
        public const string PicoMeter = "pm";
        /// <summary>
        /// nm
        /// </summary>
        public const string NanoMeter = "nm";
        /// <summary>
        /// µm
        /// </summary>
        public const string MicroMeter = "µm";
        /// <summary>
        /// mm
        /// </summary>
        public const string MilliMeter = "mm";
        /// <summary>
        /// cm
        /// </summary>
        public const string CentiMeter = "cm";
        /// <summary>
        /// dm
        /// </summary>
        public const string DeciMeter = "dm";
        /// <summary>
        /// m
        /// </summary>
        public const string Meter = "m";
        /// <summary>
        /// km
        /// </summary>
        public const string KiloMeter = "km";
        #endregion

        #region Time

        /// <summary>
        /// ms
        /// </summary>
        public const string MilliSecond = "ms";
        /// <summary>
        /// A single letter that also ends "m/s", "N/s" and "°/s", so a substring search for it
        /// finds those too.
        /// </summary>
        public const string Second = "s";
        /// <summary>
        /// min
        /// </summary>
        public const string Minute = "min";
        /// <summary>
        /// h
        /// </summary>
        public const string Hour = "h";
        /// <summary>
        /// d
        /// </summary>
        public const string Day = "d";

        /// <summary>
        /// Month and Year have no fixed length in seconds, unlike ms through d, so converting
        /// between them and the shorter units needs a calendar rule.
        /// </summary>
        public const string Month = "mon";
        public const string Year = "yr";
        #endregion

        #region Currency

        /// <summary>
        /// Several currencies get more than one constant, such as a sign and a code. "$" also
        /// occurs inside "US$", so a containment match has to test "US$" first.
        /// </summary>
        public const string Dollar = "$";
        public const string USDollar = "US$";
        public const string USDollarAlternative = "USD";
        public const string Euro = "€";
        public const string EuroAlternative = "EUR";
        public const string JpYen = "JPY";
        /// <summary>
        /// Holds the ISO 4217 code; RmbAlternative is a second spelling for the same currency.
        /// </summary>
        public const string Rmb = "CNY";
        public const string RmbAlternative = "RMB";
        public const string CHF = "CHF";
        public const string BritishPound = "£";
        public const string BritishPoundoAlternative = "GBP";

        #endregion

        #region Other Units

        /// <summary>
        /// Compound units are single strings: "mV/V/N" is its own symbol and is not assembled from
        /// mVpV and Newton.
        /// </summary>
        public const string mVpV = "mV/V";
        public const string mVpVpN = "mV/V/N";

        #endregion

        #region Acceleration
        /// <summary>
        /// Exponents are superscript characters, as in the area and volume units, so ASCII input
        /// such as "m/s2" does not equal this constant.
        /// </summary>
        public const string MetersPerSecond2 = "m/s²";
        public const string MilliMetersPerSecond2 = "mm/s²";
        #endregion

        #region Decibel

        public const string DeziBel = "dB";

        #endregion

        #region Speed

        public const string MilliMetersPerMinute = "mm/min";
        public const string CentiMetersPerMinute = "cm/min";
        public const string MetersPerMinute = "m/min";
        public const string MetersPerSecond = "m/s";
        public const string KiloMetersPerHour = "km/h";
        public const string DegreesPerSecond = "°/s";

        #endregion

        #region Light

        public const string Lux = "lx";

        #endregion

        #region Frequency

        /// <summary>
        /// Prefixes keep their conventional case: "kHz" has a lowercase k and "MHz" an uppercase M.
        /// </summary>
        public const string Hertz = "Hz";
        public const string KiloHertz = "kHz";
        public const string MegaHertz = "MHz";

        #endregion

        #region Torque

        public const string MilliNewtonMeter = "mNm";
        public const string NewtonMeter = "Nm";
        public const string KiloNewtonMeter = "kNm";
        public const string MegaNewtonMeter = "MNm";

        #endregion


        #region NewtonPerSeconds

        /// <summary>
        /// N/s
        /// </summary>
        public const string NewtonPerSecond = "N/s";
        #endregion


        #region Voltage

        public const string MegaVolt = "MV";
        public const string KiloVolt = "kV";
        public const string Volt = "V";
        public const string MilliVolt = "mV";

        #endregion

        #region Current

        public const string Ampere = "A";
        public const string MilliAmpere = "mA";

        #endregion

        #region Volume

        /// <summary>
        /// A lowercase l, so an uppercase "L" does not match it.
        /// </summary>
        public const string Liter = "l";
        public const string MilliLiter = "ml";
        public const string MicroLiter = "µl";

        #endregion

        #region Area
        public const string SquareM = "m²";
        public const string SquareCM = "cm²";
        public const string SquareMM = "mm²";
        #endregion

        #region Body

        public const string CubicM = "m³";
        public const string CubicCM = "cm³";
        public const string CubicMM = "mm³";
        public const string KgPerM3 = "kg/m³";
        public const string GPerCm3 = "g/cm³";

        #endregion

        #region Angle

        public const string Degrees = "°";

        #endregion

        #region Compounds

        /// <summary>
        /// Repeats the text of Temperature and starts with the same "°" as Degrees and
        /// DegreesPerSecond.
        /// </summary>
        public const string Celsius = "°C";

        #endregion
    }
}
