/*
 * Text functions for output patterns: substring extraction, composite formatting, a conditional
 * pick and replacement. Each reads positional strings from argumentValues, and left, right, mid
 * and replace pass a null text straight through as null. Count and position arguments parse as
 * ints and fall back to 1000 when parsing fails, with the actual cutting left to SubstringSafe.
 * iif returns its second or third argument unchanged, depending on IsTrue.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
    public class LeftOPFunction : OutputPatternFunction
    {
        public override string Name => "left";

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("text", null, true, false);
            yield return new OutputPatternFunctionParameter("n", "3", false, false);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var param0 = argumentValues[0];
            if (param0 == null) return null;

            // left takes param1 characters from index 0; for example, "abcdef" with n "2" calls
            // SubstringSafe(0, 2).
            var param1 = Helper.Numbers.TryString2Int(argumentValues[1], false).GetValueOrDefault(1000);

            return param0.SubstringSafe(0, param1);
        }
    }

    public class RightOPFunction : OutputPatternFunction
    {
        public override string Name => "right";

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("text", null, true, false);
            yield return new OutputPatternFunctionParameter("n", "3", false, false);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var param0 = argumentValues[0];
            if (param0 == null) return null;

            var param1 = Helper.Numbers.TryString2Int(argumentValues[1], false).GetValueOrDefault(1000);

            // The start is counted back from the end, so "abcdef" with n "2" starts at 6 - 2 = 4.
            // A failed parse gives 6 - 1000 = -994, and range handling is left to SubstringSafe.
            return param0.SubstringSafe(param0.Length - param1, int.MaxValue);
        }
    }

    public class MidOPFunction : OutputPatternFunction
    {
        public override string Name => "mid";

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("text", null, true, false);
            yield return new OutputPatternFunctionParameter("s", "0", false, false);
            yield return new OutputPatternFunctionParameter("n", "3", false, false);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var param0 = argumentValues[0];
            if (param0 == null) return null;

            var param1 = Helper.Numbers.TryString2Int(argumentValues[1], false).GetValueOrDefault(1000);
            var param2 = Helper.Numbers.TryString2Int(argumentValues[2], false).GetValueOrDefault(1000);

            // s is the start index and n the length; a failed s becomes 1000, past the end of most
            // texts.
            return param0.SubstringSafe(param1, param2);
        }
    }

    public class FormatOPFunction : OutputPatternFunction
    {
        public override string Name => "format";

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("format", "\".NET format string\"", false, false);
            yield return new OutputPatternFunctionParameter("p1", null, true, true);
            yield return new OutputPatternFunctionParameter("optional-p2", null, false, true);
            yield return new OutputPatternFunctionParameter("optional-p3", null, false, true);
            yield return new OutputPatternFunctionParameter("optional-p4", null, false, true);
            yield return new OutputPatternFunctionParameter("optional-p5", null, false, true);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var format = argumentValues[0];
            // A blank format returns empty text rather than calling string.Format.
            if (format.IsNullOrWhitespace()) return "";

            // args holds one slot per argument after the format, so a placeholder index beyond
            // that count makes string.Format throw a FormatException.
            var args = new object[argumentValues.Count - 1];
            var i = 0;
            foreach (var s in argumentValues.Skip(1))
            {
                // Arguments that parse as doubles under the current culture are passed as numbers,
                // so numeric format specifiers apply; in a culture with a decimal point, "{0:F2}"
                // with "3.14159" gives "3.14". Other text, including null, is passed unchanged.
                if (s != null && double.TryParse(s, out var d))
                    args[i] = d;
                else
                    args[i] = s;
                i++;
            }

            return string.Format(format, args);
        }
    }

    public class IifOPFunction : OutputPatternFunction
    {
        public override string Name => "iif";

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("condition", "condition", false, false);
            yield return new OutputPatternFunctionParameter("true", "true-case", false, false);
            yield return new OutputPatternFunctionParameter("false", "false-case", false, false);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            string param0 = argumentValues[0];
            string param1 = argumentValues[1];
            string param2 = argumentValues[2];

            if (IsTrue(param0)) return param1; else return param2;
        }

        /// <summary>
        /// Null or blank conditions are false without consulting the helper; everything else is
        /// decided by Helper.Bool.FromStringByFalse.
        /// </summary>
        public static bool IsTrue(string condition)
        {
            if (condition.IsNullOrWhitespace()) return false; // shortcut
            if (! Helper.Bool.FromStringByFalse(condition)) return false;
            return true;
        }
    }

    public class ReplaceOPFunction : OutputPatternFunction
    {
        public override string Name => "replace";

        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("text", null, true, false);
            yield return new OutputPatternFunctionParameter("search", "search", false, false);
            yield return new OutputPatternFunctionParameter("replacement", "replacement", false, false);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            string param0 = argumentValues[0];
            string param1 = argumentValues[1];
            string param2 = argumentValues[2];

            if (param0 == null) return null;
            // A blank search string returns the text unchanged, which also keeps string.Replace
            // from getting an empty search value; a null replacement deletes each match.
            if (param1.IsNullOrWhitespace()) return param0;
            // string.Replace matches ordinally and case-sensitively, so replace("Aa", "a", "b")
            // gives "Ab".
            return param0.Replace(param1, param2 ?? "");
        }
    }
}
