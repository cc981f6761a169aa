namespace IXNODEX
{
    /// <summary>
    /// The settings of a port (SerialComPortSettings, IPComPortSettings).
    /// </summary>
    public interface IComPortSettings
    {
    }
}
