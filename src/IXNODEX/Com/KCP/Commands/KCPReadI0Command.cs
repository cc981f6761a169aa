/*
 * Reads the I0 answer, which comes as several lines, each giving a level and a command name. Each
 * line with fields adds one I0Command to Answer.Commands, and the status of that line decides
 * whether another line is awaited.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCPReadI0Command : KCPReadCommandBase<KCPReadI0Command.AnswerClass>
	{
		public KCPReadI0Command()
			: base("I0", true)
		{
		}

		protected override void ParseParameters(string statusCode, string[] parameters)
		{
			if(parameters.Any())
			{
				// parameters[0] is the level and parameters[1] the name, so a line with fields
				// needs at least two of them.
				I0Command command = new I0Command();
				command.Level = parameters[0];
				command.CommandName = parameters[1];
				this.Answer.Commands.Add(command);
			}
			// Don't wait anymore if parameters are all empty.
			else
			{
				Answer.RequiresAnotherLine = false;
			}

			// Ack
			if(Answer.Status == KCPAnswerStatusCodes.B)
				Answer.RequiresAnotherLine = true;
			else
				Answer.RequiresAnotherLine = false;
		}

		public class I0Command
		{
			public string CommandName { get; set; }
			public string Level { get; set; }

			public override string ToString()
			{
				return "Level: " + this.Level + " - " + this.CommandName;
			}
		}

		public class AnswerClass : KCPCommandBase<KCPReadI0Command.AnswerClass>.AnswerBase
		{
			public IList<I0Command> Commands { get; set; }
			
			public AnswerClass()
			{
				Commands = new List<I0Command>();
			}
		}
	}
}
