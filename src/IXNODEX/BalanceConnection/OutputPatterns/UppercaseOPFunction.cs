/*
 * Output pattern function "uppercase". It takes the piped-in text as its only argument and returns
 * it upper-cased, or null when that argument is null.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
	public class UppercaseOPFunction : OutputPatternFunction
	{
		public override string Name
		{
			get { return "uppercase"; }
		}

		protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
		{
			yield return new OutputPatternFunctionParameter("text", null, true, false);
		}

		protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
		{
			// The null-tolerant extension returns null for a null argument instead of throwing.
			return argumentValues[0].ToUpperIfNotNull();
		}
	}
}
