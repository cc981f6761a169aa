/*
 * Builds a ribbon-style form that, on Windows with glass disabled, drops the standard border and
 * draws its own frame. A RibbonFormHelper made in the constructor takes over painting and window
 * messages. CreateParams adds back the system menu, resizable frame and minimize-box styles, so
 * the borderless window still behaves like a normal one.
 */
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    public class IXNODEXRibbonForm : IXNODEXForm, IRibbonForm
    {
        private const int WS_SYSMENU = 0x80000;
        private const int WS_THICKFRAME = 0x40000;
        private const int WS_MINIMIZEBOX = 0x20000;

        private RibbonFormHelper _helper;

        public IXNODEXRibbonForm()
        {
            if (RibbonHelpers.WinApi.IsWindows && !RibbonHelpers.WinApi.IsGlassEnabled)
            {
                FormBorderStyle = FormBorderStyle.None;
                SetStyle(ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.Opaque, RibbonHelpers.WinApi.IsGlassEnabled);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                DoubleBuffered = true;
            }
            _helper = new RibbonFormHelper(this);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (RibbonHelpers.WinApi.IsWindows && !RibbonHelpers.WinApi.IsGlassEnabled)
                {
                    cp.Style |= WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX;
                }
                return cp;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // All painting goes to the helper and base.OnPaint is not called, so this form raises
            // no Paint event.
            _helper.Form_Paint(this, e);
        }

        RibbonFormHelper IRibbonForm.Helper
        {
            get { return _helper; }
        }

        protected override void WndProc(ref Message m)
        {
            // The helper returns true when it has handled the message; only otherwise does the
            // default window procedure run.
            if (!_helper.WndProc(ref m))
            {
                base.WndProc(ref m);
            }
        }
    }
}
