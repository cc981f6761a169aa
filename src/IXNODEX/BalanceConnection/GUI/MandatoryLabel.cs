using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// The label of a field that must be filled: its text ends with an asterisk.
    /// </summary>
    public class MandatoryLabel : Label
    {
        public override string Text
        {
            get => base.Text;
            set => base.Text = value == null || value.EndsWith("*") ? value : value + " *";
        }
    }
}
