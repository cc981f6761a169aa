namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Anything that hands PipelinePackages on: an input's parser or an output pipeline element.
    /// </summary>
    public interface IPipelinePackageSource
    {
        string Description { get; }
        System.Text.Encoding Encoding { get; }
    }
}
