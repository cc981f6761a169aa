/*
 * Declares a factory that turns command sequences into a string description and back, and builds a
 * command context for an output port.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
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
