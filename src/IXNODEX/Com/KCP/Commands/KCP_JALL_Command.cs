/*
 * Sends "JALL" with a ten-second timeout. When the device answers with status B, it joins the
 * first two parameters into a weight value.
 */
using System;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCP_JALL_Command : KCPReadCommandBase<KCP_JALL_Command.AnswerClass>
    {
        public KCP_JALL_Command()
            : base("JALL", startsWithShortCommandName: true)
        {
            Timeout = TimeSpan.FromSeconds(10);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            switch (Answer.Status)
            {
                // Only status B is parsed here. Parameters "12.5" and "g" become "12.5 g" before
                // UnitValue.FromString turns them into NextPoint.
                case KCPAnswerStatusCodes.B:
                    Answer.NextPoint = UnitValue<WeightValue, WeightUnit>.FromString(parameters[0] + " " + parameters[1]);
                    break;
            }
        }

        public new class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public WeightValue NextPoint { get; set; }
        }
    }
}
