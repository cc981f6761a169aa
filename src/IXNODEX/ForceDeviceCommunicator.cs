/*
 * Builds a force communicator with one ComForceMeter for each serial port name that the system
 * reports.
 */
namespace IXNODEX
{
    public class ForceDeviceCommunicator : DeviceCommunicator<ForceValue>
    {
        public ForceDeviceCommunicator()
        {
        }


        public static ForceDeviceCommunicator MakeForAllPorts()
        {
            var b = new ForceDeviceCommunicator();
            var portNames = System.IO.Ports.SerialPort.GetPortNames();
            foreach (var portName in portNames)
            {
                // Each meter is initialised before it is registered, so its readings reach
                // ValueReceived.
                var comBalance = new ComForceMeter(SerialComPort.Get(portName, false, true));
                comBalance.Init();
                b.AddDevice(comBalance);
            }

            return b;
        }
    }
}
