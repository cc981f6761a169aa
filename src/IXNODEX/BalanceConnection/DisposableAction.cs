/*
 * Runs a given action once when the object is disposed, so a using block can perform cleanup at
 * its end.
 */
using System;

namespace IXNODEX.BalanceConnection
{
    public class DisposableAction : IDisposable
    {
        private Action _action;
        private bool _disposed = false;

        protected DisposableAction(Action a)
        {
            _action = a;
        }

        public static DisposableAction Create(Action action)
        {
            return new DisposableAction(action);
        }

        ~DisposableAction()
        {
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

            // The flag is set before the action runs, so an action that throws does not run
            // again on a later Dispose or from the finalizer.
            _disposed = true;
            _action();
        }
    }
}
