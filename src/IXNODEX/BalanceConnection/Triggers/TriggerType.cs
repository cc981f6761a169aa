/*
 * Declares two trigger types; HotKey, declared first, is the default value 0.
 */
namespace IXNODEX.BalanceConnection.Triggers
{
    public enum TriggerType
    {
        HotKey,
        Timer,
    }
}
