using System;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JDF_Get_Command : KCPReadCommandBase<KCP_JDF_Get_Command.AnswerClass>
	{
		public KCP_JDF_Get_Command()
			: base("JDF", true)
		{
		}
		
		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			Answer.FilterLevel = Int32.Parse(parameters[0]);
		}

		public class AnswerClass : KCPCommandBase<KCP_JDF_Get_Command.AnswerClass>.AnswerBase
		{
			public int FilterLevel { get; set; }
		}
	}
}
