/*
 * Commands built around an adjustment weight. JDA get parses the first two answer parameters into
 * a WeightValue on Ack. JDA set sends a weight as a number followed by its unit. JAGZ parses a
 * weight the same way as JDA get. JAGL accepts the answer without reading any values. JAGZ and
 * JAGL raise Timeout to 10 seconds in their constructors, while both JDA commands keep the timeout
 * the base gives them.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_JDA_Get_Command : KCPReadCommandBase<KCP_JDA_Get_Command.AnswerClass>
    {
        public KCP_JDA_Get_Command()
            : base("JDA", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.AdjustmentWeight = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public WeightValue AdjustmentWeight { get; set; }
        }
    }

    public class KCP_JDA_Set_Command : KCPCommandBaseWithAck
    {
        public WeightValue AdjustmentWeight { get; private set; }

        public KCP_JDA_Set_Command(WeightValue adjustmentWeight)
            : base("JDA", true)
        {
            AdjustmentWeight = adjustmentWeight;
        }

        /// <summary>
        /// Number and unit come from the same WeightValue. Number goes first and unit second, the
        /// order in which the get command reads parameters[0] and [1].
        /// </summary>
        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterDouble("number", AdjustmentWeight.ValueInUnit());
            yield return new KCPCommandBaseParameterUnit("unit", AdjustmentWeight.Unit, false);
        }
    }

    public class KCP_JAGZ_Command : KCPReadCommandBase<KCP_JAGZ_Command.AnswerClass>
    {
        public KCP_JAGZ_Command()
            : base("JAGZ", true)
        {
            Timeout = TimeSpan.FromSeconds(10);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.AdjustmentWeight = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public WeightValue AdjustmentWeight { get; set; }
        }
    }

    public class KCP_JAGL_Command : KCPReadCommandBase<KCP_JAGL_Command.AnswerClass>
    {
        public KCP_JAGL_Command()
            : base("JAGL", true)
        {
            Timeout = TimeSpan.FromSeconds(10);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            // Even on Ack nothing is parsed, so only the status fields from the answer base carry
            // information.
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
            {
            }
        }

        /// <summary>
        /// Adds no members, so callers see only what AnswerBase provides.
        /// </summary>
        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
        }
    }
}
