namespace IXNODEX.BalanceConnection
{
	/// <summary>A device of the old device list (DeviceControllerX), found by its name.</summary>
	public class DeviceLegacy
	{
		public string DeviceName { get; set; }
	}
}
