/*
 * Tells StructureMap to resolve the command factory and executor interfaces to their concrete
 * implementations.
 */
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Output;
using StructureMap;

namespace IXNODEX.BalanceConnection
{
	public class BCMainRegistry : Registry
	{
		public BCMainRegistry()
		{
			For<IBCCommandStuffFactory>().Use<BCCommandStuffFactory>();
			For<IBCCommandExecutor>().Use<BCCommandExecutor>();
		}
	}


}
