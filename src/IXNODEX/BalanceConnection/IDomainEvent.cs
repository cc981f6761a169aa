/*
 * Contract every dispatched event meets; its only member is a read-only priority.
 */
namespace IXNODEX.BalanceConnection
{
    public interface IDomainEvent
    {
        DomainEventPriorities Priority { get; }
    }
}
