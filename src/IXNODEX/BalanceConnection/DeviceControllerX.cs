/*
 * Keeps the device list that XML serialization fills from a Devices element with Device children,
 * and looks devices up by name.
 */
namespace IXNODEX.BalanceConnection
{
  public class DeviceControllerX
  {
		[System.Xml.Serialization.XmlArray("Devices"), 
     System.Xml.Serialization.XmlArrayItem(typeof(DeviceLegacy), ElementName="Device")]
		public System.Collections.ArrayList _devices = new System.Collections.ArrayList();
		public string[] GetDeviceNames()
		{
			string[] DeviceNames = new string[_devices.Count];
			for (int Counter = 0; Counter < _devices.Count; Counter = Counter + 1)
			{
                // Every list entry must be a DeviceLegacy, or this cast throws.
                DeviceNames[Counter] = ((DeviceLegacy)_devices[Counter]).DeviceName;
			}
			return DeviceNames;
		}
		/// <summary>
		/// Compares names exactly and case-sensitively and returns the first match, or null if none
		/// matches.
		/// </summary>
		public DeviceLegacy GetDevice(string strDeviceName)
		{
			foreach (DeviceLegacy device in _devices)
			{
				if (device.DeviceName == strDeviceName)
					return device;
			}
			return null;
		}
  }
}
