/*
 * Comparison functions for output patterns, each taking arguments a and b, parsing both as doubles
 * and returning bool.ToString of the result, so the output is "True" or "False". The base class
 * does the parsing and formatting, and subclasses supply only a name and the comparison, which is
 * built on approximate equality.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
    public abstract class CompareOPFunction : OutputPatternFunction
    {
        protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
        {
            yield return new OutputPatternFunctionParameter("a", null, true, false);
            yield return new OutputPatternFunctionParameter("b", null, false, false);
        }

        protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
        {
            var parama = argumentValues[0];
            var paramb = argumentValues[1];

            // An argument that fails to parse becomes 0 through GetValueOrDefault, so
            // equals("abc", "0") yields "True".
            var da = Helper.Numbers.TryString2Double(parama, false).GetValueOrDefault();
            var db = Helper.Numbers.TryString2Double(paramb, false).GetValueOrDefault();

            return CompareFunc(da, db).ToString();
        }

        protected abstract bool CompareFunc(double da, double db);
    }

    public class LessEqualOPFunction : CompareOPFunction
    {
        public override string Name => "lessequal";

        protected override bool CompareFunc(double da, double db)
        {
            return da.ApproximatelySmallerEqual(db);
        }
    }

    public class LessOPFunction : CompareOPFunction
    {
        public override string Name => "less";

        protected override bool CompareFunc(double da, double db)
        {
            // Pairs that Approximately treats as equal never count as less, even when da is below
            // db by a tiny margin.
            return da < db && !da.Approximately(db);
        }
    }

    public class GreaterOPFunction : CompareOPFunction
    {
        public override string Name => "greater";

        protected override bool CompareFunc(double da, double db)
        {
            // Same rule as less: a near-equal pair is not greater.
            return da > db && !da.Approximately(db);
        }
    }

    public class GreaterEqualOPFunction : CompareOPFunction
    {
        public override string Name => "greaterequal";

        protected override bool CompareFunc(double da, double db)
        {
            return da.ApproximatelyGreaterEqual(db);
        }
    }

    public class EqualsOPFunction : CompareOPFunction
    {
        public override string Name => "equals";

        protected override bool CompareFunc(double da, double db)
        {
            return da.Approximately(db);
        }
    }
}
