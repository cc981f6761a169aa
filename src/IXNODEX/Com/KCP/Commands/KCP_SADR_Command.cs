using System;
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCP_SADR_Command : KCPCommandBaseWithAck
    {
        public const String CommandName = "SADR";

        /// <summary>
        /// Hier kann optional eine Wartezeit zwischen jedem Versenden einer Meßwertzeile
        /// angegeben werden. Dadurch werden also die Datenmengenprobleme mit einer älteren
        /// Region 9 Waage behoben.
        /// </summary>
        public TimeSpan? TimeBetweenSends { get; set; }

        public KCP_SADR_Command()
            : base(CommandName, startsWithShortCommandName: false)
        {
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            if (TimeBetweenSends.HasValue)
                yield return new KCPCommandBaseParameterInt("timeBetween", (int)TimeBetweenSends.Value.TotalMilliseconds);
        }
    }
}
