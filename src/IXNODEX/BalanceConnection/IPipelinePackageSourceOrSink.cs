using System;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// What sources and sinks of the output pipeline have in common: the ID their saved links
    /// name, and the text the outputs list shows for them.
    /// </summary>
    public interface IPipelinePackageSourceOrSink
    {
        Guid ID { get; }
        string DescriptionWithUserDescription { get; }
    }
}
