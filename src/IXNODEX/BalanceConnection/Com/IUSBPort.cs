namespace IXNODEX.BalanceConnection.Com
{
    /// <summary>Interface für einen USB-Port.</summary>
    public interface IUSBPort : IBCComPort
    {
    }
}
