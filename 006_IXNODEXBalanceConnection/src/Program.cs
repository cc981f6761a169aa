namespace IXNODEX.BalanceConnection
{
    public static class MainConfiguration
    {
        /// <summary>
        /// Static marker method, used to check if configuration of current product variant is complete
        /// </summary>
        public static void EnsureLoaded() { }
    }
}
