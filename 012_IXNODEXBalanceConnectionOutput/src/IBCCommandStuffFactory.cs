using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Output.Commands;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Output
{
    public interface IBCCommandStuffFactory
    {
        IBCCommandSequence BuildCommandSequenceFromDesc(string desc);
        string SerializeCommandSequenceToDesc(IBCCommandSequence bcCommandSequence);
        IBCCommandContext BuildCommandContextForOutputPort(IOutputPort outputPort);
    }
}
