/*
 * The terminal of one port (TC/TerminalControl) as a window of the program, opened from the ports
 * list: what the port sent and received as text or hex, sending text or hex, the history of sent
 * lines and the export (behind the licence that TerminalControl checks).
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI.TC;

namespace IXNODEX.BalanceConnection.GUI
{
    public class BCTerminalControl : BCUserControl
    {
        public IBCComPort ComPort { get; }

        public TerminalControl Terminal { get; }

        public BCTerminalControl(IBCComPort comPort, Encoding encoding)
        {
            ComPort = comPort;
            Size = new Size(640, 420);
            Terminal = new TerminalControl(comPort, encoding) { Dock = DockStyle.Fill };
            Controls.Add(Terminal);
        }

        public override string Title => "Terminal: " + ComPort?.Description;
    }
}
