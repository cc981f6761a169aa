/*
 * Adds null-aware conversion from TimeValue to TimeSpan, plus LINQ-style Sum and Average over unit
 * values. All aggregates work on base Values. An element whose selector returns null counts as the
 * default's base Value, or as 0 without a default. An empty source yields a null base result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
    public static class UnitValueExtensions
    {
        public static TimeSpan? ToTimeSpanSafe(this TimeValue val)
        {
            if (val == null) return null;
            return val.ToTimeSpan();
        }

        public static TimeSpan ToTimeSpanSafe(this TimeValue val, TimeSpan def)
        {
            if (val == null) return def;
            else
                return val.ToTimeSpan();
        }

        public static TDest Average<TSource, TDest>(this IEnumerable<TSource> source, Func<TSource, TDest> selector, TDest def) where TDest : class, IUnitValue
        {
            // Example: base values 2, null and 4 with a default of 1 average to (2 + 1 + 4) / 3 =
            // 7/3.
            var res = AverageBase(source, s => selector(s), def?.Value);
            return UnitValue.FromBaseValue<TDest>(res);
        }

        public static TDest Sum<TSource, TDest>(this IEnumerable<TSource> source, Func<TSource, TDest> selector, TDest def) where TDest : class, IUnitValue
        {
            // The selector passes straight through because Func is covariant in its result and
            // TDest is a reference type.
            var res = SumBase(source, selector, def?.Value);
            return UnitValue.FromBaseValue<TDest>(res);
        }

        public static WeightValue Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, WeightValue> selector, WeightValue def = null)
        {
            var res = SumBase(source, selector, def?.Value);
            // An empty source returns null here rather than a zero weight; the volume overload
            // does the same.
            if (res == null) return null;
            return WeightValue.FromBaseValue(res.Value);
        }

        public static VolumeValue Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, VolumeValue> selector, VolumeValue def = null)
        {
            var res = SumBase(source, selector, def?.Value);
            if (res == null) return null;
            return VolumeValue.FromBaseValue(res.Value);
        }

        private static double? SumBase<TSource>(IEnumerable<TSource> source, Func<TSource, IUnitValue> selector, double? def)
        {
            if (!source.Any()) return null;
            return source.Sum(x => selector(x)?.Value ?? def ?? 0);
        }

        private static double? AverageBase<TSource>(IEnumerable<TSource> source, Func<TSource, IUnitValue> selector, double? def)
        {
            if (!source.Any()) return null;
            return source.Average(x => selector(x)?.Value ?? def ?? 0);
        }
    }
}
