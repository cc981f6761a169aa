/*
 * Hosts a user control either as a modal dialog or as a floating window and runs its save flow.
 * SaveFormAndClose validates this control and then every nested validatable form. Only when all of
 * them pass does it commit this control and then the nested forms, and finally raise
 * DialogCanClose with OK. ForceMinSize and IncreaseSizeIfNecessary call each other up the Parent
 * chain, so each ancestor grows by the amount its child lacks until a parentless Form is enlarged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net;

namespace IXNODEX.GUI
{
    public class IXNODEXUserControlDockable : IXNODEXUserControl
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(IXNODEXUserControlDockable));

        public bool IsInDialog { get; set; }

        /// <summary>
        /// Zeigt an, ob Änderungen an diesem UserControl rückgängig gemacht werden können. <br />
        /// Wenn dieser Wert auf true gesetzt ist und das Control nicht in einem Dialog angezeigt wird,
        /// ändert sich der Button "Abbrechen" zu "Zurücksetzen".
        /// </summary>
        public bool IsUndoable { get; set; }

        public event EventHandler<DialogCanCloseEventArgs> DialogCanClose;
        /// <summary>
        /// The event is raised only when it has subscribers; the args carry the requested result,
        /// which defaults to None.
        /// </summary>
        protected virtual void OnDialogCanClose(DialogResult dialogResult = DialogResult.None)
        {
            if(DialogCanClose != null)
            {
                var args = new DialogCanCloseEventArgs(dialogResult);
                DialogCanClose(this, args);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only direct children are searched, so a btCancel nested inside a panel is not found
            // and keeps its designer text.
            var btCancel = GetControlByName("btCancel") as Button;
            if(btCancel != null)
                btCancel.Text = (IsInDialog || !IsUndoable) ? "Abbrechen" : "Zurücksetzen";
        }

        
        /// <summary>
        /// Returns the first direct child whose Name matches exactly (case-sensitive), or null if
        /// none matches.
        /// </summary>
        protected Control GetControlByName(string name)
        {
            foreach(Control c in Controls)
            {
                if (c.Name == name)
                    return c;
            }
            return null;
        }

        public virtual string Title
        {
            get { return "---"; }
        }

        public DialogResult ShowDialog()
        {
            // The host form is disposed as soon as the modal dialog returns its result.
            using(var host = new FormUserControlHost(null, this))
            {
                return host.ShowDialog();
            }
        }

        public void ShowFloating()
        {
            var host = new FormUserControlHost(null, this);
            host.Show();
        }

        public virtual bool ValidateForm()
        {
            return true;
        }

        /// <summary>
        /// Die Daten des GUI werden übernommen. Fehler deutet man durch Exceptions an.
        /// </summary>
        public virtual void Commit()
        {
        }

        protected IList<IValidatableIXNODEXForm> GetSubForms()
        {
            return GetSubForms(this);
        }

        protected IList<IValidatableIXNODEXForm> GetSubForms(Control c)
        {
            return GUIHelper.GetControlsOfTypeRecursive<IValidatableIXNODEXForm>(c);
        }

        protected void SaveFormAndClose()
        {
            // Any failed validation, here or in a sub-form, returns before anything is committed,
            // so data is taken over only when every form is valid.
            if (!ValidateForm())
                return;

            //Dialog "nach unten" hin validieren:
            var subForms = GetSubForms();
            if(subForms != null){
                foreach(var subForm in subForms)
                {
                    if (!subForm.ValidateForm())
                        return;
                }
            }

            // An exception from Commit propagates and skips both the sub-form commits and the
            // close event.
            Commit();

            //"Nach unten" hin den Dialog anweisen, die Daten auch zu übernehmen:
            if (subForms != null)
            {
                foreach (var subForm in subForms)
                {
                    subForm.Commit();
                }
            }
            
            OnDialogCanClose(DialogResult.OK);
        }


        protected static void IncreaseSizeIfNecessary(Control controlToResize, int widthReq, int widthCur, int heightReq, int heightCur)
        {
            // Only positive deltas act, so controls never shrink. Example: widthReq 300 and
            // widthCur 250 give deltaWidth 50, so the control is forced to Width + 50. Height and
            // width are applied in two separate ForceMinSize calls.
            var deltaHeight = heightReq - heightCur;
            var deltaWidth = widthReq - widthCur;
            if (deltaHeight > 0)
                ForceMinSize(controlToResize, controlToResize.Width, controlToResize.Height + deltaHeight);
            if (deltaWidth > 0)
                ForceMinSize(controlToResize, controlToResize.Width + deltaWidth, controlToResize.Height);
        }

        protected static void ForceMinSize(Control control, int w, int h)
        {
            // The control's own size is passed as the current size, so the parent is asked to grow
            // by exactly w - control.Width and h - control.Height.
            if(control.Parent is IXNODEXUserControlDockable)
            {
                var dockableParent = (IXNODEXUserControlDockable)control.Parent;
                IncreaseSizeIfNecessary(dockableParent, w, control.Width, h, control.Height);
            }
            else if (control.Parent != null)
            {
                var parent = control.Parent;
                IncreaseSizeIfNecessary(parent, w, control.Width, h, control.Height);
            }
            else if(control is Form)
            {
                var form = (Form)control;
                var deltaWidth = w - control.Width;
                var deltaHeight = h - control.Height;

                if (deltaWidth > 0)
                    form.Width += deltaWidth;
                if (h > control.Height)
                    form.Height += deltaHeight;

                form.Bounds = new Rectangle(form.Left, form.Top, form.Width, form.Height);
            }
            else
            {
                _logger.Debug("Unknown type to resize: " + control + ", Parent: " + control.Parent?.ToString());
            }
        }

        protected TabPage AddUserControlAsTab(TabControl tabControl, IXNODEXUserControlDockable userControl, string title = null)
        {
            var tab = new TabPage(title ?? userControl.Title);
            tab.Controls.Add(userControl);
            tabControl.Controls.Add(tab);

            // Muss passen:
            if (userControl.Size.Height > tabControl.ClientSize.Height)
            {
                ForceMinSize(this, Width, Height + (userControl.Size.Height - tab.ClientSize.Height) );
            }

            if (userControl.Size.Width > tabControl.ClientSize.Width)
            {
                ForceMinSize(this, Width + (userControl.Size.Width - tab.ClientSize.Width), Height);
            }
            // Docking comes after the size checks because Fill would stretch the control and
            // replace the designed size that was read above.
            userControl.Dock = DockStyle.Fill;
            return tab;
        }
    }
}
