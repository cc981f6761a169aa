using WeifenLuo.WinFormsUI.Docking;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// Base of the program's windows that dock in the main window.
    /// </summary>
    public class BCDockContent : DockContent
    {
    }
}
