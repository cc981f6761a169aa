/*
 * Builds time values from milliseconds through years and from TimeSpan, stores them as a base
 * Value in milliseconds, and converts back to TimeSpan through seconds. The factories for days,
 * months and years can also fix the display Unit. FromTimeSpanTolerant uses this to present
 * near-round spans as whole years or months.
 */
using System;
using System.ComponentModel;

namespace IXNODEX
{
    [TypeConverter(typeof(TimeValueConverter))]
    public class TimeValue : UnitValue<TimeValue, TimeUnit>
    {
        public override UnitBase BaseUnit => TimeUnit.BaseUnit;

        public static TimeValue Zero => FromSecs(0);

        /// <summary>
        /// Value stays zero and only the display unit changes; TimeUnit.ZeroInThisUnit caches this
        /// result per unit.
        /// </summary>
        public static TimeValue ZeroInUnit(TimeUnit unit)
        {
            var v = Zero;
            v.Unit = unit;
            return v;
        }
    
        public static TimeValue FromMilliSecs(double ms)
        {
            TimeValue v = MakeNew();
            v.Value = TimeUnit.ms.ConvIntoBaseValue(ms);
            return v;
        }

        public static TimeValue FromSecs(double s)
        {
            TimeValue v = MakeNew();
            v.Value = TimeUnit.s.ConvIntoBaseValue(s);
            return v;
        }

        public static TimeValue FromMins(double min)
        {
            TimeValue v = MakeNew();
            v.Value = TimeUnit.min.ConvIntoBaseValue(min);
            return v;
        }

        public static TimeValue FromHours(double h)
        {
            TimeValue v = MakeNew();
            v.Value = TimeUnit.h.ConvIntoBaseValue(h);
            return v;
        }

        public static TimeValue FromDays(double days, bool displayAsDays = false)
        {
            TimeValue v = MakeNew();
            v.Value = TimeUnit.d.ConvIntoBaseValue(days);
            // Without the flag, the Unit stays as MakeNew set it.
            if (displayAsDays)
                v.Unit = TimeUnit.d;
            return v;
        }

        public static TimeValue FromMonths(double months, bool displayAsMonths = false)
        {
            TimeValue v = MakeNew();
            v.Value = TimeUnit.mon.ConvIntoBaseValue(months);
            if (displayAsMonths)
                v.Unit = TimeUnit.mon;
            return v;
        }

        public static TimeValue FromYears(double years, bool displayAsYears = false)
        {
            TimeValue v = MakeNew();
            v.Value = TimeUnit.yr.ConvIntoBaseValue(years);
            if (displayAsYears)
                v.Unit = TimeUnit.yr;
            return v;
        }

        public static TimeValue FromBaseValue(double baseValue)
        {
            TimeValue v = MakeNew();
            v.Value = TimeUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            return v;
        }

        public static TimeValue FromTimeSpan(TimeSpan timeSpan, double? roundToPercentage0To100=default(double?))
        {
            var ret = TimeValue.FromSecs(timeSpan.TotalSeconds);
            // The percentage is given as 0 to 100 and handed to RoundToPercentage as a fraction,
            // so 5 becomes 0.05.
            if (roundToPercentage0To100 != null)
                ret = ret.RoundToPercentage(roundToPercentage0To100.Value / 100d);
            return ret;
        }

        public static TimeValue FromTimeSpanTolerant(TimeSpan? ts)
        {
            if (ts == null) return null;
            var days = ts.Value.TotalDays;
            // Spans of one day or less are always shown in days, unrounded.
            if (days > 1)
            {
                // Years are tried before months. Both checks pass 0.02 to IsCloseToInteger and
                // then round to a whole count, so the result can differ slightly from the span:
                // 730 days is 1.9986 years and becomes exactly 2 years, which is 730.5 days.
                if (Helper.Numbers.IsCloseToInteger(days / 365.25, 0.02)) //2% Toleranz
                    return TimeValue.FromYears(Math.Round(days / 365.25), true); //In Jahren anzeigen, auf natürliche Zahlen runden

                if (Helper.Numbers.IsCloseToInteger(days / 30.4375, 0.02)) //2% Toleranz
                    return TimeValue.FromMonths(Math.Round(days / 30.4375), true); //In Monaten anzeigen, auf natürliche Zahlen runden            
            }

            return TimeValue.FromDays(days, true);
        }

        public static TimeValue FromTimeSpan(TimeSpan? timeSpan)
        {
            if (timeSpan == null) return null;
            return TimeValue.FromTimeSpan(timeSpan.Value);
        }

        public TimeSpan ToTimeSpan()
        {
            // Goes through seconds: a Value of 90000 ms becomes 90 s, which is a TimeSpan of 1 min
            // 30 s.
            return TimeSpan.FromSeconds(this.ValueInUnit(TimeUnit.s));
        }



        public override string ToString()
        {
            // A zero value prints as "0 min" whatever its Unit.
            if (this.Is0) return "0 min";
            return base.ToString();
        }


        /// <summary>
        /// Each divides the millisecond Value by the unit's Factor; for example, 5400000 gives 1.5
        /// hrs and 90 mins.
        /// </summary>
        public double hrs => Value / TimeUnit.h.Factor;
        public double mins => Value / TimeUnit.min.Factor;
        public double ms => Value / TimeUnit.ms.Factor;
    }
}
