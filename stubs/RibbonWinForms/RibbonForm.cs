/*
 * Stand-in for the ribbon library (RibbonWinForms: IRibbonForm, RibbonFormHelper and
 * RibbonHelpers.WinApi), not served here, whose form helper 010 IXNODEXRibbonForm calls. Only the
 * members it calls. It answers as the library does off Windows (IsWindows false), so the form keeps its
 * normal frame; the helper paints no ribbon caption and hands every window message on.
 */
namespace System.Windows.Forms
{
    public interface IRibbonForm
    {
        RibbonFormHelper Helper { get; }
    }

    public class RibbonFormHelper
    {
        public RibbonFormHelper(Form form) { Form = form; }

        public Form Form { get; }

        public void Form_Paint(object sender, PaintEventArgs e) { }

        /// <summary>Whether the helper handled the message; it handles none.</summary>
        public bool WndProc(ref Message m) => false;
    }
}

namespace RibbonHelpers
{
    public static class WinApi
    {
        public static bool IsWindows => false;

        public static bool IsGlassEnabled => false;
    }
}
