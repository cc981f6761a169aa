/*
 * Declares three legacy command modes, numbered 0, 1 and 2 in declared order.
 */
namespace IXNODEX.BalanceConnection
{
    public enum LegacyCommandMode
    {
        CMD_SSSV,
        CMD_SSIV,
        CMD_TARE
    }
}
