/*
 * Models a recurring schedule as a mode, an interval, an offset and an optional time of day. The
 * schedule can be written as German text, turned into a compact code string and read back with
 * ParseCode, or expanded into actual dates. ResolveDates steps forward one occurrence at a time
 * through FindNextInternal, which finds the calendar day with FindNextDateInternal and then
 * applies Time. A caller-supplied predicate can reject days, which pushes an occurrence forward
 * day by day.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXNODEX
{
	public class RegularitySpec
	{
		public RegularityModes Mode { get; set; }
		public int Interval { get; set; }
		public int Offset { get; set; }
		public TimeSpan? Time { get; set; }

		/// <summary>
		/// Reuses Offset as the weekday number for the weekday-based modes (Sunday is 0), so
		/// setting one changes the other.
		/// </summary>
		public DayOfWeek Weekday
		{
			get { return (DayOfWeek) Offset; }
			set { Offset = (int) value; }
		}

		public RegularitySpec()
		{
			Mode = RegularityModes.Daily;
			Interval = 1;
		}

		public RegularitySpec(RegularityModes mode, int interval, DayOfWeek dow) : this(mode, interval, (int) dow)
		{
		}

		public RegularitySpec(RegularityModes mode, int interval = 1, int offset = 0) : this(mode, interval, offset, null)
		{
		}

		public RegularitySpec(RegularityModes mode, int interval = 1, int offset = 0, TimeSpan? time = null)
		{
			Mode = mode;
			Interval = interval;
			Offset = offset;
			Time = time;
		}

		public override bool Equals(object obj)
		{
			var re = obj as RegularitySpec;
			if (re == null)
				return false;

			return Mode == re.Mode
			 && Interval == re.Interval
			 && Offset == re.Offset
			 && Time == re.Time;
		}

		/// <summary>
		/// Time is left out of the hash, so specs that differ only in Time share a hash code but
		/// still compare unequal.
		/// </summary>
		public override int GetHashCode()
		{
			return Mode.GetHashCode() + Interval + Offset;
		}

		public override string ToString()
		{
			return ToStringDate()
			       + (Time != null ? " " + Time.ToString() : "");
		}

		private string ToStringDate()
		{
			switch (Mode)
			{
				case RegularityModes.None: return "Nicht regelmäßig";

				case RegularityModes.Daily:
					if (Interval == 1) return "täglich";

					return "alle " + Interval + " Arbeitstage";

				case RegularityModes.Weekly:
					if (Interval == 1) return "jeder " + Weekday.GetWeekDayShortString();

					return "jeder " + Interval + ". " + Weekday.GetWeekDayShortString();

				case RegularityModes.MonthlyDay:
					return "jeder " + (Interval == 1 ? "" : (Interval + ".")) + " Monat am " + Offset + ". Tag";

				case RegularityModes.MonthlyWeekday:
					return "am 1. " + Weekday.GetWeekDayShortString() + " jedes " + (Interval == 1 ? "" : (Interval + ".")) + " Monats";

				case RegularityModes.Yearly:
					if (Interval == 1) return "jährlich";

					return "alle " + Interval + " Jahre";

				default: return "Error";
			}
		}

		/// <summary>
		/// Example: Weekly, interval 2, offset 1 and Time 08:30 gives "2.Weekly+1@08:30:00". The
		/// mode is written by its enum name.
		/// </summary>
		public string ToCode()
		{
			return Interval + "." + Mode + "+" + Offset
			                                            + (Time != null ? "@" + Time.ToString() : "");
		}

		public static RegularitySpec ParseCode(string s)
		{
			if (s.IsNullOrWhitespace()) return null;

			var i1 = s.IndexOf('.');
			var i2 = s.IndexOf('+');
			var i3 = s.IndexOf('@');
			// Rejects input where '.' is missing or at the start, where '+' is missing, or where
			// '+' comes before '.'.
			if (i1 <= 0 || i1 > i2) return null;
			if (i3 > 0 && i3 < i2) return null;
			if (i2 > s.Length - 1) return null;
			// An '@' must be followed by at least four characters.
			if (i3 > s.Length - 5) return null;

			var sInt = s.Substring(0, i1);
			var sMode = s.Substring(i1 + 1, i2 - i1 - 1);
			var sOffset = s.Substring(i2 + 1, i3 < 0 ? s.Length - i2 - 1 : i3 - i2 - 1);

			var re = new RegularitySpec();

			// Non-numeric interval or offset text throws from int.Parse instead of returning null.
			re.Interval = int.Parse(sInt);
			re.Mode = Helper.Enums.EnumFromString<RegularityModes>(sMode);
			re.Offset = int.Parse(sOffset);

			if (i3 > 0)
			{
				var sTime = s.Substring(i3 + 1);
				re.Time = TimeSpan.Parse(sTime, CultureInfo.InvariantCulture);
			}

			return re;
		}

		public IList<DateTime> ResolveDates(DateTime startDate, DateTime endDate, Func<DateTime,bool> allowedDayPredicate, int limit = 50)
		{
			if (Mode == RegularityModes.Error)
				throw new Exception("Invalid mode.");

			// Without a time, both bounds are cut to midnight so comparisons work on whole days.
			if (Time == null)
			{
				startDate = startDate.Date;
				endDate = endDate.Date;
			}

			if (Mode == RegularityModes.None)
				return startDate.InList(true);

			int c = 0;
			bool isFirst = true;
			var d = startDate;
			var re = new List<DateTime>();
			while (d <= endDate)
			{
				var nextDate = FindNextInternal(d, isFirst, allowedDayPredicate);
				if (nextDate > endDate) break;

				// The first occurrence found is always kept; after that every Interval-th one is
				// kept. Example: Daily, interval 3, starting Monday with all days allowed keeps
				// Mon, skips Tue and Wed, keeps Thu. An Interval of 1 or less keeps every
				// occurrence.
				if (isFirst || ++c >= Interval)
				{
					if (nextDate >= startDate && nextDate <= endDate)
						re.Add(nextDate);
					c = 0;
					// Caps the result at limit dates even if endDate is not reached.
					if (re.Count >= limit) break;
				}

				d = nextDate;
				isFirst = false;
			}

			return re;
		}

		public DateTime FindNext(DateTime startDate, Func<DateTime, bool> allowedDayPredicateMaybe)
		{
			return FindNextInternal(startDate, true, allowedDayPredicateMaybe);
		}

		private DateTime FindNextInternal(DateTime startDate, bool isFirst, Func<DateTime, bool> allowedDayPredicateMaybe)
		{
			var s = startDate;
			var i = isFirst;
			// A null predicate allows every day.
			var f = allowedDayPredicateMaybe ?? (dt => true);

			var date = FindNextDateInternal(s, i, f);
			if (Time == null) return date;
			var dateTime = date.WithTime(Time.Value);
			if (dateTime >= startDate) return dateTime;
			// If the time on the found day is already earlier than startDate (start 14:00, Time
			// 08:00, same day), search again from there as a non-first step to reach the next
			// occurrence.
			return FindNextInternal(dateTime, false, allowedDayPredicateMaybe);
		}

		private DateTime FindNextDateInternal(DateTime startDate, bool isFirst, Func<DateTime, bool> allowedDayPredicate)
		{
			var d = startDate;

			switch (Mode)
			{
				// When isFirst is true, startDate itself may qualify; otherwise each mode first
				// advances by one step.
				case RegularityModes.Daily:
					if (!isFirst)
						d = d.AddDays(1);
					while (!allowedDayPredicate(d))
						d = d.AddDays(1);
					return d;

				case RegularityModes.Weekly:
					if (!isFirst)
						d = d.AddDays(1);
					d = d.GetNextWeekDay(Weekday);
					while (!allowedDayPredicate(d))
						d = d.AddDays(1);
					return d;

				case RegularityModes.MonthlyDay:
					// Moves to the next month only when d is already on or after this month's
					// target day.
					if (!isFirst && d >= GetDayInMonth(d, Math.Max(1, Offset)))
						d = d.AddMonths(1);
					d = GetDayInMonth(d, Math.Max(1, Offset));
					while (!allowedDayPredicate(d))
						d = d.AddDays(1);
					return d;

				case RegularityModes.MonthlyWeekday:
					if (!isFirst)
						d = d.AddMonths(1);
					d = d.StartOfMonth();
					d = d.GetNextWeekDay(Weekday);
					while (!allowedDayPredicate(d))
						d = d.AddDays(1);
					return d;

				// Offset is unused here; the date keeps its own day and month.
				case RegularityModes.Yearly:
					if (!isFirst)
						d = d.AddYears(1);
					while (!allowedDayPredicate(d))
						d = d.AddDays(1);
					return d;

				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Clamps the day to the month length, e.g. day 31 in February 2023 gives 28 February; any
		/// time of day is dropped.
		/// </summary>
		private DateTime GetDayInMonth(DateTime d, int day)
		{
			var year = d.Year;
			var month = d.Month;
			var daysinmonth = DateTime.DaysInMonth(year, month);
			return new DateTime(year, month, Math.Min(day, daysinmonth));
		}
	}
}
