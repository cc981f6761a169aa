/*
 * Sends a request for a value to a device over a given COM port.
 */
namespace IXNODEX {
    public interface IDeviceValueRequester
    {
        void RequestValue(ComPort comPort);
    }
}
