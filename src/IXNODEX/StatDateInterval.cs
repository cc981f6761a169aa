/*
 * Describes a statistics date interval that extends DateInterval with an identifier, a step and a
 * time base, and derives a display name from its bounds. The time-base constructor computes
 * ShortName once through BuildShortName, so later changes to TimeBase or the bounds do not update
 * it. The parameterless constructor builds no short name. Ordering is delegated to DateInterval.
 */
using System;
using System.Linq;
using static IXNODEX.Helper;
using System.Xml.Serialization;

namespace IXNODEX
{
	 public class StatDateInterval : DateInterval,IComparable<StatDateInterval>
	 {
        #region Properties

        /// <summary>
        /// The STATISTICS-X identifier of the interval.
        /// </summary>
        public string TimeID { get; set; }
        public string ShortName { get; set; }
        public int TimeStep { get; set; }

        public StatTimeBase TimeBase { get; set; }

        #endregion

        #region Ctor
        /// <summary>
        /// Both bounds start as Constants.INVALIDDATE and no short name is built here, so ShortName
        /// stays null.
        /// </summary>
        public StatDateInterval() : base(from: Constants.INVALIDDATE, to: Constants.INVALIDDATE) { } // parameterless ctor to be serializeable

        /// <summary>
        /// Defaults the time base to Day, which BuildShortName renders through Description.
        /// </summary>
        public StatDateInterval(DateTime from, DateTime to) : this(from, to, StatTimeBase.Day)
        {
        }

        public StatDateInterval(DateTime from, DateTime to,StatTimeBase timeBase)
        : base(from,to)
        {
            TimeBase = timeBase;
            ShortName = BuildShortName();
        }

        public override string Description
        {
            get { return From.ToShortDateStringSortable() + " - " + To.ToShortDateStringSortable(); }
        }

        public override string ToString()
        {
            // A set TimeID takes precedence; otherwise the base interval's text is used.
            return TimeID ?? base.ToString();
        }

        /// <param name="date">Must be the begin time of the day.</param>
        public static StatDateInterval FromDay(DateTime date)
        {
            // From and To are both set to date, and the time base is Day.
            return new StatDateInterval(date, date);
        }

        #endregion

        #region Methods


        #region NAMES

        public string BuildFullName()
        {
            return BuildShortName();
        }

        public string BuildShortName()
        {
            // Years and months get compact names; every other base, and month intervals spanning
            // two years, fall back to Description. Example: a Month interval from March to May of
            // one year gives "3-5", while one that starts and ends in March gives "3".
            switch (TimeBase)
            {
                case StatTimeBase.Year:

                    var a = From.Year;
                    var b = To.Year;

                    if (a == b)
                        return a.ToString();
                    else
                        return a.ToString() + "-" + b.ToString();
                case StatTimeBase.Month:

                   
                    if (From.Year == To.Year)
                    {
                        var a1 = From.Month;
                        var b1 = To.Month;

                        if (a1 == b1)
                            return a1.ToString();
                        else
                            return a1.ToString() + "-" + b1.ToString();
                    }

                    return Description;

               default:
                    return Description;
            }
        }

        #endregion
        #endregion
        #region Interface IComparable

        public int CompareTo(StatDateInterval other)
        {
            return base.CompareTo(other);
        }

        #endregion
    }
}
