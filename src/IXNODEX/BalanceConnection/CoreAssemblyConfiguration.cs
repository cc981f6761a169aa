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
        /// Set at the start from the stored licence key; without a valid key the program is the demo.
        /// </summary>
        public static BCLicenseModes LicenseMode { get; set; } = BCLicenseModes.Demo;

        /// <summary>
        /// Set at the start when the demo has no days left.
        /// </summary>
        public static bool DemoExpired { get; set; }

        public static bool IsDemo => LicenseMode == BCLicenseModes.Demo;
        public static bool IsStandard => LicenseMode == BCLicenseModes.Standard;
        public static bool IsPro => LicenseMode == BCLicenseModes.Pro;
        public static bool IsLicensed => !IsDemo;

        /// <summary>
        /// True when the licence reaches the mode required; with demoIncluded, a running demo too.
        /// </summary>
        public static bool HasLicense(BCLicenseModes required, bool demoIncluded)
        {
            return LicenseMode >= required || (demoIncluded && IsDemo && !DemoExpired);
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
