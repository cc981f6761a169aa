/*
 * Hosts one dockable user control in a dialog or floating window. A subclass calls InitBase to set
 * the title, add the control and wire its events, and OnLoad then sizes the client area to the
 * control and docks it to fill. When the control raises DialogCanClose, the form takes over its
 * DialogResult and closes. Closing is cancelled if validation fails, and on FormClosed the handler
 * is detached from the control.
 */
using System;
using IXNODEX.GUI;
using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI.Properties;

namespace IXNODEX.BalanceConnection.GUI
{
    public class FormUserControlHostBase<UCT> : IXNODEXForm
            where UCT : IXNODEXUserControlDockable
    {
        public UCT UserControl { get; private set; }
        public FormUserControlHostBase()
        {
            InitializeComponent();
            Icon = Resources.KERNBC2024;
        }

        /// <summary>
        /// Must run before the form loads, because OnLoad only sizes and docks when UserControl is
        /// set and the closing handlers use UserControl. The window title falls back to the
        /// control's Title, then to the application name.
        /// </summary>
        protected void InitBase(string title, UCT userControl)
        {
            Text = title ?? userControl.Title ?? IXNODEX.CoreConfiguration.ApplicationName;
            UserControl = userControl;
            Controls.Add(userControl);
            UserControl.DialogCanClose += UserControl_DialogCanClose;
            FormClosing += FormUserControlHost_FormClosing;
            FormClosed += FormUserControlHost_FormClosed;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (UserControl != null)
            {
                this.ClientSize = UserControl.Size;
                // A title containing "Excel" widens the client area by 190 pixels beyond the
                // control; for example, a 400-wide control gives a 590-wide client area.
                if (this.Text.Contains("Excel"))
                {
                    this.ClientSize = new Size(this.ClientSize.Width + 190, this.ClientSize.Height);
                }
                UserControl.Dock = DockStyle.Fill;
            }
        }

        private void FormUserControlHost_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Validate(true) returns false when validation of the focused control fails, and in
            // that case the window stays open.
            if (!UserControl.Validate(true))
                e.Cancel = true;
        }

        private void FormUserControlHost_FormClosed(object sender, FormClosedEventArgs e)
        {
            UserControl.DialogCanClose -= UserControl_DialogCanClose;
        }

        private void UserControl_DialogCanClose(object sender, DialogCanCloseEventArgs e)
        {
            this.DialogResult = e.DialogResult;
            Close();
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormUserControlHostBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(268, 252);
            this.Name = "FormUserControlHostBase";
            this.ResumeLayout(false);
        }
    }
}
