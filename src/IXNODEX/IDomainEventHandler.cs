/*
 * Events carry a priority. Handlers are generic over a single event type, declare their own
 * priority and flags, and handle one event per call.
 */
using System;

namespace IXNODEX
{
    public interface IDomainEvent
    {
        DomainEventPriorities Priority { get; }
    }

    public interface IDomainEventHandler<EventType> where EventType : IDomainEvent
    {
        DomainEventPriorities Priority { get; }
        DomainEventHandlerFlags Flags { get; }

        void Handle(EventType e);
    }
}
