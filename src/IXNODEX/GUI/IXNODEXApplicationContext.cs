/*
 * Shows a form through an application context and, when asked, ends the message loop thread once
 * that form closes. Errors raised while showing the form go to the message box display.
 */
using System;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    public class IXNODEXApplicationContext : ApplicationContext
    {
        private IUserInteraction _ui;
        public bool EndThreadAfterClosingForm { get; set; }

        public IXNODEXApplicationContext(IXNODEXForm form, bool endThreadAfterClosingForm)
        {
            EndThreadAfterClosingForm = endThreadAfterClosingForm;
            _ui = MessageBoxDisplay.Instance;
            try
            {
                // No MainForm is set, so without this handler the loop keeps running after the
                // form closes until ExitThread is called.
                if(EndThreadAfterClosingForm)
                    form.FormClosed += new FormClosedEventHandler(Form_FormClosed);
                form.Show();
            }
            catch(Exception e)
            {
                _ui.ShowError("Show Exception", e);
            }
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            ExitThread();
        }
    }
}
