/*
 * Scales a TimeSpan by a factor, for example 2 seconds times 1.5 gives 3 seconds.
 */
using System;



namespace IXNODEX
{
    public static class ExtensionsDateTime
    {
        public static TimeSpan Multiply(this TimeSpan t, int fac)
        {
            // Multiplying in decimal cannot overflow here, and a result beyond the long range
            // throws OverflowException on the cast.
            return new TimeSpan((long)((decimal)t.Ticks * fac));
        }

        public static TimeSpan Multiply(this TimeSpan t, double fac)
        {
            return new TimeSpan((long)(t.Ticks * fac));
        }

        /// <summary>
        /// Date and time that sort as text, e.g. 2026-12-18 10:47:59.
        /// </summary>
        public static string ToStringSortable(this DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
