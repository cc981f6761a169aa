using IXNODEX.BalanceConnection.Devices;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection
{
    public class PresetPackage
    {
        public DeviceTypeCollection DeviceTypes { get; set; }

        public List<DeviceOperation> DeviceOperations { get; set; }

        public PresetPackage()
        {
        }
    }
}
