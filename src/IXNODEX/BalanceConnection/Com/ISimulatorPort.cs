namespace IXNODEX.BalanceConnection.Com
{
    /// <summary>Interface für einen Simulator-Port.</summary>
    public interface ISimulatorPort : IBCComPort
    {
    }
}
