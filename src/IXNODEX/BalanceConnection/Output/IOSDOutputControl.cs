/*
 * An IOSDControl tied to one OSDOutputPort that turns pipeline packages into a Result.
 */
namespace IXNODEX.BalanceConnection.Output
{
    public interface IOSDOutputControl : IOSDControl
    {
        OSDOutputPort OutputPort { get; }
        Result ProcessPackage(PipelinePackage package);
    }
}
