

namespace IXNODEX.BalanceConnection.Com
{
    public enum InputBusTypes
    {
        None = 0, // None is used by the PeripherieModerator when doing decode since there are other options to identify a valid package
        Prefix = 1,
    }

    public enum IPPortTypes
    {
        None = 0,
        TCPWaiting = 1,
        TCPConnecting = 2,
        UDPWaiting = 3,
        UDPConnecting = 4,
    }

    /// <summary>
    /// Interface für einen IP-Port (TCP oder UDP)
    /// </summary>
    public interface IIPPort : IBCComPort
    {
        IPPortConfiguration Configuration { get; set; }

    }
}
