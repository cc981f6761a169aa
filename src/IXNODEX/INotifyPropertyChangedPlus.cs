/*
 * Extends INotifyPropertyChanged with a public OnPropertyChanged that takes a sender and event
 * args and can be called through the interface.
 */
using System.ComponentModel;

namespace IXNODEX
{
	/// <summary>
	/// The INotifyPropertyChangedPlus-interface defines the shape of 
	/// an object that raises OnPropertyChanged events when it changes.
	/// </summary>
	public interface INotifyPropertyChangedPlus : INotifyPropertyChanged
	{
		void OnPropertyChanged(object sender, PropertyChangedEventArgs property);
	}
}
