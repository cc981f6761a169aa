/*
 * Holds at most one delegate per event type: Register stores it under the type, and Dispatch looks
 * it up and invokes it.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Simple Event Dispatcher, which provides Actions (".NET - Delegate")
    /// an can call this events.
    /// </summary>
    public class ActionEventDispatcher : IEventDispatcher
    {

        private readonly IDictionary<Type, Delegate> handlers;

        public ActionEventDispatcher()
        {
            handlers = new Dictionary<Type, Delegate>();
        }

        /* IEventDispatcher members */
        public virtual void Register<EventType>(Action<EventType> eventAction)
            where EventType : IDomainEvent
        {
            // Dictionary.Add throws on a duplicate key, so registering a second handler for the
            // same event type fails.
            handlers.Add(typeof(EventType), eventAction);
        }

        public virtual void Dispatch<EventType>(EventType eventToDispatch)
            where EventType : IDomainEvent
        {
            // Event types with no registered handler are ignored.
            if (!handlers.ContainsKey(typeof(EventType)))
                return;

            // The key is the generic type argument, not the event's runtime type, so the cast
            // matches what Register stored.
            Action<EventType> handler = (Action<EventType>)handlers[typeof(EventType)];
            handler(eventToDispatch);
        }
    }
}
