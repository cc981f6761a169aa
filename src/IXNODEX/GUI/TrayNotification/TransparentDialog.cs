using System.Windows.Forms;

namespace IXNODEX.GUI.TrayNotification
{
    /// <summary>
    /// Base of pop-up windows: borderless, top-most, not in the task bar, and shown without taking
    /// the focus from the window the user works in. When semiTransparent is set it is drawn partly
    /// see-through.
    /// </summary>
    public class TransparentDialog : Form
    {
        public const double SemiTransparentOpacity = 0.9;

        public TransparentDialog() : this(false)
        {
        }

        public TransparentDialog(bool semiTransparent)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            if (semiTransparent)
                Opacity = SemiTransparentOpacity;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
    }
}
