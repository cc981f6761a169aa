/*
 * A pipeline element that is both a PipelinePackage source and a sink. It raises events on state
 * changes and received packages, and is configured through Init with an OutputConfiguration. It
 * carries an ordering and temporary source and sink ID lists. It exposes methods to rewire sources
 * and sinks, read its latest packages and reprocess one of them.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.Com;
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Output
{
    public delegate void OutStateChangedEventHandler(IOutputPipelineElement source, PortState newState, PortState oldState);

    /// <summary>
    /// The handler returns bool, and when several handlers subscribe, raising the event yields only
    /// the last handler's return value.
    /// </summary>
    public delegate bool PackageReceivedEventHandler(PipelinePackage package);

    public delegate void SettingsChangedEventHandler();

    public interface IOutputPipelineElement : IPipelinePackageSource, IPipelinePackageSourceOrSink, IPipelinePackageSink
    {
         string UserDescription { get; set; }
         event OutStateChangedEventHandler StateChanged;
         event PackageReceivedEventHandler DataReceived;
         PortState LatestState { get;}
         OutputConfiguration GetConfiguration();
         void Init(OutputConfiguration cfg);
         bool Enabled { get; set; }
         string PlaySoundOnReceive { get; set; }
         int Ordering { get; }
         List<Guid> TmpSinkIDs { get; }
         List<Guid> TmpSourceIDs { get; }
         void AddSourceBefore(IOutputFilter filter);
         void RemoveAllSources();
         void RemoveFromAllSinks();
         bool HasConfigurationError { get; }
        IEnumerable<PipelinePackage> GetLatestPackages();
        void ReprocessPackage(PipelinePackage latestPackage);
        List<PackageSourceModes> FilterSourceModes { get; set; }
    }
}
