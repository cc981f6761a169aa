/*
 * Closing a docked window runs the base close handling first, then the OnWindowClosed hook for
 * subclasses.
 */
using System;
using WeifenLuo.WinFormsUI.Docking;

namespace IXNODEX.GUI
{
    public class IXNODEXDockContent : DockContent
    {
        protected virtual void OnWindowClosed(EventArgs e) { }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            OnWindowClosed(e);
        }
    }
}
