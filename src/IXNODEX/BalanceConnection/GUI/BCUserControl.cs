namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// Base of the program's screens: a dockable user control that knows the licence it runs under.
    /// </summary>
    public class BCUserControl : IXNODEXUserControlDockable
    {
        public BCLicenseModes LicenseMode => BCCoreAssemblyConfiguration.LicenseMode;

        public bool IsDemo => BCCoreAssemblyConfiguration.IsDemo;

        public bool HasLicense(BCLicenseModes required, bool demoIncluded) => BCCoreAssemblyConfiguration.HasLicense(required, demoIncluded);

        /// <summary>
        /// The settings may be changed: they are not locked for all users.
        /// </summary>
        protected bool SettingsUnlocked => !UserConfiguration.SettingsLockedGlobal;

        /// <summary>
        /// The messages of what is missing or wrong in an output's settings, null when all is well.
        /// </summary>
        public virtual string ValidateOutputForm(out string errorMessage)
        {
            errorMessage = null;
            return null;
        }

        /// <summary>
        /// Runs the action on the control's thread, queued when called from another thread; nothing
        /// runs on a disposed control.
        /// </summary>
        protected void BeginInvokeSafe(System.Action action)
        {
            if (IsDisposed || Disposing) return;
            if (InvokeRequired) BeginInvoke(action); else action();
        }

        /// <summary>
        /// Enables or disables each of the given controls and tool strip items.
        /// </summary>
        protected void EnableControls(bool enabled, params System.ComponentModel.Component[] items)
        {
            foreach (var item in items)
            {
                if (item is System.Windows.Forms.Control control) control.Enabled = enabled;
                else if (item is System.Windows.Forms.ToolStripItem toolStripItem) toolStripItem.Enabled = enabled;
            }
        }
    }
}
