/*
 * Routes an event of any IDomainEvent type, chosen by generic type argument.
 */
namespace IXNODEX.BalanceConnection
{
    public interface IEventDispatcher
    {
        void Dispatch<EventType>(EventType eventToDispatch)
            where EventType : IDomainEvent;
    }
}
