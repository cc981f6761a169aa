using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
	/// <summary>
	/// Writes Max with JDO as two parameters in fixed order: the value in Max's own unit, then the
	/// unit.
	/// </summary>
	public class KCP_JDO_Set_Command : KCPCommandBaseWithAck
	{
		public WeightValue Max { get; private set; }
		
		public KCP_JDO_Set_Command(WeightValue max)
			: base("JDO", true)
		{
			this.Max = max;
		}

		protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
		{
			yield return new KCPCommandBaseParameterDouble("number", this.Max.ValueInUnit());
			yield return new KCPCommandBaseParameterUnit("unit", this.Max.Unit, false);
		}
	}
}
