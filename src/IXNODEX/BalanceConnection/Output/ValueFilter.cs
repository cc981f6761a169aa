using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXNODEX.BalanceConnection.Output.Properties;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Passes on a parsed package only when its conditions hold. Each condition applies its two
    /// patterns to the package's data and compares the results with its operator (&lt;, &lt;=, =,
    /// ~, &gt;=, &gt;): as numbers when both are numbers, else as text; "~" holds when the first
    /// text contains the second, ignoring case. The conditions are joined in their order, each by
    /// its logic operator ("And" or "Or"; the first one's is not used). A filter without conditions
    /// and raw packages pass.
    /// </summary>
    public class ValueFilter : BaseOutputFilter<ValueFilterConfiguration>
    {
        public List<ValueFilterConfiguration.Condition> Conditions { get; private set; }

        public ValueFilter() : this(false)
        {
        }

        /// <summary>
        /// With withDefaultCondition one condition is set up to start from: the value greater than 0.
        /// </summary>
        public ValueFilter(bool withDefaultCondition)
        {
            Conditions = new List<ValueFilterConfiguration.Condition>();
            if (withDefaultCondition)
            {
                Conditions.Add(new ValueFilterConfiguration.Condition
                {
                    LogicOperator = "And",
                    ValueA = new OutputPattern(OutputPattern.GetVariablePattern(OutputPattern.CommonVariables.Value)),
                    ComparisonOperator = ">",
                    ValueB = new OutputPattern("0")
                });
            }
        }

        public override string Description => Resources.FilterValue;

        protected override Result ProcessFilterInternal(PipelinePackage package)
        {
            if (!package.IsParsed || !Conditions.Any())
                return Result.Success();

            bool result = true;
            bool first = true;
            foreach (var condition in Conditions.ToList())
            {
                bool holds = Holds(condition, package.Data);
                if (first)
                    result = holds;
                else if (string.Equals(condition.LogicOperator, "Or", StringComparison.OrdinalIgnoreCase))
                    result = result || holds;
                else
                    result = result && holds;
                first = false;
            }

            if (!result)
                package.Dismiss = true;
            return Result.Success();
        }

        private static bool Holds(ValueFilterConfiguration.Condition condition, ParsedData data)
        {
            var a = condition.ValueA?.ApplyTo(data)?.Trim() ?? "";
            var b = condition.ValueB?.ApplyTo(data)?.Trim() ?? "";

            if (condition.ComparisonOperator == "~")
                return a.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0;

            int cmp;
            if (TryParseNumber(a, out var numberA) && TryParseNumber(b, out var numberB))
                cmp = numberA.CompareTo(numberB);
            else
                cmp = string.Compare(a, b, StringComparison.Ordinal);

            switch (condition.ComparisonOperator)
            {
                case "<": return cmp < 0;
                case "<=": return cmp <= 0;
                case "=": return cmp == 0;
                case ">=": return cmp >= 0;
                case ">": return cmp > 0;
                default: return false;
            }
        }

        private static bool TryParseNumber(string text, out double number)
        {
            return double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        protected override void FillConfigurationInternal(ValueFilterConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.Conditions = Conditions.Select(c => c.TypedClone()).ToList();
        }

        protected override void InitInternal(ValueFilterConfiguration cfg)
        {
            Conditions = (cfg.Conditions ?? new List<ValueFilterConfiguration.Condition>()).Select(c => c.TypedClone()).ToList();
        }
    }
}
