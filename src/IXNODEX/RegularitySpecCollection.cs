/*
 * Combines several RegularitySpec schedules into one. It serializes them to a single "|"-separated
 * code, parses that code back, and merges the dates the specs resolve. ResolveDates gathers each
 * spec's dates, sorts them by day and keeps the first limit. FindNext takes the earliest next date
 * across the specs.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace IXNODEX
{
    public class RegularitySpecCollection
    {
        const string Separator = "|";
        private List<RegularitySpec> _specs = new List<RegularitySpec>() ;

        public RegularitySpecCollection(IEnumerable<RegularitySpec> specs)
        {
            _specs.AddRange(specs);
        }

        public string ToCode()
        {
            return _specs.ToCommaSeparatedList((x) => x.ToCode(), Separator,false,false);
        }
        public static RegularitySpecCollection ParseCode(string codeStr)
        { 
            var parsed = codeStr.SplitCSV(Separator);
            return new RegularitySpecCollection(parsed.Select(code => RegularitySpec.ParseCode(code)));
        }

        /// <summary>
        /// Every spec receives the same limit, and the merged result is cut to limit again after
        /// sorting. OrderBy is stable, so dates on the same day keep their collection order.
        /// </summary>
        public IList<DateTime> ResolveDates(DateTime startDate, DateTime endDate, Func<DateTime, bool> allowedDayPredicateMaybe = null, int limit = 50)
        {
            return _specs
                .SelectMany(spec => spec.ResolveDates(startDate, endDate, allowedDayPredicateMaybe, limit))
                .OrderBy((s) => s.Date)
                .Take(limit)
                .ToList();
        }

        /// <summary>
        /// With no specs, FirstOrDefault yields default(DateTime).
        /// </summary>
        public DateTime FindNext(DateTime startDate, Func<DateTime, bool> allowedDayPredicateMaybe = null)
        {
            return _specs
                .Select(spec => spec.FindNext(startDate,allowedDayPredicateMaybe))
                .OrderBy((s) => s.Date)
                .FirstOrDefault();
        }

    }



}
