using StructureMap;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Event Dispatcher for Structuremap. The Handlers can be used
    /// in the corresponding modules to register new events.
    /// e.g. UserModule registers a handler to a new event type
    /// processAddedEvent -> registered.
    /// </summary>
    public class StructureMapEventDispatcher : IEventDispatcher
    {
        public void Dispatch<EventType>(EventType eventToDispatch)
            where EventType : IDomainEvent
        {
            // find all registered IDomainEvent-[EventType]Handler and handle events
            foreach (IDomainEventHandler<EventType> handler in ObjectFactory.Container.GetAllInstances<IDomainEventHandler<EventType>>())
            {
                this.CallHandler(handler, eventToDispatch);
            }
        }

        protected virtual void CallHandler<EventType>(IDomainEventHandler<EventType> handler, EventType eventToDispatch)
            where EventType : IDomainEvent
        {
            handler.HandleEvent(eventToDispatch);
        }
    }
}
