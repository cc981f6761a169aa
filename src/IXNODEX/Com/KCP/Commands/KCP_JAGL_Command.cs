/*
 * Sends JAGL and allows 10 seconds for the answer. An Ack answer carries no field that gets read,
 * so only the answer status is kept.
 */
using System;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JAGL_Command : KCPReadCommandBase<KCP_JAGL_Command.AnswerClass>
	{
		public KCP_JAGL_Command()
			: base("JAGL", true)
		{
			this.Timeout = TimeSpan.FromSeconds(10);
		}
		
		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
			{
			}
		}

		public class AnswerClass : KCPCommandBase<KCP_JAGL_Command.AnswerClass>.AnswerBase
		{
		}
	}
}
