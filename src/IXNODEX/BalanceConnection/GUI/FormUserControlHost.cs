namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// A window that shows one dockable user control as a dialog or a floating window.
    /// </summary>
    public class FormUserControlHost : FormUserControlHostBase<IXNODEXUserControlDockable>
    {
        public FormUserControlHost(string title, IXNODEXUserControlDockable userControl)
        {
            InitBase(title, userControl);
        }
    }
}
