/*
 * Writes Enabled with ZTRE as its only parameter, wrapped in KCPCommandBaseParameterBool01.
 */
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_ZTRE_Set_Command : KCPCommandBaseWithAck
	{
		public bool Enabled { get; private set; }
		
		public KCP_ZTRE_Set_Command(bool enabled)
			: base("ZTRE", true)
		{
			this.Enabled = enabled;
		}

		protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
		{
			yield return new KCPCommandBaseParameterBool01("enabled", this.Enabled);
		}
	}
}
