namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Settings of the output part that the user settings set at start and on change.
    /// </summary>
    public static class OutputAssemblyConfiguration
    {
        public static bool DecimalDot { get; set; }
    }
}
