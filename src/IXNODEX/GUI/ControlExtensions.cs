using System;
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    /// <summary>
    /// Thread-safe helpers for controls: hand work to the control's thread, and append coloured
    /// text to a RichTextBox.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the action on the control's thread: queued with BeginInvoke when called from another
        /// thread, else at once. With skipIfDisposed, nothing runs on a disposed control.
        /// </summary>
        public static void BeginInvokeIfRequired<T>(this T control, Action<T> action, bool skipIfDisposed = true) where T : Control
        {
            if (skipIfDisposed && (control.IsDisposed || control.Disposing))
                return;
            if (control.InvokeRequired)
                control.BeginInvoke(action, control);
            else
                action(control);
        }

        /// <summary>
        /// Appends text in the given colour. When the box holds more than textLimit characters
        /// (textLimit &gt; 0), the oldest text is cut off; scrollToEnd moves the caret to the end.
        /// </summary>
        public static void AppendText(this RichTextBox box, string text, Color color, bool scrollToEnd, int textLimit)
        {
            if (box.IsDisposed)
                return;
            if (textLimit > 0 && box.TextLength + text.Length > textLimit)
            {
                box.Select(0, Math.Min(box.TextLength, box.TextLength + text.Length - textLimit));
                box.SelectedText = "";
            }
            box.SelectionStart = box.TextLength;
            box.SelectionLength = 0;
            box.SelectionColor = color;
            box.AppendText(text);
            box.SelectionColor = box.ForeColor;
            if (scrollToEnd)
            {
                box.SelectionStart = box.TextLength;
                box.ScrollToCaret();
            }
        }

        /// <summary>
        /// Scrolls to the end of the text (the caret goes there).
        /// </summary>
        public static void ScrollToBottom(this RichTextBox box)
        {
            if (box.IsDisposed)
                return;
            box.SelectionStart = box.TextLength;
            box.ScrollToCaret();
        }
    }
}
