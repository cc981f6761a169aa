using System;

namespace HLV
{
	/// <summary>
	/// Is aware of being in a config-dependent state.
	/// </summary>
	public interface IConfigDifferencesAware
	{
		/// <summary>
		/// If returned true, then the actions (see below) will be called.
		/// </summary>
		bool ShouldUpdateStateBasedOnConfigChangedEvents { get; }

		/// <summary>
		/// Any changes in the configuration affecting
		/// the state of this element shall mark this element as being staged for update.
		/// Default Action: Remember to do this within 
		/// OnConfigRetrieved()
		/// </summary>
		void MarkAsStaged();

		/// <summary>
		/// An element has been registered as beeing aware of
		/// configuration-differences.
		/// Default Action: Evaluate the config once.
		/// </summary>
		void OnBecameAwareOfConfigChangedEvent();

		/// <summary>
		/// An element has been deregistered as beeing aware of
		/// configuration-differences.
		/// Default Action: Clear all the flags stored within your state-machine. 
		/// </summary>
		void OnLostAwarenessOfConfigChangedEvent();

		/// <summary>
		/// After this method, we can reliably determine the correct state of the element.
		/// </summary>
		void OnConfigRetrieved();
		
		/// <summary>
		/// Is this element currently being tracked as being staged for update?
		/// </summary>
		bool IsStagedForUpdate { get; }
	}
}
