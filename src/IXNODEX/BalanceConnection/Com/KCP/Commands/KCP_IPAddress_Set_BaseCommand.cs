/*
 * Shared base for commands that write one IP address, given at construction and sent as a single
 * string parameter named "address".
 */
using System.Collections.Generic;
using System.Net;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public abstract class KCP_IPAddress_Set_BaseCommand : KCPCommandBaseWithAck
    {
        public IPAddress IPAddress { get; private set; }

        public KCP_IPAddress_Set_BaseCommand(string commandName, bool answerStartsWithShortCommandName, IPAddress ip)
            : base(commandName, answerStartsWithShortCommandName)
        {
            IPAddress = ip;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterString("address", IPAddress == null ? "0.0.0.0" : IPAddress.ToString(), false);
        }
    }
}
