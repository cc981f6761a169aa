namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Configuration of the assembly (eg. selectable variants)
    /// </summary>
    /// <remarks/>
    public static class BCCoreAssemblyConfiguration
    {
        /// <summary>
        /// Returns true if C# converts using decimal dot, false = decimal comma (culture dependent!)
        /// </summary>
        public static bool DecimalDot
        {
            get;
            set;
        }

        /// <summary>
        /// Forces loading of this config class
        /// </summary>
        public static void EnsureLoaded()
        {
            // Currently nothing to do
        }
    }
}
