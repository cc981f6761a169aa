namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// The numeric values are part of the stored settings and must not be renumbered.
    /// </summary>
    public enum KeyPressSimMode
    {
        Global = 0,
        Directed = 1,
    }
}
