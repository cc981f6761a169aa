/*
 * Raises domain events through a static, settable dispatcher without naming a container; while
 * Dispatcher is null, events are silently dropped.
 */
using StructureMap;
using System.Diagnostics;

namespace IXNODEX
{
  public static class DomainEvent
  {
    public static IEventDispatcher Dispatcher { get; set; }

    [DebuggerHidden]
    public static void Raise<EventType>(EventType e, bool allowDeferral = true)
      where EventType : IDomainEvent
    {
      if (Dispatcher != null)
      {
        Dispatcher.Dispatch<EventType>(null, e, allowDeferral);
      }
    }
  }
}
