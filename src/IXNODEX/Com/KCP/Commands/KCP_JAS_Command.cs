/*
 * Sends "JAS" with no parameters and leaves the answer handling to the acknowledgement base class.
 */
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCP_JAS_Command : KCPCommandBaseWithAck
    {
        public KCP_JAS_Command()
            : base("JAS", startsWithShortCommandName: true)
        {
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // An empty sequence, so the request carries only the command name.
            yield break;
        }
    }
}
