using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    /// <summary>
    /// Dieses ToolStrip beseitigt ein Memory-Leak, das entsteht, wenn ein ToolStrip von einem User-Control
    /// oder Formular aus verwendet wird ( ... in using(...) ) und der Parent dieses ToolStrips einen
    /// DropTargetManager besitzt (WinForms-Interna).
    /// </summary>
    public class IXNODEXToolStrip : ToolStrip
    {
        protected override void Dispose(bool disposing)
        {
            DisposeWithMemoryLeakFix(this);
            base.Dispose(disposing);
        }

        public static void DisposeWithMemoryLeakFix(ToolStrip strip)
        {
            if(strip == null) return;
            strip.AllowItemReorder = false;
            var overflow = strip.OverflowButton.DropDown as ToolStripOverflow;
            if(overflow != null)
                overflow.Dispose();
            foreach(var item in strip.Items.Cast<ToolStripItem>().ToList())
            {
                item.Tag = null;
                item.Dispose();
            }
            strip.Items.Clear();
            strip.PerformLayout();

            var dtm = typeof(ToolStrip).GetField("dropTargetManager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty).GetValue(strip);
            if (dtm != null)
            {
                dtm.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty).SetValue(dtm, null);
            }
        }
    }
}
