using System.Collections.Generic;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// Raised by a screen that wants a control shown in a window of its own; the main window shows
    /// each control in a FormUserControlHost.
    /// </summary>
    public class WantToOpenWindowEvent : IDomainEvent
    {
        public DomainEventPriorities Priority => DomainEventPriorities.Normal;

        public Control SourceControl { get; set; }

        /// <summary>
        /// What the window is about, such as an input or a port.
        /// </summary>
        public object TargetObject { get; set; }

        public List<IXNODEXUserControlDockable> UserControls { get; } = new List<IXNODEXUserControlDockable>();

        public IXNODEXUserControlDockable UserControl
        {
            get => UserControls.Count > 0 ? UserControls[0] : null;
            set
            {
                UserControls.Clear();
                UserControls.Add(value);
            }
        }
    }
}
