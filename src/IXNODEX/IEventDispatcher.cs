/*
 * Dispatches events with an optional StructureMap container; allowDeferral permits postponing them
 * until DispatchDeferred.
 */
using StructureMap;

namespace IXNODEX
{
    public interface IEventDispatcher
    {
        void Dispatch<EventType>(IContainer containerMaybe, EventType eventToDispatch, bool allowDeferral) where EventType : IDomainEvent;
        void DispatchDeferred();

        bool AllowDispatchWithoutContainerSpecified { get; }
    }
}
