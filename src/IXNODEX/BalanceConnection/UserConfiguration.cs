using System.Collections.Generic;
using System.Linq;
using IXNODEX.BalanceConnection.Devices;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// The user's device library: device types with their protocols and the device operations,
	/// plus what the user changed in the presets, so that a preset import keeps those changes.
	/// </summary>
	public class UserConfiguration
	{
		public DeviceTypeCollection DeviceTypes { get; set; } = new DeviceTypeCollection();
		public List<DeviceOperation> DeviceOperations { get; set; } = new List<DeviceOperation>();

		public List<string> ModifiedDeviceTypes { get; set; } = new List<string>();
		public List<string> DeletedDeviceTypes { get; set; } = new List<string>();
		public List<string> RenamedDefaultDeviceTypes { get; set; } = new List<string>();
		public List<string> ModifiedProtocols { get; set; } = new List<string>();
		public List<string> ModifiedDeviceOperations { get; set; } = new List<string>();

		public DeviceOperation GetDeviceOperation(string internalName)
		{
			return DeviceOperations.FirstOrDefault(op => op.InternalName == internalName);
		}

		/// <summary>
		/// The settings come from a shared folder that an administrator set up.
		/// </summary>
		public static bool IsCentralisedConfigurationEnabled => BCCoreConfiguration.Instance.IsCentralizedConfiguration;

		/// <summary>
		/// Shared settings that a user who is no administrator may not change.
		/// </summary>
		public static bool CentralizedSettingsLocked =>
			IsCentralisedConfigurationEnabled && BCCoreConfiguration.Instance.CentralizedConfiguration.IsRestrictedUserAccess && !Helper.IsAdminUser;

		/// <summary>
		/// Locks every setting, for example while the program runs in a locked mode.
		/// </summary>
		public static bool SettingsLockedGlobal { get; set; }
	}
}
