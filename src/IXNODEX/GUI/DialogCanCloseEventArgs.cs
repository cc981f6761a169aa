/*
 * Carries the DialogResult a dialog would close with; it is set once at construction and read-only
 * afterwards.
 */
using System;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    public class DialogCanCloseEventArgs : EventArgs
    {
        public DialogResult DialogResult { get; private set; }

        public DialogCanCloseEventArgs(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
        }
    }
}
