/*
 * Domain-event plumbing: events and handlers each report a priority from VeryLow 0 to VeryHigh 4,
 * and handlers also carry flags. IEventDispatcher takes an event, an optional StructureMap
 * container and whether deferral is allowed.
 */
using System;
using StructureMap;

namespace IXNODEX
{
	public enum DomainEventPriorities
	{
		VeryLow = 0,
		Low = 1,
		Normal = 2,
		High = 3, 
		VeryHigh = 4,
	}

	/// <summary>
	/// Marked [Flags], so the values are bits and None, zero, means no flag is set.
	/// </summary>
	[Flags]
	public enum DomainEventHandlerFlags
	{
		None = 0,
		Deferrable = 1,
	}

	public interface IDomainEvent
	{
		DomainEventPriorities Priority { get; }
	}

	/// <summary>
	/// An event that may be raised without a container: the dispatcher then takes the current one.
	/// </summary>
	public interface IDomainEventSessionSafe : IDomainEvent
	{
	}


	public interface IDomainEventHandler<EventType> where EventType : IDomainEvent
	{
		DomainEventPriorities Priority { get; }
		DomainEventHandlerFlags Flags { get; }
		void Handle(EventType e);
	}

	/// <summary>
	/// A handler that must not be called through a dispatch without a container specified.
	/// </summary>
	public interface IDomainEventHandlerSessionSafe
	{
	}

	public interface IEventDispatcher
	{
		void Dispatch<EventType>(IContainer containerMaybe, EventType eventToDispatch, bool allowDeferral) where EventType : IDomainEvent;

		// Re-dispatch events we're asked to defer.
		void DispatchDeferred();

		// By default, you can only resolve event handlers using a full-blown container.
		// if your event dispatcher only depends on the session, then you can resolve handlers
		// using lightweight session container
		bool AllowDispatchWithoutContainerSpecified { get; }
	}
}
