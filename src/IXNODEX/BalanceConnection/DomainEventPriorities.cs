/*
 * Five event priority levels, with implicit values 0 to 4 in declaration order.
 */
namespace IXNODEX.BalanceConnection
{
    public enum DomainEventPriorities
    {
        VeryHigh,
        High,
        Normal,
        Low,
        VeryLow
    }
}
