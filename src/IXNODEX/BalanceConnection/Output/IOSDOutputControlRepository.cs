
/*
 * Looks up the output control and the trigger window for an OSDOutputPort, and closes any
 * IOSDControl.
 */
namespace IXNODEX.BalanceConnection.Output
{
    public interface IOSDOutputControlRepository
    {
        IOSDOutputControl GetControlForOutputPort(OSDOutputPort outputPort);
        IOSDTriggerControl GetTriggerWindowForOutputPort(OSDOutputPort outputPort);
        void Close(IOSDControl control);
    }
}
