/*
 * A two-state theme switch. A click on the panel or either label flips the state, bolds the chosen
 * label, swaps the background image, and then calls the handler registered through SetEvent. The
 * constructor sets a scaled size first, so the label positions computed from that size match it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace IXNODEX.BalanceConnection.GUI
{
    public partial class ExpertToggleSwitch : UserControl
    {
        EventHandler OnClick = null;

        string fontName = "Microsoft Sans Serif";
        public bool isToggled = false;

        public ExpertToggleSwitch(bool isExpertMode = true)
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            this.DoubleBuffered = true;

            Size = Helper.GetScaledSize(isExpertMode ? new Size(140, 22): new Size(130, 21), this);

            if (!isExpertMode)
            {
                this.setFontSize(8.24f);
            }

            this.setLabelBasedOnBg();
        }

        public void SetEvent(EventHandler eve)
        {
            // Removing the handler before adding it keeps one handler from being registered twice
            // when SetEvent is called again.
            OnClick -= eve;
            OnClick += eve;
        }

        float fontsize = 8.28f;

        void setFontSize(float size)
        {
            this.fontsize = size;
            lbLight.Font = new Font(fontName, fontsize, FontStyle.Bold, GraphicsUnit.Point, 0);
            lbDark.Font = new Font(fontName, fontsize, FontStyle.Regular, GraphicsUnit.Point, 0);
            Invalidate();
        }

        public void setToggleStatus(bool isLightMode)
        {
            // ToggleState inverts the flag. Passing true therefore ends with isToggled false,
            // Light bold and the ThemeToggle image.
            isToggled = isLightMode;
            ToggleState();
        }

        void setLabelBasedOnBg()
        {
            var size = Size;

            // For an unscaled 140 by 22 size this gives labelY 0, lbLight at x 14 and lbDark at x
            // 86.
            int labelY = (int)(size.Height * 0.02);

            lbLight.Location = new Point((int)(size.Width * 0.1), labelY);
            lbDark.Location = new Point((int)(size.Width * 0.62), labelY);
        }

        void ToggleState()
        {
            // A true flag means Dark is currently shown, so it switches to Light, and the reverse.
            if (isToggled)
            {
                isToggled = false;
                lbLight.Font = new Font(fontName, fontsize, FontStyle.Bold, GraphicsUnit.Point, 0);
                lbDark.Font = new Font(fontName, fontsize, FontStyle.Regular, GraphicsUnit.Point, 0);
                bgPanel.BackgroundImage = IXNODEX.BalanceConnection.Properties.Resources.ThemeToggle;
            }
            else
            {
                isToggled = true;
                lbDark.Font = new Font(fontName, fontsize, FontStyle.Bold, GraphicsUnit.Point, 0);
                lbLight.Font = new Font(fontName, fontsize, FontStyle.Regular, GraphicsUnit.Point, 0);
                bgPanel.BackgroundImage = IXNODEX.BalanceConnection.Properties.Resources.DarkToggle;
            }
            this.Invalidate();
        }

        /// <summary>
        /// The designer wires both lbLight and lbDark to this handler, so either label toggles the
        /// switch.
        /// </summary>
        private void lbLight_Click(object sender, EventArgs e)
        {
            ToggleState();
            // The listener receives the clicked label or panel as sender, not the switch itself.
            if (OnClick != null)
            { OnClick(sender, e); }
        }

        private void bgPanel_Click(object sender, EventArgs e)
        {
            ToggleState();
            if (OnClick != null)
            { OnClick(sender, e); }
        }
    }
}
