/*
 * Requests a value by sending the same fixed command text on every call; the send result is not
 * checked.
 */
namespace IXNODEX
{
    public class DeviceValueRequester_String : IDeviceValueRequester
    {
        protected string _command;

        public DeviceValueRequester_String(string command)
        {
            _command = command;
        }

        public void RequestValue(ComPort comPort)
        {
            comPort.Send(_command);
        }
    }
}
