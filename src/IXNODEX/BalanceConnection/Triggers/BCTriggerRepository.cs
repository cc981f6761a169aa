using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace IXNODEX.BalanceConnection.Triggers
{
	/// <summary>
	/// Registry of all available trigger kinds, found in the program's assemblies at the start.
	/// </summary>
	public class BCTriggerRepository
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(BCTriggerRepository));
		public static IList<Type> AvailableTriggers { get; private set; } = new List<Type>();

		public static void ResolveAvailableTriggers()
		{
			AvailableTriggers = Helper.Reflection.GetIXNODEXTypesWithBaseClass(typeof(BCTriggerBase), true, false).ToList();
			foreach (var type in AvailableTriggers)
				_logger.Debug("Registered trigger: " + type.Name);
		}
	}
}
