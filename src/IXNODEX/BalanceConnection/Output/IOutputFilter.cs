namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// An output pipeline element that passes on, changes or holds back the packages of its sources.
    /// </summary>
    public interface IOutputFilter : IOutputPipelineElement
    {
    }
}
