/*
 * Reads Max with JDO. On Ack the first two fields are joined with a space, e.g. "2000 g", and
 * parsed by UnitValue.FromString into a WeightValue.
 */
namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JDO_Get_Command : KCPReadCommandBase<KCP_JDO_Get_Command.AnswerClass>
	{
		public KCP_JDO_Get_Command()
			: base("JDO", true)
		{
		}
		
		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
				this.Answer.Max = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
		}

		public class AnswerClass : KCPCommandBase<KCP_JDO_Get_Command.AnswerClass>.AnswerBase
		{
			public WeightValue Max { get; set; }
		}
	}
}
