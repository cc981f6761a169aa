/*
 * Reads and writes a weight stored as Max using "JDO". It follows the same pattern as the JDC
 * pair: the get parses the first two parameters into Max only on Ack, and the set sends the number
 * from ValueInUnit followed by its unit.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_JDO_Get_Command : KCPReadCommandBase<KCP_JDO_Get_Command.AnswerClass>
    {
        public KCP_JDO_Get_Command()
            : base("JDO", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.Max = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public WeightValue Max { get; set; }
        }
    }

    public class KCP_JDO_Set_Command : KCPCommandBaseWithAck
    {
        public WeightValue Max { get; private set; }

        public KCP_JDO_Set_Command(WeightValue max)
            : base("JDO", true)
        {
            Max = max;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // Number first, unit second, so that a value written here reads back through the get
            // parse as "number unit".
            yield return new KCPCommandBaseParameterDouble("number", Max.ValueInUnit());
            yield return new KCPCommandBaseParameterUnit("unit", Max.Unit, false);
        }
    }
}
