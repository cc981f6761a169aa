

/*
 * Exposes EnsureLoaded, whose empty body makes calling it have no effect.
 */
namespace IXNODEX.BalanceConnection.Devices
{
	public static class DevicesConfiguration
	{
		public static void EnsureLoaded()
		{
		}
	}
}
