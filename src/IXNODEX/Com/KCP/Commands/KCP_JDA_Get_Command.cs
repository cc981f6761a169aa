/*
 * Reads the adjustment weight with JDA. On Ack the first two answer fields, value and unit, are
 * joined with a space, e.g. "500 g", and parsed into a WeightValue.
 */
namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JDA_Get_Command : KCPReadCommandBase<KCP_JDA_Get_Command.AnswerClass>
	{
		public KCP_JDA_Get_Command()
			: base("JDA", true)
		{
		}
		
		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
				this.Answer.AdjustmentWeight = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
		}

		public class AnswerClass : KCPCommandBase<KCP_JDA_Get_Command.AnswerClass>.AnswerBase
		{
			public WeightValue AdjustmentWeight { get; set; }
		}
	}
}
