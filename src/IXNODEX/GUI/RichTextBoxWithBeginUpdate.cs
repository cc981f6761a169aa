/*
 * Adds BeginUpdate and EndUpdate to a RichTextBox by switching WM_SETREDRAW off and on. EndUpdate
 * then invalidates the control so that changes made while it was frozen get painted.
 */
namespace IXNODEX.GUI
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	public class RichTextBoxWithBeginUpdate : RichTextBox
	{
		const int WM_SETREDRAW = 0xb;

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

		public void BeginUpdate()
		{
			SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
		}

		public void EndUpdate()
		{
			SendMessage(Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
			Invalidate();
		}
	}
}
