/*
 * Runs a subclass's filter step on each package and, if that step succeeds and the package is not
 * dismissed, passes it on to every sink. Dismiss is cleared before each sink runs. The filter
 * always reports an OK state and counts as misconfigured when it has no sinks.
 */
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Output
{
    public abstract class BaseOutputFilter<ConfigurationType> : BaseOutputPipelineElement<ConfigurationType>, IOutputFilter
        where ConfigurationType : OutputConfiguration
    {
        protected abstract Result ProcessFilterInternal(PipelinePackage package);

        protected sealed override void ProcessInternal(PipelinePackage package)
        {
            var result = ProcessFilterInternal(package);
            // A failed result or a package dismissed by the filter stops it here, and no sink sees
            // it.
            if (result.IsSuccess && !package.Dismiss)
            {
                SendPackageToSinks(package);
            }
        }

        protected void SendPackageToSinks(PipelinePackage package)
        {
            foreach (var sink in PackageSinks)
            {
                package.Dismiss = false; // Sind darf das Datapaket nicht anhalten (egal ob es selbst das tut oder nicht)
                sink.Process(package);
            }
        }

        public override PortState LatestState
        {
            get
            {
                // This state does not depend on any package's outcome.
                return PortState.OK();
            }
        }

        public override bool HasConfigurationError
        {
            get
            {
                // Without sinks a filter has nowhere to forward packages, so the base check is
                // skipped.
                if (!Sinks.SafeAny()) return true;
                return base.HasConfigurationError;
            }
        }

        #region IDisposable

        protected bool _disposed = false;

        ~BaseOutputFilter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
                return;

            if (disposing)
            {
            }

            _disposed = true;
        }

        #endregion
    }
}
