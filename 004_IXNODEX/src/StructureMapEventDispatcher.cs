/*
 * Delivers a domain event to every handler the IoC container resolves for its type, highest
 * Priority first.
 */
using System;
using System.Linq;
using StructureMap;

namespace IXNODEX
{
  public class StructureMapEventDispatcher : IEventDispatcher
  {
    public bool AllowDispatchWithoutContainerSpecified { get; private set; }

    public StructureMapEventDispatcher(bool allowDispatchWithoutContainerSpecified)
    {
      AllowDispatchWithoutContainerSpecified = allowDispatchWithoutContainerSpecified;
    }

    public void Dispatch<EventType>(IContainer containerMaybe, EventType eventToDispatch, bool allowDeferral = true)
      where EventType : IDomainEvent
    {
      bool unsafeDispatch = false;
      if (containerMaybe == null)
      {
        // Without a container the global one is used. unsafeDispatch is set unless the event
        // implements IDomainEventSessionSafe or AllowDispatchWithoutContainerSpecified is true.
        unsafeDispatch = !(eventToDispatch is IDomainEventSessionSafe) && !AllowDispatchWithoutContainerSpecified;
        containerMaybe = ObjectFactory.CurrentContainer;
      }

      var handlers = containerMaybe.GetAllInstances<IDomainEventHandler<EventType>>();
      // With unsafeDispatch set, reaching a handler that implements IDomainEventHandlerSessionSafe
      // throws before that handler is called, after higher-priority handlers have already run. An
      // exception from any handler also stops the loop.
      foreach (var handler in handlers.OrderByDescending(h => h.Priority))
      {
        if (unsafeDispatch && handler is IDomainEventHandlerSessionSafe)
          throw new Exception("Trying to raise event without container specified but with unsafe dispatcher/event and handler. This is forbidden due to safety reasons." +
            "\n\nHandler called: " + handler.GetType() + " " + handler);
        CallHandler(handler, eventToDispatch, allowDeferral);
      }
    }

    protected virtual void CallHandler<EventType>(IDomainEventHandler<EventType> handler, EventType eventToDispatch, bool allowDeferral)
      where EventType : IDomainEvent
    {
      // The handler is called immediately, whatever allowDeferral says.
      handler.Handle(eventToDispatch);
    }

    /// <summary>
    /// Does nothing in this class, because every handler already ran during Dispatch.
    /// </summary>
    public virtual void DispatchDeferred()
    {
    }
  }
}
