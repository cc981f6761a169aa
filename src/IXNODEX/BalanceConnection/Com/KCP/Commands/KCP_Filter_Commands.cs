/*
 * Reads and writes the filter level using "JDF". The get command parses the first parameter as an
 * int, but only on Ack. The set command rejects levels outside 1 to 100 at construction and sends
 * the level as a double parameter.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_JDF_Get_Command : KCPReadCommandBase<KCP_JDF_Get_Command.AnswerClass>
    {
        public KCP_JDF_Get_Command()
            : base("JDF", true)
        {
        }
        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.FilterLevel = int.Parse(parameters[0]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public int FilterLevel { get; set; }
        }
    }

    public class KCP_JDF_Set_Command : KCPCommandBaseWithAck
    {
        public int FilterLevel { get; private set; }

        public KCP_JDF_Set_Command(int filterLevel)
            : base("JDF", true)
        {
            FilterLevel = filterLevel;
            // Example: 0 or 101 throws, while 1 and 100 are accepted. The property is assigned
            // before the check, but a constructor that throws yields no object.
            if (filterLevel < 1 || filterLevel > 100)
                throw new IXNODEXInconsistentDataException("Filter Level must be between 1 and 100");
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterDouble("filterLevel", FilterLevel);
        }
    }
}
