/*
 * Draws toolbar and menu item backgrounds for a renderer whose dark or light mode is fixed when it
 * is constructed. In light mode every override defers to the professional renderer, except the
 * border, which is never drawn. In dark mode, hovered, pressed and checked items get dark fills or
 * outlines and white text, and separators become thick dark bars. The overflow drop-down and the
 * buttons inside it are also painted dark so they match each other.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.Theme
{
    public class CustomToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Set only by the constructor, so switching themes needs a new renderer instance.
        /// </summary>
        private bool _isDarkMode;
        /// <summary>
        /// These brushes are shared by every paint call and live as long as the renderer.
        /// </summary>
        private SolidBrush _darkBackColor = new SolidBrush(Color.FromArgb(70, 70, 70));
        private SolidBrush _darkSelectionColor = new SolidBrush(Color.FromArgb(52, 52, 52));
        private SolidBrush _blackColor = new SolidBrush(Color.Black);

        public CustomToolStripRenderer(bool isDarkMode)
        {
            _isDarkMode = isDarkMode;
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (_isDarkMode)
            {
                // Menu items whose Tag text is "MainMenu" get a dark gray highlight and white
                // text; the null-conditional sends untagged items to the later branches.
                if (e.Item is ToolStripMenuItem menuItem && menuItem.Tag?.ToString() == "MainMenu" &&
                    (e.Item.Selected || e.Item.Pressed))
                {
                    e.Graphics.FillRectangle(Brushes.DarkGray, e.Item.ContentRectangle);
                    e.Item.ForeColor = Color.White;
                }
                else if (e.Item is ToolStripMenuItem item && item.BackColor != Color.DeepSkyBlue &&
                         (e.Item.Selected || e.Item.Pressed))
                {
                    e.Graphics.FillRectangle(_darkSelectionColor, e.Item.ContentRectangle);
                }
                else
                {
                    base.OnRenderMenuItemBackground(e);
                }

            }
            else
            {
                base.OnRenderMenuItemBackground(e);
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (_isDarkMode)
            {
                if (e.Item is ToolStripButton button && button.Checked)
                {
                    // The rectangle is inset by one pixel so the right and bottom edges stay
                    // inside the item: a 24×22 button gets an outline from 0,0 to 23,21.
                    e.Graphics.DrawRectangle(Pens.White, new Rectangle(0,0,button.Width -1, button.Height-1));

                }
                else if (e.Item is ToolStripButton item && e.Item.OwnerItem is ToolStripOverflowButton)
                {
                    if (e.Item.Selected || e.Item.Pressed)
                    {
                        e.Graphics.FillRectangle(_blackColor, e.Item.ContentRectangle);
                        e.Item.ForeColor = Color.White;
                    }
                    else
                    {
                        e.Graphics.FillRectangle(_darkBackColor, e.Item.ContentRectangle);
                        e.Item.ForeColor = Color.White;
                    }
                }
                else if (e.Item.Selected || e.Item.Pressed)
                {
                    e.Graphics.FillRectangle(_darkBackColor, e.Item.ContentRectangle);
                    e.Item.ForeColor = Color.White;

                }
                else
                {
                    base.OnRenderButtonBackground(e);
                }

            }
            else
            {
                base.OnRenderButtonBackground(e);
            }
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            if (_isDarkMode)
            {
                // In dark mode nothing is drawn unless the item is selected or pressed, so the
                // strip background shows through.
                if (e.Item.Selected || e.Item.Pressed)
                {
                    e.Graphics.FillRectangle(_darkBackColor, e.Item.ContentRectangle);
                    e.Item.ForeColor = Color.White;
                }
            }
            else
            {
                base.OnRenderDropDownButtonBackground(e);

            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            if (_isDarkMode)
            {
                var pen = new Pen(_darkBackColor, 6);
                // The bar is placed a quarter of the way down the separator: a height of 8 gives y
                // = 2.
                var vPos = e.Item.Bounds.Height / 4;
                e.Graphics.DrawLine(pen, e.Item.Bounds.Left - 3, vPos, e.Item.Bounds.Right, vPos);
                pen.Dispose();
            }
            else
            {
                base.OnRenderSeparator(e);

            }
        }

        /// <summary>
        /// Left empty so no border is drawn around any tool strip in either mode.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // The base background is drawn first so the dark fill for the overflow drop-down
            // paints over it.
            base.OnRenderToolStripBackground(e);
            if (_isDarkMode)
            {
                if (e.ToolStrip is ToolStripOverflow && e.ToolStrip is ToolStripDropDown)
                {
                    e.Graphics.FillRectangle(_darkBackColor, e.AffectedBounds);
                }
            }

        }
    }

}
