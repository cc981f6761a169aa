/*
 * Reads I4. When the status is Ack, the first parameter is stored unchanged as Serial; with any
 * other status Serial stays unset.
 */
namespace IXNODEX.Com.KCP.Commands
{
	public class KCPReadI4Command : KCPReadCommandBase<KCPReadI4Command.AnswerClass>
	{
		public KCPReadI4Command()
			: base("I4", true)
		{
		}

		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
				this.Answer.Serial = parameters[0];
		}

		public class AnswerClass : KCPCommandBase<KCPReadI4Command.AnswerClass>.AnswerBase
		{
			public string Serial { get; set; }
		}
	}
}
