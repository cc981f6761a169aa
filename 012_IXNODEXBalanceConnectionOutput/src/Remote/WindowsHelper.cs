using System;
using ManagedWinapi.Windows;

namespace IXNODEX.BalanceConnection.Remote
{
    public static class WindowsHelper
    {
        /// <summary>Whether the window of this handle still exists.</summary>
        public static bool IsWindowAlive(IntPtr hWnd) => new SystemWindow(hWnd).IsValid();
    }
}
