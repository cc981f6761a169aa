/*
 * Extension methods on StatTimeBase that snap a date to the start of its day, Monday-based week,
 * month, quarter or year, step whole periods forward or back, and split a date range into named
 * intervals. GetRootDate is the base: GetNextStartDate moves by whole periods and snaps back to a
 * root, and GetEndDate and the interval builders end each interval just before the following root.
 * BuildTimeInterval runs two passes: BuildRawTimeIntervals sets From, To, TimeStep and TimeBase,
 * then BuildTimeIntervalNamess derives TimeID and ShortName from them. StatTimeBase.Full throws in
 * the date helpers and is handled only by the two builders.
 */
using System;
using System.Linq;
using static IXNODEX.Helper;
using System.Xml.Serialization;

namespace IXNODEX
{
    public static class StatTimeBaseExtensions
    {
        /// <summary>
        /// Using this function ONLY
        /// the root date is set to
        /// Day: day
        /// Week: first day in that week
        /// Month: first of month
        /// Quarter: first of quarter
        /// Year: first of year
        /// 
        /// fromDate - midDate - toDate.
        /// </summary>
        public static StatDateInterval GetDateInterval(this StatTimeBase timeBase , DateTime midDate)
        {
            // The start comes from midDate's root, but the end is computed from midDate itself;
            // this still matches because GetNextStartDate snaps to a root after stepping, so any
            // midDate inside the period yields the same next start.
            DateTime startDate = timeBase.GetRootDate(midDate);
            DateTime endDate = timeBase.GetEndDate(midDate);
            return new StatDateInterval(startDate, endDate, timeBase);
        }
        
        /// <summary>
        /// Builds date intervalls from "from" to "to".
        /// The dates cover the whole given timespan time "from - to" without any gaps. 
        /// </summary>
        public static StatDateIntervalCollection GetDateIntervals(this StatTimeBase timeBase , DateInterval dateInterval)
        {
            return timeBase.GetDateIntervals(dateInterval.From, dateInterval.To);
        }

        /// <summary>
        /// Builds date intervals of the given time base from dateFrom to dateTo.
        /// </summary>
        public static StatDateIntervalCollection GetDateIntervals(this StatTimeBase timeBase, DateTime dateFrom, DateTime dateTo)
        {
            return StatDateIntervalCollection.BuildFor(timeBase, dateFrom, dateTo);
        }



        /// <summary>
        /// Returns the root date including the whole timeBase interval.
        /// 
        /// Day: midDate day.
        /// Week: midDate is within this week.
        /// Month: Time in midDate month.
        /// Quarter: Time in midDate quarter.
        /// Year: Time in midDate year.
        /// 
        /// fromDate - midDate - toDate.
        /// </summary>
        public static DateTime GetRootDate(this StatTimeBase timeBase, DateTime midDate)
        {
            switch (timeBase)
            {
                case StatTimeBase.Day:
                    return midDate.StartOfDay();
                case StatTimeBase.Week:
                    // DayOfWeek counts Sunday as 0, so (value + 6) % 7 is the number of days since
                    // Monday: Sunday gives 6 and steps back to the Monday before, Monday gives 0
                    // and stays, so weeks start on Monday with the time of day dropped.
                    return midDate.StartOfDay().AddDays(-(((int)midDate.DayOfWeek + 6) % 7));
                case StatTimeBase.Month:
                    return new DateTime(midDate.Year, midDate.Month, 1);
                case StatTimeBase.Quarter:
                    // Integer division maps months 1-3, 4-6, 7-9 and 10-12 to the first month of
                    // their quarter; month 5 gives (5 - 1) / 3 * 3 + 1 = 4.
                    return new DateTime(midDate.Year, (midDate.Month - 1) / 3 * 3 + 1, 1);
                case StatTimeBase.Year:
                    return new DateTime(midDate.Year, 1, 1);
                case StatTimeBase.Full:
                    throw new NotImplementedException("TimeBase.Full");
                default:
                    throw new NotImplementedException(timeBase.ToString());
            }
        }

        /// <summary>
        /// returns nextStartDate - 1 second = EndTime of the given startDate.
        /// </summary>
        public static DateTime GetEndDate(this StatTimeBase timeBase, DateTime oldStartDate, int steps = 1)
        {
            // The result is the last whole second of the period, for Day 23:59:59 of that day, so
            // times inside that final second fall after the returned end; steps greater than 1
            // stretch the end over that many periods counted from oldStartDate's period.
            return GetNextStartDate(timeBase, oldStartDate, steps, false).AddSeconds(-1);
        }

        /// <summary>
        /// Calculates the next root_Time based of "oldStartDate".
        /// 
        /// Day: the day after the old time
        /// Week: the next week after the old time (date following the oldDate + 7Days).
        /// Month: The month following or previos the old month.
        /// Quarter: The Quarter following or previos the old quarter.
        /// Year: The year following or previos the old year.
        /// 
        /// fromDate - midDate - toDate.
        /// </summary>
        public static DateTime GetNextStartDate(this StatTimeBase timeBase, DateTime oldStartDate, int steps , bool earlierInTime)
        {
            // earlierInTime only flips the direction of each step; with steps = 0 the loop is
            // skipped and the result is just the root of oldStartDate.
            var sign = earlierInTime ? -1 : +1;

            for (int i = 0; i < steps; i++)
            {
                switch (timeBase)
                {
                    case StatTimeBase.Day:
                        oldStartDate = oldStartDate.AddDays(sign);
                        break;
                    case StatTimeBase.Week:
                        oldStartDate = oldStartDate.AddDays(sign * 7);
                        break;
                    case StatTimeBase.Month:
                        // AddMonths clamps the day to the target month's length, which is harmless
                        // here because the final GetRootDate call resets the day to the period
                        // start.
                        oldStartDate = oldStartDate.AddMonths(sign);
                        break;
                    case StatTimeBase.Quarter:
                        oldStartDate = oldStartDate.AddMonths(sign*3);
                        break;
                    case StatTimeBase.Year:
                        oldStartDate = oldStartDate.AddYears(sign);
                        break;
                    case StatTimeBase.Full:
                        throw new NotImplementedException("TimeBase.Full");
                    // An unknown value leaves the date unchanged here, and GetRootDate below then
                    // throws NotImplementedException for it.
                    default:
                        break;
                }

            }

            // Snapping after the loop makes the result a period start even when oldStartDate lies
            // mid-period: a Wednesday stepped forward one Week lands on the Monday of the
            // following week.
            return GetRootDate(timeBase, oldStartDate);
        }

        /// <summary>
        /// Builds date intervalls from "from" to "to".
        /// The dates cover the whole given timespan time "from - to" without any gaps. 
        /// </summary>
        public static StatDateIntervalCollection BuildTimeInterval(this StatTimeBase timeBase,
            int timeStep, DateTime fromDate, DateTime toDate, bool stacked)
        {
            var dateIntervals = BuildRawTimeIntervals(timeBase, timeStep, fromDate, toDate, stacked);

            return BuildTimeIntervalNamess(timeBase, timeStep, stacked , dateIntervals);
        }

        /// <param name="lst">StatTimeInterval and FromDate must be set.</param>
        private static StatDateIntervalCollection BuildTimeIntervalNamess(StatTimeBase timeBase, int timeStep, bool stacked,
            StatDateIntervalCollection lst)
        {
            string nameBuffer;

            // Stacked intervals all end on the same day, so they are labelled by their size or
            // position instead of by calendar names.
            if (stacked)
            {
                // With automatic steps the label is the interval's own TimeStep, giving 1, 3, 6,
                // 12 and so on as produced by GetNextTimeStep.
                if (timeStep <= 0)
                {
                    foreach (var currInterval in lst)
                    {
                        currInterval.ShortName = currInterval.TimeID = nameBuffer = currInterval.TimeStep.ToString();
                    }
                }
                else // each stacked interval gets its running number
                {
                    // With a fixed step the labels count intervals in list order from 1, which for
                    // stacked lists runs from the shortest interval to the longest.
                    var cnt = 1;
                    foreach (var currInterval in lst)
                    {
                        currInterval.ShortName = currInterval.TimeID = nameBuffer = cnt.ToString();
                        ++cnt;
                    }
                }
            }
            else
            {
                // nextRound marks the first interval of a new month or year, which gets the full
                // TimeID as ShortName while the rest get only their short part; starting true with
                // trackers at 0, which no real month or year equals, makes the first interval
                // always get the full name.
                bool nextRound = true;

                // A timeBase value without a case here leaves TimeID and ShortName unset on every
                // interval.
                switch (timeBase)
                {
                    case StatTimeBase.Day:
                        {
                            var tmpMonth = 0;


                            foreach (var currInterval in lst)
                            {
                                if (currInterval.From.Month != tmpMonth)
                                {
                                    tmpMonth = currInterval.From.Month;
                                    nextRound = true;
                                }

                                currInterval.TimeID = currInterval.From.ToShortDateString();

                                if (nextRound)
                                {
                                    currInterval.ShortName = currInterval.TimeID;
                                    nextRound = false;
                                }
                                else
                                    currInterval.ShortName = currInterval.From.Day.ToString();
                            }

                            break;
                     }
                    case StatTimeBase.Week:
                        {
                            var tmpYear = 0;

                            foreach (var currInterval in lst)
                            {
                                if (tmpYear != currInterval.From.Year)
                                {
                                    tmpYear = currInterval.From.Year;
                                    nextRound = true;
                                }

                                // Week labels pair From's calendar year with the week number from
                                // GetWeekNumber formatted by PrependZeros(2).
                                var weekStr = currInterval.From.GetWeekNumber().PrependZeros(2);
                                
                                currInterval.TimeID = currInterval.From.Year.ToString() + "-" + weekStr;

                                if (nextRound)
                                {
                                    currInterval.ShortName = currInterval.TimeID;
                                    nextRound = false;
                                }
                                else
                                    currInterval.ShortName = weekStr;
                            }

                            break;
                        }
                    case StatTimeBase.Month:
                        {

                            var tmpYear = 0;

                            foreach (var v in lst)
                            {
                                if (tmpYear != v.From.Year)
                                {
                                    tmpYear = v.From.Year;
                                    nextRound = true;
                                }

                                var monthstr = v.From.Month.PrependZeros(2);
                                
                                v.TimeID = v.From.Year.ToString() + "-" + monthstr;

                                if (nextRound)
                                {
                                    v.ShortName = v.TimeID;
                                    nextRound = false;
                                }
                                else
                                    v.ShortName = monthstr;

                            }
                            break;
                        }
                    case StatTimeBase.Quarter:
                        {
                            var tmpYear = 0;

                            foreach (var currInterval in lst)
                            {
                                if (tmpYear != currInterval.From.Year)
                                {
                                    tmpYear = currInterval.From.Year;
                                    nextRound = true;
                                }

                                // Same mapping as GetRootDate: month 8 gives (8 - 1) / 3 + 1 = 3,
                                // so ShortName is Q3 and TimeID is the year followed by -Q3.
                                string quarterStr = "Q" + ((((currInterval.From.Month - 1) / 3)) + 1).ToString();
                                currInterval.TimeID = currInterval.From.Year.ToString() + "-" + quarterStr;

                                if (nextRound)
                                {
                                    currInterval.ShortName = currInterval.TimeID;
                                    nextRound = false;
                                }
                                else
                                    currInterval.ShortName = quarterStr;
                            }



                        break;
                        }
                    case StatTimeBase.Year:

                        foreach (var v in lst)
                        {
                            v.ShortName = v.TimeID = nameBuffer = v.From.Year.ToString();
                        }

                        break;

                    case StatTimeBase.Full:

                        foreach (var currInterval in lst)
                        {
                            currInterval.ShortName = currInterval.TimeID = nameBuffer = "all";
                        }
                        break;
               }
            }

            return lst;
        }

        /// <summary>
        /// Builds date intervalls from "from" to "to".
        /// The dates cover the whole given timespan time "from - to" without any gaps. 
        /// 
        /// fromDate - midDate - toDate.
        /// </summary>
        private static StatDateIntervalCollection BuildRawTimeIntervals(StatTimeBase timeBase, int givenTimeStep,
            DateTime fromDate, DateTime toDate, bool stacked)
        {
            var lastStep = 0;

            var retList = new StatDateIntervalCollection();

            // Full ignores timeStep and stacked and returns one interval spanning exactly fromDate
            // to toDate, without snapping either end to a root.
            if (timeBase == StatTimeBase.Full)
            {
                var dateInterval = new StatDateInterval(fromDate, toDate);
                dateInterval.TimeStep = 1;
                dateInterval.TimeBase = timeBase;
                retList.Add(dateInterval);
                return retList;
            }

            if (stacked)
            {
                // start searching backwards
                var window_end = timeBase.GetNextStartDate(toDate, 1, false);
                // window_end is the first root after toDate's period, and every stacked interval
                // ends at the end of the day before it, the last day of toDate's period.
                var currInterval_end = timeBase.GetNextStartDate(toDate, 1, false).AddDays(-1).EndOfDay();
                while (true)
                {
                    var currStep = GetNextTimeStep(lastStep, givenTimeStep, true);

                    // Each pass steps currStep periods back from window_end, so intervals share
                    // one end and grow backwards; with automatic steps and Month they cover the
                    // last 1, 3, 6, 12 months ending with toDate's month.
                    var newStartDate = timeBase.GetNextStartDate(window_end, currStep, stacked);

                    var nextInterval = new StatDateInterval(newStartDate, currInterval_end);

                    nextInterval.TimeStep = currStep;
                    nextInterval.TimeBase = timeBase;
                    retList.Add(nextInterval);

                    lastStep = currStep;

                    // The loop stops after the first interval whose start reaches fromDate, so
                    // that interval may begin before fromDate; it ends because GetNextTimeStep
                    // makes currStep grow on every stacked pass.
                    if (newStartDate <= fromDate)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Non-stacked intervals start at the root of fromDate, so the first one may begin
                // earlier than fromDate.
                var currInterval_start = timeBase.GetRootDate(fromDate);
                // If fromDate's root is not earlier than toDate the loop below never runs and the
                // collection stays empty.
                var toDateInternal = currInterval_start;

                // go forward from fromDate

                while (toDateInternal < toDate)
                {
                    // Without a positive givenTimeStep every interval is one period long;
                    // otherwise each spans givenTimeStep periods.
                    var currStep = GetNextTimeStep(lastStep, givenTimeStep, false);

                    var tmpDate = timeBase.GetNextStartDate(toDateInternal, currStep, false);
                    // Each interval ends at the end of the day before the next start, which then
                    // becomes the following interval's start, so there are no gaps. Quarter, step
                    // 1, fromDate in month 5 and toDate in month 11: intervals start at months 4,
                    // 7 and 10; the next start, month 1 of the next year, is not before toDate, so
                    // the loop ends with the last interval reaching past toDate.
                    var mainDateEnd = tmpDate.AddDays(-1).EndOfDay();

                    var nextInterval = new StatDateInterval(toDateInternal, mainDateEnd);

                    nextInterval.TimeStep = currStep;
                    nextInterval.TimeBase = timeBase;
                    retList.Add(nextInterval);

                    toDateInternal = tmpDate;

                    lastStep = currStep;
                }
            }

            return retList;
        }


        #region STATIC (TAB_)HELPERS

        private static int GetNextTimeStep(int lastTimeStep, int givenTimeStep, bool stacked)
        {

            // A givenTimeStep of 0 or less selects automatic steps: stacked steps run 1, 3, then
            // double to 6, 12, 24, while non-stacked steps are always 1.
            if (givenTimeStep <= 0) // use automatic stacking
            {
                if (stacked)
                {
                    if (lastTimeStep <= 0)
                    {
                        return 1;
                    }
                    else if (lastTimeStep == 1)
                    {
                        return 3;
                    }
                    else
                        return lastTimeStep * 2;
                }

                return 1;
            }

            // A positive givenTimeStep g gives stacked steps g, 2g, 3g counted from lastTimeStep
            // 0, and a constant g otherwise.
            return stacked ? lastTimeStep + givenTimeStep : givenTimeStep;
        }


        #endregion

        #region WINDOW Specific Methods

        /// <summary>
        /// Projects the day (Month) or the month and day (Year) of windowTemplateDate onto
        /// actualDate's period; other time bases throw IXNODEXNotImplementedException.
        /// </summary>
        public static DateTime GetWindowAdaptedDate(this StatTimeBase timeBase, DateTime windowTemplateDate, DateTime actualDate)
        {
            switch (timeBase)
            {
                case StatTimeBase.Month:
                    // The template day is clamped to actualDate's month length, so day 31 in a
                    // 30-day month becomes 30; the result carries no time of day.
                    return new DateTime(actualDate.Year, actualDate.Month, Math.Min(windowTemplateDate.Day, DateTime.DaysInMonth(actualDate.Year, actualDate.Month)));
                case StatTimeBase.Year:

                    // The template month and day move into actualDate's year; day 29 of month 2
                    // becomes 28 in a year whose month 2 has 28 days.
                    return new DateTime(actualDate.Year, windowTemplateDate.Month, Math.Min(windowTemplateDate.Day, DateTime.DaysInMonth(actualDate.Year, windowTemplateDate.Month)));
                default:
                    throw new IXNODEXNotImplementedException("GetWindowStartDate: " + timeBase);
            }
        }

        #endregion

    }



}
