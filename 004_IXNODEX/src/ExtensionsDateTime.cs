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

        /// <summary>
        /// The date that sorts as text, e.g. 2026-12-18.
        /// </summary>
        public static string ToShortDateStringSortable(this DateTime d)
        {
            return d.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static DateTime StartOfDay(this DateTime d) => d.Date;

        /// <summary>
        /// The last second of the day, e.g. 2026-12-18 23:59:59.
        /// </summary>
        public static DateTime EndOfDay(this DateTime d) => d.Date.AddDays(1).AddSeconds(-1);

        /// <summary>
        /// The latest date not after d that falls on dayOfWeek (d itself when it does).
        /// </summary>
        public static DateTime GetPrevWeekDay(this DateTime d, DayOfWeek dayOfWeek) => d.AddDays(-(((int)d.DayOfWeek - (int)dayOfWeek + 7) % 7));
    }
}
