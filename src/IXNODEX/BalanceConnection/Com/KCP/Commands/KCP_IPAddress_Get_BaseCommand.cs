/*
 * Shared base for commands that read one IP address, so subclasses supply only the command name.
 * On Ack, the first answer parameter is parsed with IPAddress.Parse, which throws on text that is
 * not an address. On any other status, IPAddress stays null.
 */
using System.Net;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public abstract class KCP_IPAddress_Get_BaseCommand : KCPReadCommandBase<KCP_IPAddress_Get_BaseCommand.AnswerClass>
    {
        public KCP_IPAddress_Get_BaseCommand(string commandName, bool answerStartsWithShortCommandName)
            : base(commandName, answerStartsWithShortCommandName)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.IPAddress = IPAddress.Parse(parameters[0]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public IPAddress IPAddress { get; set; }
        }
    }
}
