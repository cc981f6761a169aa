/*
 * Output pattern function "lowercase". It takes the piped-in text as its only argument and returns
 * it lower-cased, or null when that argument is null.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
	public class LowercaseOPFunction : OutputPatternFunction
	{
		public override string Name
		{
			get { return "lowercase"; }
		}

		protected override IEnumerable<OutputPatternFunctionParameter> GetParameters()
		{
			// This is the main-variable slot, so the piped variable fills it when a call string is
			// generated.
			yield return new OutputPatternFunctionParameter("text", null, true, false);
		}

		protected override string CallInternal(IList<string> argumentValues, PatternProcessContext context)
		{
			return argumentValues[0].ToLowerIfNotNull();
		}
	}
}
