/*
 * Tears down a ToolStrip by disposing its overflow drop-down and each item, emptying the item
 * collection, then using reflection to clear the owner reference held by the strip's private drop
 * target manager. Dispose runs this before the base dispose.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    public class IXNODEXToolStrip : ToolStrip
    {
        protected override void Dispose(bool disposing)
        {
            IXNODEXToolStrip.DisposeWithMemoryLeakFix(this);
            base.Dispose(disposing);
        }

        public static void DisposeWithMemoryLeakFix(ToolStrip strip)
        {
            if (strip == null) return;

            strip.AllowItemReorder = false;

            if (strip.OverflowButton.DropDown is ToolStripOverflow overflow)
                overflow.Dispose();

            // Loops over a copied list so the live collection is not enumerated while its items
            // are disposed.
            foreach (ToolStripItem item in strip.Items.Cast<ToolStripItem>().ToList())
            {
                item.Tag = null;
                item.Dispose();
            }

            strip.Items.Clear();
            strip.PerformLayout();

            // Yields null if the private field is absent or was never set, which skips the
            // reflection step below.
            var dropTargetManager = typeof(ToolStrip)
                .GetField("dropTargetManager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty)
                ?.GetValue(strip);

            if (dropTargetManager != null)
            {
                // Clears the manager's reference back to the strip.
                dropTargetManager
                    .GetType()
                    .GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty)
                    .SetValue(dropTargetManager, null);
            }
        }
    }
}
