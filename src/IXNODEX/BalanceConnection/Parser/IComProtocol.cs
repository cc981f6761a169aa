/*
 * A named device protocol (ComProtocol's public surface), kept in the ComProtocol registry and
 * referenced by device types.
 */
namespace IXNODEX.BalanceConnection.Parser
{
    public interface IComProtocol
    {
        string Name { get; set; }

        IComProtocol DeepClone();
        string GetDescriptionHash();
        bool HasSameSpecifications(IComProtocol otherComProtocol);
        void CopyFrom(IComProtocol sourceComProtocol);
    }
}
