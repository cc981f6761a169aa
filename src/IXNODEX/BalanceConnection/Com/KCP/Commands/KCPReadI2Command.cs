
/*
 * Reads "I2". Only on an Ack status is the first answer parameter stored as TypeNameAndCapacity;
 * on any other status it stays null.
 */
namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCPReadI2Command : KCPReadCommandBase<KCPReadI2Command.AnswerClass>
    {
        public KCPReadI2Command()
            : base("I2", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.TypeNameAndCapacity = parameters[0];
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            /// <summary>
            /// Holds the first parameter as one string. Nothing here splits the type name from the
            /// capacity.
            /// </summary>
            public string TypeNameAndCapacity { get; set; }
        }
    }
}
