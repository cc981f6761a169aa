using System.Collections.Generic;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Anything that hands PipelinePackages on: an input's parser or an output pipeline element.
    /// </summary>
    public interface IPipelinePackageSource : IPipelinePackageSourceOrSink
    {
        string Description { get; }
        System.Text.Encoding Encoding { get; }
        IEnumerable<IPipelinePackageSink> PackageSinks { get; }
        bool AddSink(IPipelinePackageSink sink);
        bool RemoveSink(IPipelinePackageSink sink);
    }
}
