namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// The trigger window an OSD output port shows beside its window (IOSDOutputControlRepository).
    /// </summary>
    public interface IOSDTriggerControl : IOSDControl
    {
    }
}
