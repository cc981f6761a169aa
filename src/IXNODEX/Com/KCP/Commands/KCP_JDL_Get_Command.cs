/*
 * Reads the weight for the point LinPointNr0Based with JDL. The index is sent as the only
 * parameter, and on Ack a WeightValue is built from the answer.
 */
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JDL_Get_Command : KCPReadCommandBase<KCP_JDL_Get_Command.AnswerClass>
	{
		public int LinPointNr0Based { get; private set; }

		public KCP_JDL_Get_Command(int linPointNr0Based)
			: base("JDL", true)
		{
			this.LinPointNr0Based = linPointNr0Based;
		}

		protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
		{
			// The value is sent as given, in 0-based form, with no range check.
			yield return new KCPCommandBaseParameterDouble("linnr", this.LinPointNr0Based);
		}

		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			// The first answer field is skipped. Fields 1 and 2 are joined with a space, so an Ack
			// answer needs at least three fields; e.g. "x", "500", "g" gives "500 g".
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
				this.Answer.AdjustmentWeight = UnitValue<WeightValue, WeightUnit>.FromString(parameters[1] + " " + parameters[2]);
		}

		public class AnswerClass : KCPCommandBase<KCP_JDL_Get_Command.AnswerClass>.AnswerBase
		{
			public WeightValue AdjustmentWeight { get; set; }
		}
	}
}
