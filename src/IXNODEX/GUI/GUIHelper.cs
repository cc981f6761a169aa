using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    public static class GUIHelper
    {
        /// <summary>
        /// True while the control is shown in a designer, also for controls nested in one.
        /// </summary>
        public static bool IsDesignMode(Control control)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return true;
            for (var c = control; c != null; c = c.Parent)
                if (c.Site != null && c.Site.DesignMode)
                    return true;
            return false;
        }

        /// <summary>
        /// All controls below c (not c itself) that are of type T, depth first.
        /// </summary>
        public static IList<T> GetControlsOfTypeRecursive<T>(Control c)
        {
            var result = new List<T>();
            foreach (Control child in c.Controls)
            {
                if (child is T match)
                    result.Add(match);
                result.AddRange(GetControlsOfTypeRecursive<T>(child));
            }
            return result;
        }
    }
}
