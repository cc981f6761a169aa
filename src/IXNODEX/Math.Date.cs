/*
 * Models a date range with inclusive limits From and To and builds common ranges relative to
 * DateTime.Now, such as today, this week, last month and year-back spans. Each relative factory
 * recomputes from the current time and attaches a German description that ToString prefers.
 * FromString turns text into a range by trying a Specs name, then a single date, then two dates
 * joined by '-'. Day-based queries (ContainsDay, IsSingleDay, CountDays, IntersectsWith) compare
 * calendar dates only, while TimeSpan, Mid and the factor methods use exact times. Equality,
 * ordering and hashing use only From and To.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
    /// <summary>
    ///  Date range
    /// </summary>
    public class DateInterval : IComparable<DateInterval>
    {
        /// <summary>
        /// Each member names a static factory property of the same name; FromSpec maps them one to
        /// one for FromString.
        /// </summary>
        public enum Specs
        {
            Today,
            Tomorrow,
            Yesterday,

            ThisWeek,
            NextWeek,
            LastWeek,

            ThisMonth,
            NextMonth,
            LastMonth,

            ThisYear,
            NextYear,
            LastYear,

            WeekBackFromNow,
            MonthBackFromNow,
            YearBackFromNow
        }

        /// <summary>
        /// Returned by ToString whenever it is non-null. Equals and GetHashCode ignore it.
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Lower Limit
        /// </summary>
        public DateTime From { get; protected set; }

        /// <summary>
        /// Upper Limit
        /// </summary>
        public DateTime To { get; protected set; }

        /// <summary>
        /// Date in the exact middle of the two limits
        /// </summary>
        public DateTime Mid { get { return GetDateInMiddle(0.5); } }

        /// <summary>
        /// Constructor: invalid interval
        /// </summary>
        public DateInterval()
            : this(Constants.INVALIDDATE, Constants.INVALIDDATE, null)
        {
        }



        /// <summary>
        /// Constructor: Number of days from a date
        /// </summary>
        /// <param name="from"></param>
        /// <param name="days"></param>
        public DateInterval(DateTime from, int days, string description = null) : this(from, from.AddDays(days), description)
        {
        }

        /// <summary>
        /// Constructor: explicit limits
        /// </summary>
        /// <param name="from">Include this day</param>
        /// <param name="to"></param>
        public DateInterval(DateTime from, DateTime to, string description = null)
        {
            // No check that To is not before From; a reversed range makes CountDays and TimeSpan
            // negative.
            From = from;
            To = to;

            Description = description;
        }

        public int CountDays
        {
            get
            {
                // Counts date boundaries, not 24-hour spans. For example, 1 Mar 23:00 to 3 Mar
                // 01:00 gives 2, and a single-day range gives 0.
                return (int)Math.Round(To.Date.Subtract(From.Date).TotalDays, 0, MidpointRounding.AwayFromZero);
            }
        }

        public bool IsSingleDay
        {
            get { return From.Date == To.Date; }
        }

        public bool ContainsDay(DateTime date)
        {
            date = date.Date;
            return From.Date <= date && date <= To.Date;
        }
        /// <summary>
        /// Each day keeps From's time of day. For example, 1 Mar 12:00 to 3 Mar 10:00 yields 1 Mar
        /// 12:00 and 2 Mar 12:00, because 3 Mar 12:00 is past To.
        /// </summary>
        public IEnumerable<DateTime> Days
        {
            get
            {
                for (var day = From; day <= To; day = day.AddDays(1))
                    yield return day;
            }
        }

		/// <summary>
		/// Both limits equal date itself, so ToString shows one date when date is at midnight.
		/// </summary>
		public static DateInterval FromDay(DateTime date)
        {
            return new DateInterval(date, date);
        }

	

		public static DateInterval Tomorrow
        {
            get { DateTime tomorrow = DateTime.Now.AddDays(1); return new DateInterval(tomorrow.Date, tomorrow.EndOfDay(), "morgen"); }
        }

        public static DateInterval Today
        {
            get { DateTime today = DateTime.Now; return new DateInterval(today.Date, today.EndOfDay(), "heute"); }
        }

        public static DateInterval Yesterday
        {
            get { DateTime yesterday = DateTime.Now.AddDays(-1); return new DateInterval(yesterday.Date, yesterday.EndOfDay(), "gestern"); }
        }

        /// <summary>
        /// Days back from now
        /// </summary>
        public static DateInterval WeekBackFromNow
        {
            // Exact moments, not aligned to midnight: now minus 7 days up to now.
            get { DateTime now = DateTime.Now; return new DateInterval(now - TimeSpan.FromDays(7), now, "eine Woche zurück"); }
        }

        public static DateInterval MonthBackFromNow
        {
            // 30.4375 days is 365.25 / 12, an average month length.
            get { DateTime now = DateTime.Now; return new DateInterval(now - TimeSpan.FromDays(30.4375), now, "ein Monat zurück"); }
        }

		public static DateInterval YearBackFromNow
		{
			get { DateTime now = DateTime.Now; return new DateInterval(now - TimeSpan.FromDays(365.25), now, "ein Jahr zurück"); }
		}

		public static DateInterval ThisYear
        {
            get { return Year(DateTime.Now.Year, "dieses Jahr"); }
        }

        public static DateInterval NextYear
        {
            get { return Year(DateTime.Now.Year + 1, "nächstes Jahr"); }
        }

        public static DateInterval LastYear
        {
            get { return Year(DateTime.Now.Year - 1, "letztes Jahr"); }
        }

        public static DateInterval Year(int year, string description = null)
        {
            // Runs from 1 Jan 00:00 to one second before the next 1 Jan. The default description
            // is "Jahr " plus the year.
            return new DateInterval(new DateTime(year, 1, 1), new DateTime(year + 1, 1, 1).AddSeconds(-1), description ?? "Jahr " + year);
        }

        public static DateInterval ThisMonth
        {
            get { var now = DateTime.Now; return Month(now.Year, now.Month, "dieser Monat"); }
        }

        public static DateInterval NextMonth
        {
            get { var now = DateTime.Now; return Month(now.Year, now.Month + 1, "nächster Monat"); }
        }

        public static DateInterval LastMonth
        {
            get { var now = DateTime.Now; return Month(now.Year, now.Month - 1, "letzer Monat"); }
        }

        /// <summary>
        /// Month may be outside 1 to 12 and is normalised into the year. For example, 13 becomes
        /// January of year+1, 0 becomes December of year-1, and -1 becomes November of year-1. The
        /// range ends one second before the first of the following month. The default description
        /// is year-month without padding, such as "2024-3".
        /// </summary>
        public static DateInterval Month(int year, int month, string description = null)
        {
            if (month > 12)
            {
                year = year + (month - 1) / 12; month = (month - 1) % 12 + 1;
            }
            else if (month < 1)
            {
                year = year - (-month / 12 + 1); month = 12 + month % 12;
            }


            return new DateInterval(new DateTime(year, month, 1),
                month == 12 ? new DateTime(year + 1, 1, 1).AddSeconds(-1) : new DateTime(year, month + 1, 1).AddSeconds(-1),
                description ?? year + "-" + month);
        }


        /// <summary>
        ///  From the start of the month cnt - 1 months back until the end of last month
        /// </summary>
        public static DateInterval LastMonths(int cnt)
        {
            DateTime now = DateTime.Now;
            // In June with cnt=3, this runs from 1 Apr to one second before 1 Jun. Both parts read
            // DateTime.Now separately, and no description is set.
            return new DateInterval(Month(now.Year, now.Month - cnt + 1).From, LastMonth.To);
        }

        /// <summary>
        /// Week of the given date (from Monday to Sunday)
        /// </summary>
        public static DateInterval WeekOfDate(DateTime date)
        {
            // The week starts at midnight of the date that GetPrevWeekDay returns for Monday and
            // ends one second before seven days later.
            var day = date.GetPrevWeekDay(DayOfWeek.Monday).Date;
            return new DateInterval(day, day.AddDays(7).AddSeconds(-1));
        }

        public static DateInterval ThisWeek
        {
            get { var w = WeekOfDate(DateTime.Now); w.Description = "diese Woche"; return w; }
        }

        public static DateInterval NextWeek
        {
            get { var week = ThisWeek; return new DateInterval(week.From.AddDays(7), week.To.AddDays(7), "nächste Woche"); }
        }

        public static DateInterval LastWeek
        {
            get { return LastWeeks(1); }
        }

        public static DateInterval LastWeeks(int cnt)
        {
            var today = ThisWeek;
            // From moves back cnt weeks, but To always ends one week back. With cnt=2 this covers
            // the two full weeks before the current one.
            return new DateInterval(today.From.AddDays(-7 * cnt), today.To.AddDays(-7), cnt == 1 ? "letzte Woche" : "letzte " + cnt + " Wochen");
        }

        /// <summary>
        /// Only To changes, so the results of Equals, GetHashCode and CompareTo change with it.
        /// </summary>
        public void SetToLEGACY(DateTime day)
        {
            To = day;
        }

        public TimeSpan TimeSpan
        {
            get { return To - From; }
        }

        /// <summary>
        /// Checks whether this interval intersects with another one. Currently checks only if either end is within the other interval.
        /// </summary>
        public bool IntersectsWith(DateInterval other)
        {
            // Ends are compared by calendar day. An other range starting 5 Mar 23:00 intersects a
            // range ending on 5 Mar at 00:00.
            return ContainsDay(other.From) || ContainsDay(other.To);
        }

        /// <summary>
        /// Helperfunction the get a (valid) DateInterval from a filter
        /// </summary>
        public static DateInterval FromFromToDate(DateTime? fromDate, DateTime? toDate, DateTime defOriginDate, TimeSpan defTimeSpanPast, TimeSpan defTimeSpanFuture)
        {
            // A missing end defaults to the origin plus the future span.
            if (!toDate.HasValue)
                toDate = defOriginDate + defTimeSpanFuture;

            // A missing start is derived from the end. With past 30 days and future 7 days, it
            // becomes the end minus 37 days, which with a defaulted end is origin minus 30 days.
            if (!fromDate.HasValue)
                fromDate = toDate.Value - defTimeSpanPast - defTimeSpanFuture;



            // Both ends are widened to whole days.
            return new DateInterval(fromDate.Value.StartOfDay(), toDate.Value.EndOfDay());
        }


        public static DateInterval FromFromToDateNow(DateTime? fromDate, DateTime? toDate, TimeSpan defTimeSpanPast, TimeSpan defTimeSpanFuture)
        {
            // Uses the end of today as the origin for the default spans.
            return FromFromToDate(fromDate, toDate, DateTime.Now.EndOfDay(), defTimeSpanPast, defTimeSpanFuture);
        }

        public static DateInterval FromString(string s)
        {
            // Try with enum
            Specs? subEnt = Helper.Enums.TryEnumFromStringOrNull<Specs>(s);
            if (subEnt.HasValue)
                return FromSpec(subEnt.Value);

            DateTime dt;
            // Try with day
            if (DateTime.TryParse(s, out dt))
                return FromDay(dt.Date);

            // Reached only when s is neither a Specs name nor a parseable date. A string with more
            // than one '-', such as two ISO dates joined by '-', splits into more than two parts
            // and returns null.
            if (s.Contains('-'))
            {
                string[] spl = s.Split('-');
                if (spl.Length != 2)
                    return null;

                DateTime da, de;
                if (!DateTime.TryParse(spl[0], out da))
                    return null;
                if (!DateTime.TryParse(spl[1], out de))
                    return null;

                // The parsed times are kept as given, not widened to whole days.
                return new DateInterval(da, de);
            }

            return null;
        }

        private static DateInterval FromSpec(Specs spec)
        {
            // Every Specs member has a case. The default case only catches values cast from
            // numbers outside the enum.
            switch (spec)
            {
                case Specs.Today:
                    return Today;
                case Specs.Tomorrow:
                    return Tomorrow;
                case Specs.Yesterday:
                    return Yesterday;
                case Specs.ThisWeek:
                    return ThisWeek;
                case Specs.NextWeek:
                    return NextWeek;
                case Specs.LastWeek:
                    return LastWeek;
                case Specs.ThisMonth:
                    return ThisMonth;
                case Specs.NextMonth:
                    return NextMonth;
                case Specs.LastMonth:
                    return LastMonth;
                case Specs.ThisYear:
                    return ThisYear;
                case Specs.NextYear:
                    return NextYear;
                case Specs.LastYear:
                    return LastYear;
                case Specs.WeekBackFromNow:
                    return WeekBackFromNow;
                case Specs.MonthBackFromNow:
                    return MonthBackFromNow;
                case Specs.YearBackFromNow:
                    return YearBackFromNow;
                default:
                    throw new Exception("Unknown spec: " + spec.ToString());
            }
        }

        /// <summary>
        /// Order of choice: the description first, then a single point in time, then whole days
        /// shown as one date or a date range, and otherwise both exact timestamps.
        /// </summary>
        public override string ToString()
        {
            if (Description != null)
                return Description;

            else if (From == To)
            {
                if (From == From.StartOfDay())
                    return From.ToShortDateStringSortable();
                else
                    return From.ToString();
            }
            else if (From == From.StartOfDay() && To == To.EndOfDay())
            {
                // Entire day(s) are selected
                if (From.Date == To.Date)
                    // Same day -> simply show a single date
                    return From.ToShortDateStringSortable();
                else
                    // Date range
                    return From.ToShortDateStringSortable() + " - " + To.ToShortDateStringSortable();
            }

            return From.ToStringSortable() + " - " + To.ToStringSortable();
        }

        /// <summary>
        /// Considers From and To as representants of 0.0 and 1.0
        /// </summary>
        public DateTime GetDateInMiddle(double factorZeroToOne)
        {
            // Example: with 1 Mar 00:00 to 5 Mar 00:00, a factor of 0.25 gives 2 Mar 00:00, and
            // Mid uses 0.5 to give 3 Mar 00:00.
            if (factorZeroToOne < 0d || factorZeroToOne > 1d)
                throw new Exception("GetDateInMiddle: factor must be in [0,1]");

            return From + TimeSpan.Multiply(factorZeroToOne);
        }

        /// <summary>
        /// Compares by From, then by To
        /// </summary>
        public int CompareTo(DateInterval other)
        {
            int cmp = From.CompareTo(other.From);
            if (cmp != 0)
                return cmp;

            cmp = To.CompareTo(other.To);
            if (cmp != 0)
                return cmp;

            return 0;
        }

        public override bool Equals(object obj)
        {
            DateInterval di = obj as DateInterval;

            if (di == null)
                return false;

            return From == di.From && To == di.To;
        }

        public override int GetHashCode()
        {
            // Adds both tick counts and truncates to int. Equal intervals share From and To, so
            // they get the same hash.
            return (int)(From.Ticks + To.Ticks);
        }

        public double FactorOfTWhatTheOtherIntervalIsInThisInterval(DateInterval dateInterval)
        {
            return FactorOfTWhatTheOtherIntervalIsInThisInterval(dateInterval.From, dateInterval.To);
        }

        /// <summary>
        /// Clamps the other range into this one and returns the covered share of this range's
        /// length. With this range 1 to 11 Mar and the other 6 to 20 Mar, the result is 5 days out
        /// of 10, which is 0.5. A range entirely before or after clamps to zero length and gives 0.
        /// If this range has zero length, the double division has a zero divisor.
        /// </summary>
        public double FactorOfTWhatTheOtherIntervalIsInThisInterval(DateTime fromDate, DateTime toDate)
        {
            DateTime effFromDate = Helper.Dates.Min(Helper.Dates.Max(this.From, fromDate), toDate);
            DateTime effToDate = Helper.Dates.Max(Helper.Dates.Min(this.To, toDate), fromDate);

            double effDateInterval = (effToDate - effFromDate).Ticks;
            double fullDateInterval = (this.To - this.From).Ticks;

            return effDateInterval / fullDateInterval;
        }


    }
}
