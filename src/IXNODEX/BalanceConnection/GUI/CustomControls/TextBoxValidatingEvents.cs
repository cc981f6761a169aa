using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.CustomControls
{
    /// <summary>
    /// Key press handlers that keep a text box to the characters its value may hold.
    /// </summary>
    public static class TextBoxValidatingEvents
    {
        /// <summary>
        /// Lets only digits and control keys (backspace, copy, paste…) through.
        /// </summary>
        public static void TextBox_KeyPress_For_Integer(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                e.Handled = true;
        }
    }
}
