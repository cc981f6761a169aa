/*
 * Base user control that finds its user-interaction service on first use. It takes it from the
 * hosting IXNODEXForm if there is one, or else from the shared message box display. It reports
 * design mode through GUIHelper.
 */
using System.ComponentModel;
using System.Windows.Forms;
using log4net;

namespace IXNODEX.GUI
{
    public class IXNODEXUserControl : UserControl
    {
        private IUserInteraction _userInteraction;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // IXNODEXUserControl
            // 
            this.Name = nameof(IXNODEXUserControl);
            this.ResumeLayout(false);
        }

        public IUserInteraction UserInteraction
        {
            get
            {
                // The first read caches the result. If it happens before the control sits on an
                // IXNODEXForm, the message box fallback stays even after the control is moved.
                if(_userInteraction == null)
                {
                    if (this.ParentForm is IXNODEXForm)
                    {
                        var mainForm = (IXNODEXForm)ParentForm;
                        _userInteraction = mainForm.UserInteraction;
                    }
                    else
                    {
                        _userInteraction = MessageBoxDisplay.Instance;
                    }
                }
                return _userInteraction;
            }
        }

        public virtual bool IsInDesignMode => GUIHelper.IsDesignMode(this);

        /// <summary>
        /// Container für den Designer.
        /// </summary>
        private IContainer components = null;
    }
}
