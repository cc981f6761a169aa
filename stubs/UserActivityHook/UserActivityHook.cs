/*
 * Stand-in for the program's global keyboard hook (a Windows hook over all applications), which
 * Mono does not have: it hands on the key presses that reach this program's own windows, through
 * an application message filter, so that hotkey triggers still fire while the program has focus.
 */
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    public class UserActivityHook : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;

        public static UserActivityHook Instance { get; private set; }

        public static event KeyEventHandler KeyDown;

        public static void EnsureSetup()
        {
            if (Instance != null) return;
            Instance = new UserActivityHook();
            Application.AddMessageFilter(Instance);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) return false;
            var args = new KeyEventArgs((Keys)(int)m.WParam | Control.ModifierKeys);
            KeyDown?.Invoke(this, args);
            return args.Handled;
        }
    }
}
