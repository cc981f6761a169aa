/*
 * A parameterless "@" command acknowledged through KCPCommandBaseWithAck. Unlike the commands
 * whose names start with J, it passes false for answerStartsWithShortCommandName.
 */
using IXNODEX.BalanceConnection.Com.KCP.Commands;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_Reset_Command : KCPCommandBaseWithAck
    {
        public KCP_Reset_Command()
            : base("@", false)
        {
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield break;
        }
    }
}
