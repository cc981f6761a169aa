using System.Collections.Generic;
using System.Linq;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// The arguments of a command instance, one for each parameter that has a value.
	/// </summary>
	public class BCCommandArgumentCollection : List<IBCCommandArgument>
	{
		public IBCCommandArgument Get(BCCommandParameter param)
		{
			return this.FirstOrDefault(a => a.Name == param.Name);
		}

		/// <summary>The text of the argument of that name, or null.</summary>
		public string GetString(string name)
		{
			return this.FirstOrDefault(a => a.Name == name)?.Value?.Text;
		}
	}
}
