/*
 * Builds a static, lower-cased name-to-instance table of every output pattern function type that
 * reflection finds. Each instance comes from the StructureMap container and is initialised once.
 * ResolveAvailableCommands must run before GetFunction, because AvailableFunctions stays null
 * until then.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
	using log4net;
	using StructureMap;

	/// <summary>
	/// Registry of all available output pattern functions.
	/// </summary>
	public class OutputPatternFunctionRepository
	{

		private static readonly ILog _logger = LogManager.GetLogger(typeof(OutputPatternFunctionRepository));
		public static IDictionary<string, OutputPatternFunction> AvailableFunctions { get; private set; }

		public static void ResolveAvailableCommands()
		{
			// Each call replaces the whole table, so calling it again re-registers everything from
			// scratch.
			AvailableFunctions = new Dictionary<string, OutputPatternFunction>();

			var commandTypes = Helper.Reflection.GetIXNODEXTypesWithBaseClass(typeof(OutputPatternFunction), true, false);

			foreach (var commandType in commandTypes)
			{
				OutputPatternFunction oPatternCommand = (OutputPatternFunction)ObjectFactory.CurrentContainer.GetInstance(commandType);
				oPatternCommand.InitializeFunctionTemplate();
				// Keys are lower-cased and GetFunction lower-cases its input, so lookups ignore
				// case. Two types whose names differ only by case make Dictionary.Add throw.
				AvailableFunctions.Add(oPatternCommand.Name.ToLower(), oPatternCommand);
				_logger.Debug("Registered ouput pattern function: " + oPatternCommand.Name);
			}
		}

		public static OutputPatternFunction GetFunction(string functionName)
		{
			return AvailableFunctions.TryGetValue(functionName.ToLower());
		}
	}
}
