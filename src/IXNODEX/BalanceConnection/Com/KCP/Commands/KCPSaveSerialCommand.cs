/*
 * Writes a serial number using "JDN". Serial is its only string parameter, and acknowledgement
 * handling comes from KCPCommandBaseWithAck.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCPSaveSerialCommand : KCPCommandBaseWithAck
    {
        public string Serial { get; set; }

        public KCPSaveSerialCommand(string serial)
            : base("JDN", true)
        {
            Serial = serial;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterString("Serial", Serial, true);
        }
    }
}
