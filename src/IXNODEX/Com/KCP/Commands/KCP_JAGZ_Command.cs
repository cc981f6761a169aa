/*
 * Sends JAGZ and allows 10 seconds for the answer. On Ack the first two parameters are joined with
 * a space and parsed by UnitValue.FromString into AdjustmentWeight; for example "200" and "g"
 * become "200 g".
 */
using System;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JAGZ_Command : KCPReadCommandBase<KCP_JAGZ_Command.AnswerClass>
	{
		public KCP_JAGZ_Command()
			: base("JAGZ", true)
		{
			this.Timeout = TimeSpan.FromSeconds(10);
		}
		
		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
				this.Answer.AdjustmentWeight = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
		}

		public class AnswerClass : KCPCommandBase<KCP_JAGZ_Command.AnswerClass>.AnswerBase
		{
			public WeightValue AdjustmentWeight { get; set; }
		}
	}
}
