namespace IXNODEX.BalanceConnection.Com
{
    /// <summary>Interface für einen RS-485-Port (wie RS-232).</summary>
    public interface IRS485Port : IRS232Port
    {
    }
}
