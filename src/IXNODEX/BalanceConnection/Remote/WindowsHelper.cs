using System;
using ManagedWinapi.Windows;

namespace IXNODEX.BalanceConnection.Remote
{
    public static class WindowsHelper
    {
        /// <summary>Whether the window of this handle still exists.</summary>
        public static bool IsWindowAlive(IntPtr hWnd) => new SystemWindow(hWnd).IsValid();

        /// <summary>The top-level window that holds the window (the window itself when it is one).</summary>
        public static SystemWindow ParentTop(SystemWindow window)
        {
            while (window.Parent != null)
                window = window.Parent;
            return window;
        }
    }
}
