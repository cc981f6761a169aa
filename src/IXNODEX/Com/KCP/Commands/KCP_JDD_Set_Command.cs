using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
	/// <summary>
	/// Writes D with JDD as two parameters in fixed order: the value in D's own unit, followed by
	/// that unit.
	/// </summary>
	public class KCP_JDD_Set_Command : KCPCommandBaseWithAck
	{
		public WeightValue D { get; private set; }
		
		public KCP_JDD_Set_Command(WeightValue d)
			: base("JDD", true)
		{
			this.D = d;
		}

		protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
		{
			yield return new KCPCommandBaseParameterDouble("number", this.D.ValueInUnit());
			yield return new KCPCommandBaseParameterUnit("unit", this.D.Unit, false);
		}
	}
}
