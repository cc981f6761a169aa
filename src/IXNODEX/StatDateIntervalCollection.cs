/*
 * Builds a list of StatDateInterval values covering a date range for a given time base. Both
 * shorter overloads use a time step of 1 and forward to the full overload, which hands the
 * splitting to the time base's BuildTimeInterval with stacked set to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using static IXNODEX.Helper;
using System.Xml.Serialization;

namespace IXNODEX
{
    public class StatDateIntervalCollection : List<StatDateInterval> 
    {
        #region Construction

        public static StatDateIntervalCollection BuildFor(StatTimeBase timeBase,
            DateInterval dateInterval)
        {
            return BuildFor(timeBase, 1, dateInterval.From, dateInterval.To);
        }

        public static StatDateIntervalCollection BuildFor(StatTimeBase timeBase, DateTime dateFrom, DateTime dateTo)
        {
            return BuildFor(timeBase, 1, dateFrom, dateTo);
        }

        /// <summary>
        /// Builds date intervals of the given time base from dateFrom to dateTo.
        /// </summary>
        public static StatDateIntervalCollection BuildFor(StatTimeBase timeBase, int timeStep, DateTime dateFrom, DateTime dateTo)
        {
            return timeBase.BuildTimeInterval(timeStep, dateFrom, dateTo, stacked: false);
        } 

        #endregion
    }
}
