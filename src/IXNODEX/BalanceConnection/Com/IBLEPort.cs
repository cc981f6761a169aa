
/*
 * Bluetooth availability states plus a BLE port whose BLEPortConfiguration can be read and
 * replaced.
 */
namespace IXNODEX.BalanceConnection.Com
{
    public enum BluetoothAvailability
    {
        NotFound,
        Off,
        On
    }

    public interface IBLEPort : IBCComPort
    {
        BLEPortConfiguration Configuration { get; set; }
    }
}
