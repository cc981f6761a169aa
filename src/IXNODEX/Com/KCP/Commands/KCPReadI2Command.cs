/*
 * Reads I2. When the status is Ack, the first parameter is stored unchanged in
 * TypeNameAndCapacity; with any other status the value stays unset.
 */
namespace IXNODEX.Com.KCP.Commands
{
	public class KCPReadI2Command : KCPReadCommandBase<KCPReadI2Command.AnswerClass>
	{
		public KCPReadI2Command()
			: base("I2", true)
		{
		}

		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
				this.Answer.TypeNameAndCapacity = parameters[0];
		}

		public class AnswerClass : KCPCommandBase<KCPReadI2Command.AnswerClass>.AnswerBase
		{
			public string TypeNameAndCapacity { get; set; }
		}
	}
}
