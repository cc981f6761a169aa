/*
 * A balance com port that exposes its RS232Settings read-only.
 */
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Com
{
    public interface IRS232Port : IBCComPort
    {
        RS232Settings RS232Settings { get; }
    }
}
