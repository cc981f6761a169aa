/*
 * Sends "JALZ" with a ten-second timeout. On an Ack answer, it builds a weight value from the
 * first two parameters.
 */
using System;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCP_JALZ_Command : KCPReadCommandBase<KCP_JALZ_Command.AnswerClass>
    {
        public KCP_JALZ_Command()
            : base("JALZ", startsWithShortCommandName: true)
        {
            Timeout = TimeSpan.FromSeconds(10);
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            switch (Answer.Status)
            {
                // Unlike JALL, this parses on Ack. The value and unit parameters are joined with a
                // space, so "0.0" and "kg" become "0.0 kg".
                case KCPAnswerStatusCodes.Ack:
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
