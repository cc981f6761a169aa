// Stands in for ManagedWinapi.Windows.SystemWindow of the ManagedWinapi library (a wrapper of a
// Windows window handle over user32), which is not served here and needs Windows. Only the
// members the program calls. Under X the handle is the X window id, and the properties are read
// with xdotool and xprop (see XTool); without an X display there are no windows.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace ManagedWinapi.Windows
{
    public class SystemWindow
    {
        public SystemWindow(IntPtr hWnd)
        {
            HWnd = hWnd;
        }

        public IntPtr HWnd { get; }

        private string Id => HWnd.ToInt64().ToString();

        public string Title => XTool.Run("xdotool", "getwindowname", Id)?.TrimEnd('\n') ?? "";

        /// <summary>The class part of the X window's WM_CLASS (for Windows: the window class name).</summary>
        public string ClassName
        {
            get
            {
                // WM_CLASS(STRING) = "instance", "Class": the last string
                var parts = XTool.Run("xprop", "-id", Id, "WM_CLASS")?.Split('"');
                return parts != null && parts.Length >= 3 ? parts[parts.Length - 2] : "";
            }
        }

        public Process Process
        {
            get
            {
                int pid;
                if (!int.TryParse(XTool.Run("xdotool", "getwindowpid", Id)?.Trim(), out pid))
                    return null;
                try { return Process.GetProcessById(pid); }
                catch (ArgumentException) { return null; }
            }
        }

        /// <summary>The window's rectangle on the screen.</summary>
        public Rectangle Rectangle
        {
            get
            {
                // X=.. Y=.. WIDTH=.. HEIGHT=..
                var values = (XTool.Run("xdotool", "getwindowgeometry", "--shell", Id) ?? "")
                    .Split('\n').Select(l => l.Split('=')).Where(p => p.Length == 2)
                    .ToDictionary(p => p[0], p => int.TryParse(p[1], out var v) ? v : 0);
                int Get(string k) => values.TryGetValue(k, out var v) ? v : 0;
                return new Rectangle(Get("X"), Get("Y"), Get("WIDTH"), Get("HEIGHT"));
            }
        }

        /// <summary>Whether the window still exists.</summary>
        public bool IsValid() => HWnd != IntPtr.Zero && XTool.Run("xdotool", "getwindowname", Id) != null;

        /// <summary>The window that has the keyboard focus (the active one where a window manager runs).</summary>
        public static SystemWindow ForegroundWindow
        {
            get
            {
                var id = XTool.Run("xdotool", "getactivewindow") ?? XTool.Run("xdotool", "getwindowfocus");
                long handle;
                return long.TryParse(id?.Trim(), out handle) ? new SystemWindow(new IntPtr(handle)) : null;
            }
        }

        /// <summary>The visible windows that have a title.</summary>
        public static SystemWindow[] AllToplevelWindows
        {
            get
            {
                var ids = XTool.Run("xdotool", "search", "--onlyvisible", "--name", ".") ?? "";
                return ids.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => long.TryParse(s.Trim(), out var h) ? new SystemWindow(new IntPtr(h)) : null)
                    .Where(w => w != null).ToArray();
            }
        }

        /// <summary>
        /// The window at the screen point. Under X: the window xdotool finds under the pointer, when
        /// the point is the pointer's (the one caller passes the mouse position); else none.
        /// </summary>
        public static SystemWindow FromPoint(int x, int y)
        {
            var values = (XTool.Run("xdotool", "getmouselocation", "--shell") ?? "")
                .Split('\n').Select(l => l.Split('=')).Where(p => p.Length == 2)
                .ToDictionary(p => p[0], p => long.TryParse(p[1], out var v) ? v : 0);
            long Get(string k) => values.TryGetValue(k, out var v) ? v : 0;
            return Get("X") == x && Get("Y") == y && Get("WINDOW") != 0 ? new SystemWindow(new IntPtr(Get("WINDOW"))) : null;
        }

        /// <summary>
        /// The window that holds this one; null for a top-level window. Under X a top-level window is
        /// one the window manager manages (it has WM_STATE), else the X parent (xwininfo) unless the root.
        /// </summary>
        public SystemWindow Parent
        {
            get
            {
                if ((XTool.Run("xprop", "-id", Id, "WM_STATE") ?? "").Contains("WM_STATE("))
                    return null;
                var line = (XTool.Run("xwininfo", "-children", "-id", Id) ?? "").Split('\n')
                    .FirstOrDefault(l => l.Contains("Parent window id:"));
                if (line == null || line.Contains("(the root window)"))
                    return null;
                var hex = line.Split(':')[1].Trim().Split(' ')[0];
                return new SystemWindow(new IntPtr(Convert.ToInt64(hex, 16)));
            }
        }

        public override bool Equals(object obj) => obj is SystemWindow other && other.HWnd == HWnd;

        public override int GetHashCode() => HWnd.GetHashCode();
    }
}
