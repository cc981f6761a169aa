/*
 * Shows the trial status as one line of text pinned to the right edge of a thin strip, and
 * recolours it for light or dark mode. The constructor builds the label, applies the theme through
 * IsDarkMode, then fills and places the text; Load repeats both steps once the control has its
 * final size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection;

namespace IXNODEX.BalanceConnection.GUI
{
    public class DemoPeriodSimpleBar : UserControl
    {
        private Label DemoDaysStatus;
        /// <summary>
        /// Setting this recolours at once, so callers need no separate refresh.
        /// </summary>
        public bool IsDarkMode
        {
            get => _isDarkMode;
            set
            {
                _isDarkMode = value;
                SetTheme();
            }
        }
        private bool _isDarkMode = false;

        private IContainer components = null;

        public DemoPeriodSimpleBar(bool isDarkMode)
        {

            InitializeComponent();
            this.IsDarkMode = isDarkMode;
            ResizeLabelFont();
        }


        private void DemoPeriodSimpleBar_Load(object sender, EventArgs e)
        {
            SetTheme();
            ResizeLabelFont();
        }



        public void ResizeLabelFont()
        {
            DemoDaysStatus.Text = BCCoreAssemblyConfiguration.DemoExpired ? IXNODEX.BalanceConnection.Properties.Resources.DemoExpired : string.Format(IXNODEX.BalanceConnection.Properties.Resources.DemoDaysLeftLabel, BCCoreConfiguration.Instance.DemoDaysLeft);
            DemoDaysStatus.Font = new Font(DemoDaysStatus.Font.FontFamily, 8.2f);

            // For a 24-pixel bar and a 16-pixel label, padding is (24 - 16) / 2 = 4; odd gaps
            // round down.
            int verticalPadding = (this.Height - DemoDaysStatus.Height) / 2;
            DemoDaysStatus.Location = new Point(this.Width - (DemoDaysStatus.Size.Width + 4), verticalPadding);
        }

        private void SetTheme()
        {
            // The label shares the bar's background so it blends in; only its text colour follows
            // the mode.
            this.BackColor = !IsDarkMode ? Color.FromArgb(217, 217, 217) : Color.FromArgb(87, 87, 87);
            this.ForeColor = Color.White;

            DemoDaysStatus.BackColor = !IsDarkMode ? Color.FromArgb(217, 217, 217) : Color.FromArgb(87, 87, 87);
            DemoDaysStatus.ForeColor = !IsDarkMode ? Color.Black : Color.White;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }


        /// <summary>
        /// The Top|Right anchor keeps the label at the right edge on resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.DemoDaysStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // DemoDaysStatus
            this.DemoDaysStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DemoDaysStatus.AutoSize = true;
            this.DemoDaysStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DemoDaysStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.DemoDaysStatus.Location = new System.Drawing.Point(696, 4);
            this.DemoDaysStatus.Name = "DemoDaysStatus";
            this.DemoDaysStatus.Size = new System.Drawing.Size(86, 16);
            this.DemoDaysStatus.TabIndex = 0;
            this.DemoDaysStatus.Text = "Demo period";
            // DemoPeriodSimpleBar
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.DemoDaysStatus);
            this.Name = "DemoPeriodSimpleBar";
            this.Size = new System.Drawing.Size(782, 24);
            this.Load += new System.EventHandler(this.DemoPeriodSimpleBar_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
