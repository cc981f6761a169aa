/*
 * Sends "SX" with no parameters, and its answer is not expected to begin with the short command
 * name.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCP_SX_Command : KCPCommandBaseWithAck
    {
        public const String CommandName = "SX";

        public KCP_SX_Command()
            : base(CommandName, startsWithShortCommandName: false)
        {
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // An empty sequence; the request holds nothing but the command name.
            yield break;
        }
    }
}
