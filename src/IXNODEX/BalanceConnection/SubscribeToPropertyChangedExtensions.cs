/*
 * Extension methods that attach a callback to a UserConfigurationBase's PropertyChanging or
 * PropertyChanged event, filtered to the single property named by a lambda. Each call resolves the
 * property name once, wraps the callback in a handler that compares names, and subscribes it. In
 * ManualDispose mode the returned TmpSubscribe removes the handler when disposed, while Permanent
 * mode returns null and leaves the handler attached.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace IXNODEX.BalanceConnection
{
    public static class SubscribeToPropertyChangedExtensions
    {
        public static IDisposable SubscribeToPropertyChanging<TSource, TProp>(this TSource source,
            Expression<Func<TSource, TProp>> propertySelector,
            Action<TProp, TProp> onChanging,
            PropertyChangeSubscribeModes mode = PropertyChangeSubscribeModes.ManualDispose)
            where TSource : UserConfigurationBase
        {
            source.ThrowIfNull(nameof(source));
            propertySelector.ThrowIfNull(nameof(propertySelector));
            onChanging.ThrowIfNull(nameof(onChanging));

            var subscribedPropertyName = GetPropertyName(propertySelector);
            // The name comparison is case-sensitive. Old and new values are cast to TProp, so the
            // event's values must be of that type, or null for reference types.
            PropertyChangingHandler handler = (sender, propertyName, oldValue, newValue) =>
            {
                if (string.Equals(propertyName, subscribedPropertyName, StringComparison.InvariantCulture)){
                                    onChanging((TProp)oldValue, (TProp)newValue);
                }
            };

            switch (mode)
            {
                case PropertyChangeSubscribeModes.Permanent:
                    source.PropertyChanging += handler;
                    return null;
                case PropertyChangeSubscribeModes.ManualDispose:
                    source.PropertyChanging += handler;
                    // Disposing the returned object is the only way to detach this handler.
                    return new TmpSubscribe(() => source.PropertyChanging -= handler);
                case PropertyChangeSubscribeModes.WeakReference:
                    throw new Exception("TODO");
                default:
                    throw new Exception();
            }
        }

        public static IDisposable SubscribeToPropertyChanged<TSource, TProp>(this TSource source,
            Expression<Func<TSource, TProp>> propertySelector,
            Action<TProp, TProp> onChanged,
            PropertyChangeSubscribeModes mode = PropertyChangeSubscribeModes.ManualDispose)
            where TSource : UserConfigurationBase
        {
            source.ThrowIfNull(nameof(source));
            propertySelector.ThrowIfNull(nameof(propertySelector));
            onChanged.ThrowIfNull(nameof(onChanged));

            var subscribedPropertyName = GetPropertyName(propertySelector);
            PropertyChangedHandler handler = (sender, propertyName, oldValue, newValue) =>
            {
                if (string.Equals(propertyName, subscribedPropertyName, StringComparison.InvariantCulture)){
                    onChanged((TProp)oldValue, (TProp)newValue);
                }
            };

            switch (mode)
            {
                case PropertyChangeSubscribeModes.Permanent:
                    source.PropertyChanged += handler;
                    return null;
                case PropertyChangeSubscribeModes.ManualDispose:
                    source.PropertyChanged += handler;
                    return new TmpSubscribe(() => source.PropertyChanged -= handler);
                case PropertyChangeSubscribeModes.WeakReference:
                    throw new Exception("TODO");
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Accepts only a direct property access such as x =&gt; x.Name, which returns "Name". A
        /// nested path like x =&gt; x.A.B fails unless B is declared on TSource. A boxing
        /// conversion to object fails too, because the body is then a conversion, not a member
        /// expression.
        /// </summary>
        private static string GetPropertyName<TSource, TProp>(Expression<Func<TSource, TProp>> propertySelector)
        {
            var memberExpression = propertySelector.Body as MemberExpression;
            if (memberExpression == null)
                throw new ArgumentException("must be a member accessor", nameof(propertySelector));

            var property = memberExpression.Member as PropertyInfo;
            // The declaring type must equal TSource exactly. A property declared on a base class
            // of TSource is therefore rejected.
            if (property == null || property.DeclaringType != typeof(TSource))
                throw new ArgumentException("must yield a single property on the given object",
                    nameof(propertySelector));

            return property.Name;
        }

        /// <summary>
        /// Runs the supplied action at most once, on the first Dispose call; later calls do
        /// nothing.
        /// </summary>
        public class TmpSubscribe : IDisposable
        {
            private Action _action;
            private bool _disposed = false;

            public TmpSubscribe(Action action)
            {
                _action = action;
            }

            ~TmpSubscribe()
            {
                // The finalizer marks the object disposed without running the action. If it is
                // collected undisposed, the event handler stays subscribed.
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (_disposed)
                    return;
                if (disposing)
                    _action();

                _disposed = true;
            }
        }
    }
}
