
/*
 * Reads "I4". On an Ack status the first answer parameter becomes Serial; on any other status
 * Serial stays null.
 */
namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCPReadI4Command : KCPReadCommandBase<KCPReadI4Command.AnswerClass>
    {
        /// <summary>
        /// Passes true to the base, in the slot the IP-address base calls
        /// answerStartsWithShortCommandName.
        /// </summary>
        public KCPReadI4Command()
            : base("I4", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.Serial = parameters[0];
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public string Serial { get; set; }
        }
    }
}
