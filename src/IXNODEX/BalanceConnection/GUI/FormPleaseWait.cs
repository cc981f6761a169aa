/*
 * Declares an empty internal class whose only member is a public parameterless constructor.
 */
using System.Windows.Forms;
using log4net;

namespace IXNODEX.BalanceConnection.GUI
{
    class FormPleaseWait
    {
        public FormPleaseWait() { }
    }
}
