
/*
 * Reads "JDN" and stores the first answer parameter as Serial, whatever the status.
 * KCPSaveSerialCommand writes the same command name with one parameter.
 */
namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCPReadSerialCommand : KCPReadCommandBase<KCPReadSerialCommand.AnswerClass>
    {
        public KCPReadSerialCommand()
            : base("JDN", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            Answer.Serial = parameters[0];
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public string Serial { get; set; }
        }
    }
}
