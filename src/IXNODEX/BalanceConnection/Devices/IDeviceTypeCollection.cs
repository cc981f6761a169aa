/*
 * The device types known to the program, looked up by model name (DeviceTypeCollection's public
 * surface).
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Devices
{
    public interface IDeviceTypeCollection : IEnumerable<IDeviceType>
    {
        int Count { get; }
        IDeviceType GetByName(string modelName);
        void Add(IDeviceType device);
        void Remove(IDeviceType device);
        void Update(string oldModelName, IDeviceType updatedDeviceType);
    }
}
