/*
 * Commands for a linearization sequence. JALZ and JALL each allow 10 seconds and build a
 * WeightValue by joining the first two answer parameters with a space. JAS sends no parameters and
 * only waits for acknowledgement. JALZ reads its point on Ack, while JALL reads it only on status
 * B, the status that announces another line. On any other status NextPoint stays null.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_JALZ_Command : KCPReadCommandBase<KCP_JALZ_Command.AnswerClass>
    {
        public KCP_JALZ_Command()
            : base("JALZ", true)
        {
            Timeout = TimeSpan.FromSeconds(10);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
                Answer.NextPoint = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public WeightValue NextPoint { get; set; }
        }
    }

    public class KCP_JALL_Command : KCPReadCommandBase<KCP_JALL_Command.AnswerClass>
    {
        public KCP_JALL_Command()
            : base("JALL", true)
        {
            Timeout = TimeSpan.FromSeconds(10);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            // Here the point is read on B, not Ack, so an Ack from JALL leaves NextPoint null.
            if (Answer.Status == KCPAnswerStatusCodes.B)
                Answer.NextPoint = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public WeightValue NextPoint { get; set; }
        }
    }

    public class KCP_JAS_Command : KCPCommandBaseWithAck
    {
        public KCP_JAS_Command()
            : base("JAS", true)
        {

        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // yield break produces an empty parameter sequence.
            yield break;
        }
    }
}
