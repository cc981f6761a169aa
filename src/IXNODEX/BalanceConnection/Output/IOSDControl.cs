/*
 * Contract for an OSD control, covering initialisation, VisiMode switching, matching against an
 * OSDOutputPort, PortState checks and a unique ID.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IOSDControl
    {
        void InitializeOSD();
        void SetVisiMode(bool vis);
        bool IsForPort(OSDOutputPort outputPort);
        PortState Check();
        string GetUniqueID();
    }
}
