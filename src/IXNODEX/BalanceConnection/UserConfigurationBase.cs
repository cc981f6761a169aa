/*
 * Base for settings classes: SetProperty stores a new value only if it differs, and calls the
 * per-property callback and then the shared event both before and after the store, each with the
 * old and new values.
 */
namespace IXNODEX.BalanceConnection
{
    public abstract class UserConfigurationBase
    {
        public event PropertyChangingHandler PropertyChanging;

        public event PropertyChangedHandler PropertyChanged;

        protected void OnPropertyChanging<T>(string propertyName, T oldValue, T newValue)
        {
            PropertyChanging?.Invoke(this, propertyName, oldValue, newValue);
        }

        protected void OnPropertyChanged<T>(string propertyName, T oldValue, T newValue)
        {
            PropertyChanged?.Invoke(this, propertyName, oldValue, newValue);
        }

        protected void SetProperty<T>(ref T backingStore, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null, System.Action<T, T> onChanged = null, System.Action<T, T> onChanging = null)
        {
            // Reassigning the same instance always counts as equal, so nothing is raised.
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(backingStore, value))
                return;

            T oldValue = backingStore;
            onChanging?.Invoke(oldValue, value);
            OnPropertyChanging(propertyName, oldValue, value);

            // Changing handlers still read the old value; changed handlers see the new one.
            backingStore = value;
            onChanged?.Invoke(oldValue, value);
            OnPropertyChanged(propertyName, oldValue, value);
        }

    }
}
