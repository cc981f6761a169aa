using System.Collections.Generic;
using log4net;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// Registry of all available commands, found in the program's assemblies at the start.
	/// </summary>
	public class BCCommandRepository
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(BCCommandRepository));
		public static IDictionary<string, BCCommand> AvailableCommands { get; private set; } = new Dictionary<string, BCCommand>();

		public static void ResolveAvailableCommands()
		{
			AvailableCommands = new Dictionary<string, BCCommand>();
			foreach (var commandType in Helper.Reflection.GetIXNODEXTypesWithBaseClass(typeof(BCCommand), true, false))
			{
				var command = (BCCommand)ObjectFactory.CurrentContainer.GetInstance(commandType);
				AvailableCommands.Add(command.Name, command);
				_logger.Debug("Registered command: " + command.Name);
			}
		}

		public static BCCommand GetCommand(string name)
		{
			return AvailableCommands.TryGetValue(name);
		}
	}
}
