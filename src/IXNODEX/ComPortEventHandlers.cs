/*
 * Declares callbacks for received data, sent data, and port state changes; the receive callback
 * returns an int.
 */
using IXNODEX.Com;

namespace IXNODEX
{
    public delegate int DataReceivedEventHandler(IComPort port, byte[] dataBuffer, RawData newData);

    public delegate void DataSentEventHandler(IComPort port, RawData data, string dataAsString);

    public delegate void StateChangedEventHandler(IComPort port, PortState oldState);
}
