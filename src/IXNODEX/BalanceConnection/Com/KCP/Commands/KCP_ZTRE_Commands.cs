/*
 * Reads and sets the ZTRE flag. The get maps an Ack parameter of 0 to false and 1 to true. Any
 * other integer leaves Enabled null, and text that is not an integer makes int.Parse throw. The
 * set sends the bool as its single parameter through KCPCommandBaseParameterBool01.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_ZTRE_Get_Command : KCPReadCommandBase<KCP_ZTRE_Get_Command.AnswerClass>
    {
        public KCP_ZTRE_Get_Command()
            : base("ZTRE", true)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            if (Answer.Status == KCPAnswerStatusCodes.Ack)
            {
                int resultIndex = int.Parse(parameters[0]);
                if (resultIndex == 0)
                    Answer.Enabled = false;
                else if (resultIndex == 1)
                    Answer.Enabled = true;
            }
        }

        public class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            /// <summary>
            /// Nullable, so that "not reported" (a non-Ack status, or a value other than 0 or 1)
            /// stays distinct from false.
            /// </summary>
            public bool? Enabled { get; set; }
        }
    }

    public class KCP_ZTRE_Set_Command : KCPCommandBaseWithAck
    {
        public bool Enabled { get; private set; }

        public KCP_ZTRE_Set_Command(bool enabled)
            : base("ZTRE", true)
        {
            Enabled = enabled;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterBool01("enabled", Enabled);
        }
    }
}
