/*
 * Writes the adjustment weight with JDA. It yields two parameters in fixed order: the number
 * expressed in the weight's own unit, then that unit, the same pair the JDA reader parses.
 */
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JDA_Set_Command : KCPCommandBaseWithAck
	{
		public WeightValue AdjustmentWeight { get; private set; }
		
		public KCP_JDA_Set_Command(WeightValue adjustmentWeight)
			: base("JDA", true)
		{
			this.AdjustmentWeight = adjustmentWeight;
		}

		protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
		{
			yield return new KCPCommandBaseParameterDouble("number", this.AdjustmentWeight.ValueInUnit());
			yield return new KCPCommandBaseParameterUnit("unit", this.AdjustmentWeight.Unit, false);
		}
	}
}
