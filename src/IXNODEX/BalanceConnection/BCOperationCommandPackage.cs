/*
 * Groups a device instance, a device operation and raw data into one object, with no behavior of
 * its own.
 */
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.Devices;

namespace IXNODEX.BalanceConnection
{
	public class BCOperationCommandPackage
	{
		public IDeviceInstance DeviceInstance { get; set; }
		public IDeviceOperation DeviceOperation { get; set; }

		public RawData RawData { get; set; }
	}


}
