/*
 * Writes the weight for the point LinPointNr0Based with JDL. It yields three parameters in fixed
 * order: the 0-based point number, the weight value in its own unit, then the unit. The index is
 * sent as given.
 */
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JDL_Set_Command : KCPCommandBaseWithAck
	{
		public int LinPointNr0Based { get; private set; }
		public WeightValue AdjustmentWeight { get; private set; }
		
		public KCP_JDL_Set_Command(int linPointNr0Based, WeightValue adjustmentWeight)
			: base("JDL", true)
		{
			this.LinPointNr0Based = linPointNr0Based;
			this.AdjustmentWeight = adjustmentWeight;
		}

		protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
		{
			yield return new KCPCommandBaseParameterDouble("linnr", this.LinPointNr0Based);
			yield return new KCPCommandBaseParameterDouble("number", this.AdjustmentWeight.ValueInUnit());
			yield return new KCPCommandBaseParameterUnit("unit", this.AdjustmentWeight.Unit, false);
		}
	}
}
