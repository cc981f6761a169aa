using System;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
	/// <summary>
	/// Control helpers the OSD windows call: run on the control's UI thread, and whether a control
	/// sits inside another.
	/// </summary>
	public static class ControlExtensions
	{
		public static void InvokeSafe(this Control control, Action action)
		{
			if (control.IsDisposed) return;
			if (control.InvokeRequired) control.Invoke(action);
			else action();
		}

		public static bool HasParent(this Control control, Control parent)
		{
			for (var c = control?.Parent; c != null; c = c.Parent)
				if (c == parent) return true;
			return false;
		}
	}
}
