using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCP_JS_Command : KCPCommandBaseWithAck
    {
        public KCP_JS_Command()
            : base("JS")
        {
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield break;
        }
    }
}
