/*
 * Defines a "JS" command on the acknowledged command base that supplies no parameters of its own.
 */
using System.Collections.Generic;
using IXNODEX.BalanceConnection.Com;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCP_JS_Command : KCPCommandBaseWithAck
    {
        public KCP_JS_Command()
            : base("JS", true)
        {
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // Ends the iterator at once, so callers get an empty sequence rather than null.
            yield break;
        }
    }
}
