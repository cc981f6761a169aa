using System.Linq;
using System.Net.NetworkInformation;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Identifies this computer for the licence activation: the MAC address of its first network
    /// adapter that is not the loopback, as hex digits, or an empty string when there is none.
    /// </summary>
    public static class ComputerFingerPrint
    {
        public static string MacValue
        {
            get
            {
                var nic = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => n.GetPhysicalAddress().ToString())
                    .FirstOrDefault(mac => mac.Length > 0 && mac.Any(c => c != '0'));
                return nic ?? "";
            }
        }
    }
}
