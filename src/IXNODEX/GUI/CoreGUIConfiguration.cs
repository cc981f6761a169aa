using System.Windows.Forms;

namespace IXNODEX.GUI
{
    /// <summary>
    /// GUI-wide settings of the program. MainForm is the main window, set by the start once it is
    /// created; tray pop-ups without an owner of their own attach to it.
    /// </summary>
    public static class CoreGUIConfiguration
    {
        public static Form MainForm { get; set; }
    }
}
