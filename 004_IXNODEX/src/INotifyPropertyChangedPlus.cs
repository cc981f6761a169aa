/*
 * Extends INotifyPropertyChanged so callers can raise a change notification with an explicit
 * sender.
 */
using System.ComponentModel;

namespace IXNODEX
{
    public interface INotifyPropertyChangedPlus : INotifyPropertyChanged
    {
        void OnPropertyChanged(object sender, PropertyChangedEventArgs property);
    }
}
