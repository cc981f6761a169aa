/*
 * Reads the "I0" list as an answer that spans several lines. Each line that has parameters adds
 * one level/name entry to Answer.Commands, and the status of that line decides whether another
 * line is awaited. The AnswerClass constructor starts the list empty, so entries from all lines
 * collect in one list.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCPReadI0Command : KCPReadCommandBase<KCPReadI0Command.AnswerClass>
    {
        public KCPReadI0Command()
            : base("I0", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (parameters.Any())
            {
                var newCommand = new I0Command();
                // parameters[0] becomes the level and parameters[1] the name, so any line that has
                // parameters must hold at least two.
                newCommand.Level = parameters[0];
                newCommand.CommandName = parameters[1];
                Answer.Commands.Add(newCommand);
            }
            else
            {
                Answer.RequiresAnotherLine = false;
            }

            // Whichever branch ran above, RequiresAnotherLine ends true only when this line's
            // status is B. A line with parameters but any other status therefore ends the list.
            if (Answer.Status == KCPAnswerStatusCodes.B)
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
                return "Level: " + Level + " - " + CommandName;
            }
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public IList<I0Command> Commands { get; set; }

            public AnswerClass()
            {
                Commands = new List<I0Command>();
            }
        }
    }
}
