/*
 * Reads the filter level with JDF without checking the answer status. The first parameter is
 * stored whenever it parses as an integer; otherwise FilterLevel keeps its default of 0.
 */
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
			int filterLevel;
			if (parameters != null && parameters.Length > 0 && Int32.TryParse(parameters[0], out filterLevel))
				Answer.FilterLevel = filterLevel;
		}

		public class AnswerClass : KCPCommandBase<KCP_JDF_Get_Command.AnswerClass>.AnswerBase
		{
			public int FilterLevel { get; set; }
		}
	}
}
