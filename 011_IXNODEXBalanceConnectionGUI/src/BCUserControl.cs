namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// Base of the program's screens: a dockable user control that knows the licence it runs under.
    /// </summary>
    public class BCUserControl : IXNODEXUserControlDockable
    {
        public BCLicenseModes LicenseMode => BCCoreAssemblyConfiguration.LicenseMode;

        public bool IsDemo => BCCoreAssemblyConfiguration.IsDemo;
    }
}
