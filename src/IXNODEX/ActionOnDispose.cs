/*
 * Runs a given action once when a using scope ends; the finalizer runs it if Dispose is never
 * called.
 */
using System;


namespace IXNODEX
{
    public class ActionOnDispose : IDisposable
    {
        protected ActionOnDispose(Action a)
        {
            _action = a;
        }

        public static ActionOnDispose Create(Action action)
        {
            return new ActionOnDispose(action);
        }

        ~ActionOnDispose()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            try
            {
                Dispose(true);
            }
            finally
            {
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            // If the action throws, _disposed stays unset, so the next Dispose retries it.
            _action();
            _disposed = true;
        }

        Action _action;
        bool _disposed = false;
    }
}
