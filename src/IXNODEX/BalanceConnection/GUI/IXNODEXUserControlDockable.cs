/*
 * Base class for user controls that can be shown in their own host form, either modal or floating,
 * and that can place other such controls as tab pages. The control tells its host it may close
 * through DialogCanClose, which SaveFormAndClose raises only after this control and every nested
 * IValidatableIXNODEXForm have validated and committed. A pair of static sizing helpers walks up
 * the parent chain, so a child that needs more space enlarges the top-level form instead of
 * itself. OnLoad relabels a btCancel child as Reset or Cancel depending on IsInDialog and
 * IsUndoable.
 */
using System;
using IXNODEX.GUI;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using IXNODEX.BalanceConnection.GUI.Properties;

namespace IXNODEX.BalanceConnection.GUI
{
    public class DialogCanCloseEventArgs : EventArgs
    {
        public DialogResult DialogResult { get; private set; }

        public DialogCanCloseEventArgs(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
        }
    }

    public class IXNODEXUserControlDockable : IXNODEXUserControl
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(IXNODEXUserControlDockable));
        public bool IsInDialog { get; set; }
        public bool IsUndoable { get; set; }
        public event EventHandler<DialogCanCloseEventArgs> DialogCanClose;

        /// <summary>
        /// Does nothing when no handler is attached, and the default result is DialogResult.None.
        /// </summary>
        protected virtual void OnDialogCanClose(DialogResult dialogResult = DialogResult.None)
        {
            if (DialogCanClose != null)
            {
                var args = new DialogCanCloseEventArgs(dialogResult);
                DialogCanClose(this, args);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Cancel-Bezeichnung bei IsUndoable = false passend setzen
            var cancelButton = GetControlByName("btCancel") as Button;
            // Shows the Reset text only when the control is undoable and not in a dialog; every
            // other combination keeps the Cancel text.
            if (cancelButton != null)
                cancelButton.Text = !IsInDialog && IsUndoable
                    ? IXNODEX.BalanceConnection.GUI.Properties.Resources.Reset
                    : IXNODEX.BalanceConnection.GUI.Properties.Resources.ButtonCancel;
        }

        /// <summary>
        /// Searches direct children only, so a btCancel nested inside a panel is not found and null
        /// is returned.
        /// </summary>
        protected Control GetControlByName(string name)
        {
            foreach (Control control in this.Controls)
            {
                if (control.Name == name) return control;
            }
            return null;
        }

        public virtual string Title
        {
            get
            {
                return "---";
            }
        }

        /// <summary>
        /// The StartPosition argument and loc are applied only when loc differs from the default
        /// point. A loc of (0,0) therefore counts as no location, and the window is centered. The
        /// host form is disposed when the modal call returns.
        /// </summary>
        public DialogResult ShowDialog(FormStartPosition StartPosition = FormStartPosition.CenterScreen, Point loc = default(Point))
        {
            using (FormUserControlHost formUserControlHost = new FormUserControlHost(null, this))
            {
                if (loc != default(Point))
                {
                    formUserControlHost.StartPosition = StartPosition;
                    formUserControlHost.Location = loc;
                }
                else
                {
                    formUserControlHost.StartPosition = FormStartPosition.CenterScreen;
                }

                return formUserControlHost.ShowDialog();
            }
        }

        public void ShowFloating()
        {
            FormUserControlHost formUserControlHost = new FormUserControlHost(null, this);
            formUserControlHost.Show();
        }

        public virtual bool ValidateForm()
        {
            return true;
        }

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

        /// <summary>
        /// Stops without committing at the first failed validation, checking this control first and
        /// then each nested validatable form found recursively. Commits happen only after all
        /// checks have passed, this control before the nested ones. DialogResult.OK is then raised
        /// so that a host form closes.
        /// </summary>
        protected void SaveFormAndClose()
        {
            if (!ValidateForm()) return;

            var labelFieldPanels = GetSubForms();
            if (labelFieldPanels != null)
            {
                foreach (IValidatableIXNODEXForm lfp in labelFieldPanels)
                {
                    if (!lfp.ValidateForm()) return;
                }
            }

            Commit();

            if (labelFieldPanels != null)
            {
                foreach (IValidatableIXNODEXForm lfp in labelFieldPanels)
                {
                    lfp.Commit();
                }
            }

            OnDialogCanClose(DialogResult.OK);
        }

        /// <summary>
        /// Vergrößert Höhe und Breite des übergebenen Controls, falls es die benötigte Größe zur Anzeige aller Controls nicht hat
        /// </summary>
        protected static void IncreaseSizeIfNecessary(Control controlToResize, int widthReq, int widthCur, int heightReq, int heightCur)
        {
            // Height and width are handled in separate ForceMinSize calls, each passing on only
            // the missing amount; a difference of zero or less leaves that dimension untouched.
            int hDif = heightReq - heightCur;
            int wDif = widthReq - widthCur;
            if (hDif > 0)
                ForceMinSize(controlToResize, controlToResize.Width, controlToResize.Height + hDif);

            if (wDif > 0)
                ForceMinSize(controlToResize, controlToResize.Width + wDif, controlToResize.Height);
        }

        /// <summary>
        /// The control itself is not resized. The gap between the requested size and its current
        /// size is passed to its parent, and so on up to a parentless Form, which grows by that
        /// gap. For example, a 200x100 panel asking for 200x150 adds 50 to each ancestor's height
        /// request until the form becomes 50 pixels taller. A parentless control that is not a Form
        /// is only logged.
        /// </summary>
        protected static void ForceMinSize(Control control, int w, int h)
        {
            if (control.Parent is IXNODEXUserControlDockable)
            {
                IXNODEXUserControlDockable userControl = (IXNODEXUserControlDockable)control.Parent;

                IncreaseSizeIfNecessary(userControl, w, control.Width, h, control.Height);
            }
            else if (control.Parent != null)
            {
                Control parentControl = control.Parent;

                IncreaseSizeIfNecessary(parentControl, w, control.Width, h, control.Height);
            }
            else if (control is Form)
            {
                Form form = (Form)control;
                int wDif = w - control.Width;
                int hDif = h - control.Height;

                if (wDif > 0) form.Width += wDif;
                if (h > control.Height) form.Height += hDif;
                form.Bounds = System.Drawing.Rectangle.FromLTRB(form.Left, form.Top, form.Right, form.Bottom);
            }
            else
                _logger.Debug("Unknown type to resize: " + control + ", Parent: " + control.Parent);
        }

        /// <summary>
        /// Grows this control's form by the amount the added control exceeds the tab page in each
        /// dimension, then docks the added control to fill so it follows later resizes of the tab.
        /// </summary>
        protected TabPage AddUserControlAsTab(TabControl tabControl, IXNODEXUserControlDockable userControl, string title = null)
        {
            TabPage tabPage = new TabPage(title ?? userControl.Title);
            tabPage.Controls.Add(userControl);
            tabControl.Controls.Add(tabPage);
            if (userControl.Size.Height > tabControl.ClientSize.Height)
            {
                ForceMinSize(this, this.Width, this.Height + (userControl.Size.Height - tabPage.ClientSize.Height));
            }
            if (userControl.Size.Width > tabControl.ClientSize.Width)
            {
                ForceMinSize(this, this.Width + (userControl.Size.Width - tabPage.ClientSize.Width), this.Height);
            }
            userControl.Dock = DockStyle.Fill;
            return tabPage;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // IXNODEXUserControlDockable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "IXNODEXUserControlDockable";
            this.ResumeLayout(false);
        }
    }
}
