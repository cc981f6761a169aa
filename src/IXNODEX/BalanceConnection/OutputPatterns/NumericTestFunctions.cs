/*
 * Arithmetic functions for output patterns. add and subtract share one base: if a parses as a
 * date, they shift it by b units of time; otherwise they add b numerically, with BFactor supplying
 * the sign. multiply and divide work on numbers only, and in all four an unparsable number counts
 * as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
    public abstract class AddSubBaseOPFunction : OutputPatternFunction
    {
        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("a", null, true, false);
            yield return new OutputPatternFunctionParameter("b", "1", false, false);
            yield return new OutputPatternFunctionParameter("unit", "", false, true);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var param0 = argumentValues[0];
            var param1 = argumentValues[1];
            // The unit argument may be absent, and ElementAtOrDefault then yields null, which
            // ParseAddUnit treats as days.
            var param2 = argumentValues.ElementAtOrDefault(2);

            // An unparsable b becomes 0, so a date comes back shifted by nothing.
            var pn1 = Helper.Numbers.TryString2Double(param1, false).GetValueOrDefault(0);
            var pd0 = Helper.Dates.TryParse(param0, false);
            if (pd0 != null)
            {
                // A value whose time part is exactly midnight is treated as a plain date rather
                // than a time.
                var isDate = pd0.Value.Date == pd0.Value;
                var add = ParseAddUnit(param2, pn1);
                var sum = pd0.Value + add.Multiply(BFactor);
                // The output form follows both input and result. A date in and a midnight result
                // out prints only the date. A time in and a result on the same calendar day prints
                // only the time. Any other case prints both, as when 23:30 plus one hour crosses
                // into the next day.
                if (isDate && sum.Date == sum)
                    return sum.ToShortDateString();
                else if (!isDate && sum.Date == pd0.Value.Date)
                    return sum.ToShortTimeString();
                else
                    return sum.ToShortDateString() + " " + sum.ToShortTimeString();
            }
            else
            {
                var pn0 = Helper.Numbers.TryString2Double(param0, false).GetValueOrDefault(0);
                // Numeric path example: subtract with a "10" and b "3" computes 10 + (-1 * 3) = 7.
                return (pn0 + (BFactor * pn1)).ToString();
            }
        }

        private static TimeSpan ParseAddUnit(string unit, double num)
        {
            TimeSpan add;
            // Unit names match case-sensitively, and any other or missing unit falls back to days,
            // so "Hours" means days.
            switch (unit)
            {
                case "days":
                    add = TimeSpan.FromDays(num);
                    break;
                case "mins":
                case "minutes":
                    add = TimeSpan.FromMinutes(num);
                    break;
                case "hrs":
                case "hours":
                    add = TimeSpan.FromHours(num);
                    break;
                case "secs":
                case "seconds":
                    add = TimeSpan.FromSeconds(num);
                    break;
                default:
                    add = TimeSpan.FromDays(num);
                    break;
            }
            return add;
        }

        /// <summary>
        /// Sign applied to b: 1 for add, and set to -1 by the subtract constructor.
        /// </summary>
        protected double BFactor = 1;
    }

    public class AddOPFunction : AddSubBaseOPFunction
    {
        public override string Name => "add";
    }

    public class SubtractOPFunction : AddSubBaseOPFunction
    {
        public SubtractOPFunction()
        {
            BFactor = -1;
        }

        public override string Name => "subtract";
    }

    public class MultiplyOPFunction : OutputPatternFunction
    {
        public override string Name => "multiply";

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("a", null, true, false);
            yield return new OutputPatternFunctionParameter("b", "2", false, false);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var param0 = argumentValues[0];
            var param1 = argumentValues[1];

            var pn0 = Helper.Numbers.TryString2Double(param0, false).GetValueOrDefault();
            var pn1 = Helper.Numbers.TryString2Double(param1, false).GetValueOrDefault();

            return (pn0 * pn1).ToString();
        }
    }

    public class DivideOPFunction : OutputPatternFunction
    {
        public override string Name => "divide";

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("a", null, true, false);
            yield return new OutputPatternFunctionParameter("b", "2", false, false);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            string param0 = argumentValues[0];
            string param1 = argumentValues[1];

            double pn0 = Helper.Numbers.TryString2Double(param0, false).GetValueOrDefault();
            double pn1 = Helper.Numbers.TryString2Double(param1, false).GetValueOrDefault();

            // A divisor of zero, including one that failed to parse, returns "0" rather than
            // infinity or NaN; only an exact 0 is caught.
            if (pn1 == 0) return "0";
            else return (pn0 / pn1).ToString();
        }
    }
}
