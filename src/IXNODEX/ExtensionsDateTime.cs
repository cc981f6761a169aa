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
        /// <summary>ISO 8601 date and time ("2024-03-05T14:30:00"), read alike by every SQL Server language setting.</summary>
        public static string ToSQLString(this DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>The Sage period of the date: year * 1000 + month (March 2024 gives 2024003).</summary>
        public static int ToSagePeriod(this DateTime d) => d.Year * 1000 + d.Month;
        public static DateTime StartOfMonth(this DateTime d) => new DateTime(d.Year, d.Month, 1, 0, 0, 0, d.Kind);
        public static DateTime WithTime(this DateTime d, TimeSpan time) => d.Date + time;
        /// <summary>The first day on or after d that falls on the weekday.</summary>
        public static DateTime GetNextWeekDay(this DateTime d, DayOfWeek weekday) => d.AddDays(((int)weekday - (int)d.DayOfWeek + 7) % 7);
        /// <summary>The ISO 8601 week number (weeks start on Monday, week 1 holds the first Thursday).</summary>
        public static int GetWeekNumber(this DateTime d) => System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d.DayOfWeek >= DayOfWeek.Monday && d.DayOfWeek <= DayOfWeek.Wednesday ? d.AddDays(3) : d, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        /// <summary>The German short weekday name ("Mo", "Di", ...), as the regularity texts are German.</summary>
        public static string GetWeekDayShortString(this DayOfWeek d) => System.Globalization.CultureInfo.GetCultureInfo("de-DE").DateTimeFormat.AbbreviatedDayNames[(int)d];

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
