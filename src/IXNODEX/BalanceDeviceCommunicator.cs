/*
 * Builds a weight communicator with one balance device for each serial port name that the system
 * reports.
 */
namespace IXNODEX
{
    public class BalanceDeviceCommunicator : DeviceCommunicator<WeightValue>
    {
        public BalanceDeviceCommunicator()
        {
        }


        public static BalanceDeviceCommunicator MakeForAllPorts()
        {
            // Each port is wrapped in a ComBalance, initialised, and then registered, so its
            // readings reach the communicator's ValueReceived event.
            var b = new BalanceDeviceCommunicator();
            var portNames = System.IO.Ports.SerialPort.GetPortNames();
            foreach (var portName in portNames)
            {
                var comBalance = new ComBalance(SerialComPort.Get(portName, false, true));
                comBalance.Init();
                b.AddDevice(comBalance);
            }

            return b;
        }
    }
}
