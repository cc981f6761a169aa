using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DockingExtension
{
    /// <summary>
    /// A dock window holding one user control (an OSD window) filling it; its persist string is the
    /// control's unique id, by which OSDContainer restores a saved layout.
    /// </summary>
    public class DockableContainer : DockContent
    {
        private UserControl _userControl;

        public string UUID { get; set; }

        public UserControl UserControl
        {
            get => _userControl;
            set
            {
                if (_userControl != null) Controls.Remove(_userControl);
                _userControl = value;
                if (value == null) return;
                value.Dock = DockStyle.Fill;
                Controls.Add(value);
                Text = value.Text;
            }
        }

        protected override string GetPersistString() => UUID ?? base.GetPersistString();
    }
}
