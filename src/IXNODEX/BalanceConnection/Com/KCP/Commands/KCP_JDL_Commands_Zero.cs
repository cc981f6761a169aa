/*
 * Reads and writes the adjustment weight of one linearization point using "JDL". The point is
 * chosen by a 0-based number given at construction, and both commands send it as the first
 * parameter, "linnr". The set command then adds the weight as a number and a unit.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_JDL_Get_Command : KCPReadCommandBase<KCP_JDL_Get_Command.AnswerClass>
    {
        public int LinPointNr0Based { get; private set; }

        public KCP_JDL_Get_Command(int linPointNr0Based)
            : base("JDL", true)
        {
            LinPointNr0Based = linPointNr0Based;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // Unlike the other read commands in this document, this get sends a parameter: the
            // point number, passed as a double.
            yield return new KCPCommandBaseParameterDouble("linnr", LinPointNr0Based);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.AdjustmentWeight = UnitValue<WeightValue, WeightUnit>.FromString(parameters[1] + " " + parameters[2]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public WeightValue AdjustmentWeight { get; set; }
        }
    }

    public class KCP_JDL_Set_Command : KCPCommandBaseWithAck
    {
        public int LinPointNr0Based { get; private set; }

        public WeightValue AdjustmentWeight { get; private set; }

        public KCP_JDL_Set_Command(int linPointNr0Based, WeightValue adjustmentWeight)
            : base("JDL", true)
        {
            LinPointNr0Based = linPointNr0Based;
            AdjustmentWeight = adjustmentWeight;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // Order is point number, then value, then unit. The value and unit positions match
            // what the get parse reads from parameters[1] and [2].
            yield return new KCPCommandBaseParameterDouble("linnr", LinPointNr0Based);
            yield return new KCPCommandBaseParameterDouble("number", AdjustmentWeight.ValueInUnit());
            yield return new KCPCommandBaseParameterUnit("unit", AdjustmentWeight.Unit, false);
        }
    }
}
