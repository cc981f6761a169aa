/*
 * Fixed values shared by the base library: the default text encoding of received data, the unit
 * conversion and physical constants the calculations need, and the markers for "not set" (an int
 * of int.MinValue, a double that is NaN, infinite or int.MinValue, a date of DateTime.MinValue)
 * together with the IsValid tests for them.
 */
using System;
using System.Text;

namespace IXNODEX
{
    public static class Constants
    {
        /// <summary>When this program run started.</summary>
        public static readonly DateTime ApplicationStartDate = System.Diagnostics.Process.GetCurrentProcess().StartTime;

        /// <summary>
        /// Windows code page 1252 (Western European). Under Mono it comes from the I18N assemblies.
        /// </summary>
        public static readonly Encoding DefaultEncoding = Encoding.GetEncoding(1252);

        public const double MmPerInch = 25.4;

        /// <summary>
        /// Marks a date that is not set.
        /// </summary>
        public static readonly DateTime INVALIDDATE = DateTime.MinValue;

        /// <summary>
        /// The conventional value of air density, 1.2 kg/m³ (OIML R 111), used for air buoyancy
        /// of weighings. A new instance on every call, so callers may change it.
        /// </summary>
        public static DensityValue ConventionalAirDensityValue
        {
            get { return DensityValue.FromKgPerM3(1.2); }
        }

        /// <summary>
        /// False for int.MinValue, the mark of an unset int such as UnitValue.Digits.
        /// </summary>
        public static bool IsValid(int i)
        {
            return i != int.MinValue;
        }

        /// <summary>
        /// False for NaN, the infinities and int.MinValue, the marks of an unset double (a
        /// GravityValue uncertainty starts as negative infinity, or int.MinValue when parsed).
        /// </summary>
        public static bool IsValid(double d)
        {
            return !double.IsNaN(d) && !double.IsInfinity(d) && d != int.MinValue;
        }
    }
}
