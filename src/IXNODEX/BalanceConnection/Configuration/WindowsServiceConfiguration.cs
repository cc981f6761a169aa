namespace IXNODEX.BalanceConnection.Configuration
{
    /// <summary>
    /// Settings of the program running as a Windows service, kept as XML in the registry.
    /// </summary>
    public class WindowsServiceConfiguration
    {
        /// <summary>
        /// The service runs with the configuration of the user who set it up.
        /// </summary>
        public bool UseUserConfig { get; set; }
    }
}
