namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Event Handler Registrator -> Events can be raised and propagated via this class.
    /// </summary>
    public static class DomainEvent
    {
        // Current Dispatcher
        public static IEventDispatcher Dispatcher { get; set; }

        // Raise the event: Conveniance method
        public static void Raise<EventType>()
            where EventType : IDomainEvent, new()
        {
            EventType rEvent = new EventType();
            Raise<EventType>(rEvent);
        }

        // Raise event
        public static void Raise<EventType>(EventType e)
            where EventType : IDomainEvent
        {
            if (Dispatcher != null)
            {
                Dispatcher.Dispatch<EventType>(e);
            }
        }
    }
}
