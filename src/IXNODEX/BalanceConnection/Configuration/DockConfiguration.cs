using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.Configuration
{
    /// <summary>
    /// Where and how the on-screen display window stood when it was last closed.
    /// </summary>
    public class DockConfiguration
    {
        public Size DockWindowSize { get; set; }
        public Point MainDockPosition { get; set; }
        public FormBorderStyle OSDBorderStyle { get; set; }
        public bool IsAlwaysOnTop { get; set; }
    }
}
