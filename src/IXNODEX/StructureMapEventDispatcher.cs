/*
 * Dispatches domain events to every handler registered for the event type in a StructureMap
 * container, highest Priority first. When no container is passed, the current ObjectFactory
 * container is used, and a flag decides whether session-safe handlers are refused. CallHandler and
 * DispatchDeferred are virtual hooks: the base CallHandler calls Handle directly, and the base
 * DispatchDeferred does nothing.
 */
using System;
using System.Linq;

namespace IXNODEX
{
    public class StructureMapEventDispatcher : IEventDispatcher
    {
        public bool AllowDispatchWithoutContainerSpecified { get; private set; }

        public StructureMapEventDispatcher(bool allowDispatchWithoutContainerSpecified)
        {
            AllowDispatchWithoutContainerSpecified = allowDispatchWithoutContainerSpecified;
        }

        public void Dispatch<EventType>(StructureMap.IContainer containerMaybe, EventType eventToDispatch,
                                        bool allowDeferral = true) where EventType : IDomainEvent
        {
            bool allowDispatchWithOpenContainer = false;
            if (containerMaybe == null)
            {
                // The flag is set only when the event is not IDomainEventSessionSafe and the
                // dispatcher was built without allowing dispatch without a container.
                allowDispatchWithOpenContainer = !(eventToDispatch is IDomainEventSessionSafe) && !this.AllowDispatchWithoutContainerSpecified;
                containerMaybe = ObjectFactory.CurrentContainer;
            }

            var handlers = containerMaybe.GetAllInstances<IDomainEventHandler<EventType>>().OrderByDescending(h => h.Priority);
            foreach (var handler in handlers)
            {
                if (allowDispatchWithOpenContainer && handler is IDomainEventHandlerSessionSafe)
                {
                    // Handlers earlier in the order have already run when this throws, and later
                    // ones are not called.
                    throw new Exception("Trying to raise event without container specified but with unsafe dispatcher/event and handler. This is forbidden due to safety reasons." + 
                        "\n\nHandler called: " + handler?.GetType() + " " + handler);
                }

                CallHandler<EventType>(handler, eventToDispatch, allowDeferral);
            }
        }

        protected virtual void CallHandler<EventType>(IDomainEventHandler<EventType> handler, EventType eventToDispatch, bool allowDeferral) where EventType : IDomainEvent
        {
            handler.Handle(eventToDispatch);
        }

        public virtual void DispatchDeferred()
        {
        }
    }
}
