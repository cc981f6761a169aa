using System;
using System.Collections.Generic;
using System.Linq;
using IXNODEX.BalanceConnection.Devices.Devices;

namespace IXNODEX.BalanceConnection.Main.Ports
{
	/// <summary>
	/// Keeps, in memory, the readings of each device instance that the device data view shows in its
	/// table and chart. The Coordinator hands it each parsed package of an input that has a device
	/// instance; a reading is the package's global variables (weight, pcdate, pctime and the rest),
	/// kept per input with the PC's user, name and domain. At most MaxReadingsPerInput readings are
	/// kept per input, the oldest dropped first. Thread-safe: packages come on the ports' threads.
	/// </summary>
	public static class PortDataManager
	{
		public const int MaxReadingsPerInput = 1000;

		private static readonly object _lock = new object();
		private static readonly Dictionary<Guid, PortWithTareWeight> _byDeviceInstance = new Dictionary<Guid, PortWithTareWeight>();

		/// <summary>
		/// Keeps the reading of a parsed package of an input with a device instance; a tare package
		/// sets the tare weight of that input.
		/// </summary>
		public static void AddReading(IInput input, ParsedData data)
		{
			if (input?.DeviceInstance == null || data == null) return;
			var variables = data.GlobalGroup.Variables
				.Where(v => v.Name != "pcname" && v.Name != "pcuser" && v.Name != "pcdomain")
				.Select(v => new WeightAndVariables { Name = v.Name, Value = v.ValueAsString })
				.ToList();
			lock (_lock)
			{
				if (!_byDeviceInstance.TryGetValue(input.DeviceInstance.ID, out var port))
					_byDeviceInstance[input.DeviceInstance.ID] = port = new PortWithTareWeight();
				var portId = ((Com.IComPortHaver)input).ID.ToString();
				var instanceData = port.DeviceInstanceDatas.FirstOrDefault(d => d.PortId == portId);
				if (instanceData == null)
					port.DeviceInstanceDatas.Add(instanceData = new DeviceInstanceData { PortId = portId, Pcname = data.PCName, Username = data.PCUser, DomainName = data.PCDomain });
				var weight = variables.FirstOrDefault(v => v.Name == "weight")?.Value;
				if (data.IsTare && weight != null) instanceData.TareWeight = weight;
				instanceData.WeightDetailsGroup.Add(variables);
				if (instanceData.WeightDetailsGroup.Count > MaxReadingsPerInput) instanceData.WeightDetailsGroup.RemoveAt(0);
			}
		}

		/// <summary>
		/// A copy of the readings of the device instance (an empty list when there are none).
		/// </summary>
		public static List<PortWithTareWeight> GetDeviceInstanceDataByDeviceID(Guid deviceInstanceID)
		{
			lock (_lock)
			{
				if (!_byDeviceInstance.TryGetValue(deviceInstanceID, out var port)) return new List<PortWithTareWeight>();
				return new List<PortWithTareWeight> { new PortWithTareWeight { DeviceInstanceDatas = port.DeviceInstanceDatas.Select(d => d.DeepClone()).ToList() } };
			}
		}

		/// <summary>
		/// A copy of the readings of the device instance, one DeviceInstanceData per input.
		/// </summary>
		public static List<DeviceInstanceData> LoadData(Guid deviceInstanceID)
		{
			return GetDeviceInstanceDataByDeviceID(deviceInstanceID).SelectMany(p => p.DeviceInstanceDatas).ToList();
		}

		/// <summary>
		/// Deletes the readings of the device instance; the tare weights of its inputs stay.
		/// </summary>
		public static void DeleteData(Guid deviceInstanceID)
		{
			lock (_lock)
			{
				if (_byDeviceInstance.TryGetValue(deviceInstanceID, out var port))
					port.DeviceInstanceDatas.ForEach(d => d.WeightDetailsGroup.Clear());
			}
		}

		/// <summary>
		/// Forgets all that is kept for the device instance.
		/// </summary>
		public static void RemoveDataRelatedToDeviceInstanceID(Guid deviceInstanceID)
		{
			lock (_lock) _byDeviceInstance.Remove(deviceInstanceID);
		}
	}
}
