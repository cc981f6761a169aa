/*
 * Handles events of one type; Flags reports options such as being deferrable.
 */
using System;

namespace IXNODEX.BalanceConnection
{
    public interface IDomainEventHandler<EventType>
        where EventType : IDomainEvent
    {
        DomainEventHandlerFlags Flags { get; }
        void HandleEvent(EventType e);
    }
}
