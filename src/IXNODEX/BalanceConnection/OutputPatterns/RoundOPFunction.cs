/*
 * Output pattern function "round". It formats the piped number with a digit count from the second
 * argument, which defaults to "2" in generated call strings. It then applies the context's
 * decimal-point toggle.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
	public class RoundOPFunction : OutputPatternFunction
	{

		public override string Name
		{
			get { return "round"; }
		}

		protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
		{
			yield return new OutputPatternFunctionParameter("number", null, true, false);
			yield return new OutputPatternFunctionParameter("digits", "2", false, false);
			yield return new OutputPatternFunctionParameter("zeros", null, false, true);
		}

		protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
		{
			var numberToRound = argumentValues[0];
			// A null input passes through as null rather than formatting as zero.
			if (numberToRound == null) return null;
			// Text that does not parse as a number becomes 0, so "abc" yields a formatted zero.
			double num = Helper.Numbers.TryString2Double(numberToRound).GetValueOrDefault();
			// Second argument
			int? digits = Helper.Numbers.TryString2Int(argumentValues[1]) ?? 1000;
			string rounded = Helper.Numbers.Format(num, digits.Value);
			rounded = Helper.Numbers.ApplyDecimalPointToggle(rounded, context.DecimalPointToggle);
			return rounded;
		}
	}
}
