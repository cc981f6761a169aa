
/*
 * Reads "JDT" and stores the first answer parameter as ModelType.
 */
namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCPReadModelTypeCommand : KCPReadCommandBase<KCPReadModelTypeCommand.AnswerClass>
    {
        public KCPReadModelTypeCommand()
            : base("JDT", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            // Unlike the I2 and I4 reads, there is no status check here, so parameters must hold
            // at least one entry whenever this runs.
            Answer.ModelType = parameters[0];
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public string ModelType { get; set; }
        }
    }
}
