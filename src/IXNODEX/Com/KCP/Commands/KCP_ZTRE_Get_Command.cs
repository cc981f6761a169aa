/*
 * Reads the ZTRE state on Ack by parsing the first parameter as an integer.
 */
using System;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_ZTRE_Get_Command : KCPReadCommandBase<KCP_ZTRE_Get_Command.AnswerClass>
	{
		public KCP_ZTRE_Get_Command()
			: base("ZTRE", true)
		{
		}

		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(this.Answer.Status == KCPAnswerStatusCodes.Ack)
			{
				int stateBits = Int32.Parse(parameters[0]);

				// 0 sets Enabled to false and 1 sets it to true; any other number leaves it null.
				// Text that is not a number throws from Int32.Parse.
				if(stateBits == 0) this.Answer.Enabled = false;
				else if(stateBits == 1) this.Answer.Enabled = true;
			}
		}

		public class AnswerClass : KCPCommandBase<KCP_ZTRE_Get_Command.AnswerClass>.AnswerBase
		{
			public bool? Enabled { get; set; }
		}
	}
}
