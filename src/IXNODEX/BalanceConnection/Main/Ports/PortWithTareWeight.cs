using System.Collections.Generic;
using IXNODEX.BalanceConnection.Devices.Devices;

namespace IXNODEX.BalanceConnection.Main.Ports
{
	/// <summary>
	/// The readings of one device instance that PortDataManager keeps: one DeviceInstanceData per
	/// input (port) of the device, each with that input's tare weight and its readings.
	/// </summary>
	public class PortWithTareWeight
	{
		public List<DeviceInstanceData> DeviceInstanceDatas { get; set; } = new List<DeviceInstanceData>();
	}
}
