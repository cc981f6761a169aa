/*
 * Paints every tool strip background with a horizontal gradient from white to light gray across
 * the affected bounds, replacing the professional renderer's background.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.Theme
{
    public class GradientToolStripRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            Color startColor = Color.White; 
            Color endColor = Color.FromArgb(255, 240, 240, 240); 

            // LinearGradientBrush throws for a rectangle with zero width or height, so empty
            // bounds are skipped.
            if (e.AffectedBounds.Width > 0 && e.AffectedBounds.Height > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(e.AffectedBounds, startColor, endColor, LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
                }
            }
        }
    }



}
