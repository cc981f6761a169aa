/*
 * Reads D with JDD. On Ack the first two fields, value and unit, are joined with a space, e.g.
 * "0.1 g", and parsed into a WeightValue.
 */
namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JDD_Get_Command : KCPReadCommandBase<KCP_JDD_Get_Command.AnswerClass>
	{
		public KCP_JDD_Get_Command()
			: base("JDD", true)
		{
		}
		
		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
				this.Answer.D = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
		}

		public class AnswerClass : KCPCommandBase<KCP_JDD_Get_Command.AnswerClass>.AnswerBase
		{
			public WeightValue D { get; set; }
		}
	}
}
