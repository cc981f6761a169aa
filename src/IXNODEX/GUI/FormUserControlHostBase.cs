/*
 * Hosts a dockable user control in a form, sizing the form to the control when it loads. The form
 * refuses to close while the control fails validation, and the control can close the form by
 * raising DialogCanClose. InitBase must run before loading, since OnLoad reads UserControl.
 */
using System;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    public class FormUserControlHostBase<UCT> : IXNODEXForm where UCT : IXNODEXUserControlDockable
    {
        public UCT UserControl { get; private set; }

        public FormUserControlHostBase()
        {
            InitializeComponent();
        }

        protected void InitBase(string title, UCT userControl)
        {
            Text = title ?? userControl.Title ?? CoreConfiguration.ApplicationName;

            UserControl = userControl;
            Controls.Add(userControl);
            UserControl.DialogCanClose += UserControl_DialogCanClose;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The form takes the control's size before docking, because Fill then stretches the
            // control to match the form.
            ClientSize = UserControl.Size;
            UserControl.Dock = DockStyle.Fill;
        }

        private void FormUserControlHost_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!UserControl.Validate(true)) e.Cancel = true;
        }

        private void FormUserControlHost_FormClosed(object sender, FormClosedEventArgs e)
        {
            UserControl.DialogCanClose -= UserControl_DialogCanClose;
        }

        private void UserControl_DialogCanClose(object sender, DialogCanCloseEventArgs e)
        {
            // DialogResult is set before Close so the caller sees the control's chosen result.
            DialogResult = e.DialogResult;
            Close();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUserControlHostBase<>));
            SuspendLayout();
            ClientSize = new System.Drawing.Size(268, 252);
            Name = "FormUserControlHostBase";
            FormClosing += FormUserControlHost_FormClosing;
            FormClosed += FormUserControlHost_FormClosed;
            ResumeLayout(false);
        }
    }
}
