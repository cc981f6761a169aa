using System.Windows.Forms;

namespace IXNODEX.GUI
{
    /// <summary>
    /// Base of the program's windows: the user controls on it ask it how to talk to the user.
    /// </summary>
    public class IXNODEXForm : Form
    {
        private IUserInteraction _userInteraction;

        public IUserInteraction UserInteraction
        {
            get => _userInteraction ?? MessageBoxDisplay.Instance;
            set => _userInteraction = value;
        }
    }
}
