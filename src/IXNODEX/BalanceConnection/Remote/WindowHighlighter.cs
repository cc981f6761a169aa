using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ManagedWinapi.Windows;

namespace IXNODEX.BalanceConnection.Remote
{
    /// <summary>
    /// Marks a window with a red frame (four thin topmost borderless windows along its edges) until
    /// it is unhighlighted.
    /// </summary>
    public class WindowHighlighter
    {
        private const int Thickness = 3;
        private readonly Dictionary<SystemWindow, Form[]> _frames = new Dictionary<SystemWindow, Form[]>();

        public void Highlight(SystemWindow window)
        {
            if (window == null || _frames.ContainsKey(window))
                return;
            var r = window.Rectangle;
            var edges = new[]
            {
                new Rectangle(r.Left, r.Top, r.Width, Thickness),
                new Rectangle(r.Left, r.Bottom - Thickness, r.Width, Thickness),
                new Rectangle(r.Left, r.Top, Thickness, r.Height),
                new Rectangle(r.Right - Thickness, r.Top, Thickness, r.Height),
            };
            var forms = new Form[edges.Length];
            for (int i = 0; i < edges.Length; i++)
            {
                forms[i] = new Form
                {
                    FormBorderStyle = FormBorderStyle.None,
                    ShowInTaskbar = false,
                    TopMost = true,
                    BackColor = Color.Red,
                    StartPosition = FormStartPosition.Manual,
                };
                forms[i].Show();
                forms[i].Bounds = edges[i];
            }
            _frames[window] = forms;
        }

        public void Unhighlight(SystemWindow window)
        {
            if (window == null || !_frames.TryGetValue(window, out var forms))
                return;
            foreach (var form in forms)
                form.Dispose();
            _frames.Remove(window);
        }
    }
}
