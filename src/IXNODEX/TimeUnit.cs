/*
 * Defines seven time units, from milliseconds to years, each a shared static instance whose Factor
 * gives its size in milliseconds, the base unit. FromString rewrites German and English unit words
 * into symbols before building a unit. TryFromString builds from the text as given. Both treat a
 * negative Factor as an unknown unit. BestUnitForValue picks a display unit for a base value.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class TimeUnit : UnitBase
    {
        #region ZeroInThisUnit

        /// <summary>
        /// Filled on the first read of ZeroInThisUnit, so later reads return the same zero value.
        /// </summary>
        private TimeValue _zeroInThisUnit;
        public TimeValue ZeroInThisUnit
        {
            get
            {
                if (_zeroInThisUnit == null) _zeroInThisUnit = TimeValue.ZeroInUnit(this);
                return _zeroInThisUnit;
            }
        }

        #endregion

        private TimeUnit()
        {
        }

        private TimeUnit(string unit) : base(unit)
        {
        }

        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static TimeUnit FromString(string s)
        {
            if (s != null)
            {
                //Englisch replace options
                s = s.ReplaceCI("Jahre", "yr");
                s = s.ReplaceCI("Jahr", "yr");
                s = s.ReplaceCI("years", "yr");
                s = s.ReplaceCI("year", "yr");

                s = s.ReplaceCI("Monate", "mon");
                s = s.ReplaceCI("Monat", "mon");
                s = s.ReplaceCI("months", "mon");
                s = s.ReplaceCI("month", "mon");

                s = s.ReplaceCI("Tage", "d");
                s = s.ReplaceCI("Tag", "d");
                s = s.ReplaceCI("days", "d");
                s = s.ReplaceCI("day", "d");

                s = s.ReplaceCI("Stunden", "h");
                s = s.ReplaceCI("Stunde", "h");
                s = s.ReplaceCI("hours", "h");
                s = s.ReplaceCI("hour", "h");

                s = s.ReplaceCI("Minuten", "min");
                s = s.ReplaceCI("minutes", "min");
                s = s.ReplaceCI("Minute", "min");
                s = s.ReplaceCI("minute", "min");

                s = s.ReplaceCI("Sekunden", "s");
                s = s.ReplaceCI("Sekunde", "s");
                s = s.ReplaceCI("seconds", "s");
                s = s.ReplaceCI("second", "s");
            }
            // Text that matches none of the static units gets the Factor -1E12, which is how an
            // unknown unit is detected here.
            TimeUnit u = new TimeUnit(s);
            double f = u.Factor;
            if (f < 0.0)
                throw new Exception("Unbekannte Einheit für Zeitwert!");
            return u;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static TimeUnit TryFromString(string s)
        {
            // Unlike FromString, the text is not translated first, and an unknown unit returns
            // null instead of throwing.
            TimeUnit u = new TimeUnit(s);
            double f = u.Factor;
            if (f < 0.0)
                return null;
            return u;
        }

        public static TimeUnit BaseUnit => _ms;
        public static TimeUnit ms => _ms;
        public static TimeUnit s => _s;
        public static TimeUnit min => _min;
        public static TimeUnit h => _h;
        public static TimeUnit d => _d;
        public static TimeUnit mon => _mon;
        public static TimeUnit yr => _yr;

        /// <summary>
        /// Static initializers run in textual order, so these fields must stay above UnitsList,
        /// which would otherwise capture nulls.
        /// </summary>
        private static TimeUnit _ms = new TimeUnit("ms");
        private static TimeUnit _s = new TimeUnit("s");
        private static TimeUnit _min = new TimeUnit("min");
        private static TimeUnit _h = new TimeUnit("h");
        private static TimeUnit _d = new TimeUnit("d");
        private static TimeUnit _mon = new TimeUnit("mon");
        private static TimeUnit _yr = new TimeUnit("yr");

        public static List<TimeUnit> UnitsList = new List<TimeUnit>(new TimeUnit[] { ms, s, min, h, d, mon, yr });
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));

        /// <summary>
        /// Month and year are averages: 2629800000 ms is 30.4375 days and 31557600000 ms is 365.25
        /// days.
        /// </summary>
        public override double Factor => Equals(ms) ? 1 : Equals(s)
            ? 1000d
            : Equals(min)
                ? 60000d
                : Equals(h)
                    ? 3.6E6d
                    : Equals(d) ? 8.64E7d : Equals(mon) ? 2629800000d : Equals(yr) ? 31557600000d : -1E12;

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BestUnitForValue(baseValue);
        }

        public static TimeUnit BestUnitForValue(double baseValue)
        {
            // The sign is dropped, the value is turned into seconds, and 0.0001 s is subtracted so
            // that a value exactly on a threshold falls to the smaller unit: 120000 ms becomes
            // 119.9999 s, which is not above 120, so s is returned instead of min.
            baseValue = Math.Abs(baseValue);
            baseValue /= 1000; //umrechnung in Sekunden
            baseValue -= 0.0001; //abrundungen
            // Years are never chosen; anything above 80 days is shown in months. Example: 3 hours
            // is 10800 s, which is above 7200, so h is returned.
            if (baseValue > 3600 * 24 * 80.0) //mehr als 80 Tage [in Sekunden]
                return mon;
            if (baseValue > 3600 * 24 * 20.0) //mehr als 20 Tage [in Sekunden]
                return d;
            if (baseValue > 3600 * 2.0) //mehr als 2 Stunden [in Sekunden]
                return h;
            if (baseValue > 60 * 2.0) //mehr als 2 Minuten [in Sekunden]
                return min;
            if (baseValue > 0.3) //mehr als 0,3 Sekunden [in Sekunden]
                return s;
            return ms;
        }
    }
}
