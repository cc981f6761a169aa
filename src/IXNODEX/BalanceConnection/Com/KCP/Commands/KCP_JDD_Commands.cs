/*
 * Reads and writes a weight stored as D using "JDD". On Ack the get command joins parameters[0]
 * and [1] with a space and parses them as a WeightValue. The set command sends the same two parts
 * as a number from ValueInUnit and then the unit.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_JDD_Get_Command : KCPReadCommandBase<KCP_JDD_Get_Command.AnswerClass>
    {
        public KCP_JDD_Get_Command()
            : base("JDD", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.D = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public WeightValue D { get; set; }
        }
    }

    public class KCP_JDD_Set_Command : KCPCommandBaseWithAck
    {
        public WeightValue D { get; private set; }

        public KCP_JDD_Set_Command(WeightValue d)
            : base("JDD", true)
        {
            D = d;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // Example: a D whose ValueInUnit is 0.1 goes out as the number 0.1 followed by D.Unit.
            yield return new KCPCommandBaseParameterDouble("number", D.ValueInUnit());
            yield return new KCPCommandBaseParameterUnit("unit", D.Unit, false);
        }
    }
}
