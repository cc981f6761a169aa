/*
 * Writes the filter level with JDF as a single double parameter. The constructor throws
 * IXNODEXInconsistentDataException for values outside 1 to 100, e.g. 0 or 101, so no instance is
 * created with such a value.
 */
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
	public class KCP_JDF_Set_Command : KCPCommandBaseWithAck
	{
		public int FilterLevel { get; private set; }
		
		public KCP_JDF_Set_Command(int filterLevel)
			: base("JDF", true)
		{
			this.FilterLevel = filterLevel;

			if(filterLevel < 1 || filterLevel > 100)
				throw new IXNODEXInconsistentDataException("Filter Level must be between 1 and 100");
		}

		protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
		{
			yield return new KCPCommandBaseParameterDouble("filterLevel", this.FilterLevel);
		}
	}
}
