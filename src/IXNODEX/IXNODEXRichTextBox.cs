using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IXNODEX
{
    /// <summary>
    /// Update proof RichTextBoxes.
    /// 
    /// An extension of <see cref="RichTextBox"/> that allows for update-proof visual content changes.
    /// 
    /// https://stackoverflow.com/a/7671364
    /// </summary>
    public class IXNODEXRichTextBox : RichTextBox
    {
        private const int WM_SETREDRAW = 0x0B;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        public void BeginUpdate()
        {
            SendMessage(Handle, WM_SETREDRAW, (IntPtr)0, IntPtr.Zero);
        }

        public void EndUpdate()
        {
            SendMessage(Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
            Invalidate();
        }
    }
}
