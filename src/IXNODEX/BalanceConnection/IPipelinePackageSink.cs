using System.Collections.Generic;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Anything that takes PipelinePackages in: an output filter or an output port.
    /// </summary>
    public interface IPipelinePackageSink : IPipelinePackageSourceOrSink
    {
        void Process(PipelinePackage package);
        IEnumerable<IPipelinePackageSource> PackageSources { get; }
        bool AddSource(IPipelinePackageSource source);
        bool RemoveSource(IPipelinePackageSource source);
    }
}
