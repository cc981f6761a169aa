/*
 * Wraps an action so that disposing the object, typically at the end of a using block, runs it
 * once.
 */
using System;



namespace IXNODEX
{
    public class ActionOnDispose : IDisposable
    {
        private Action _action;
        private bool _disposed = false;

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
            // If Dispose is never called, the finalizer still runs the action, on the finalizer
            // thread.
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
            if (_disposed)
                return;
            _action.Invoke();

            // Set only after Invoke returns, so if the action throws, the next Dispose call runs
            // it again.
            _disposed = true;
        }
    }
}
