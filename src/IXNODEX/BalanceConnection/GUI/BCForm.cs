using IXNODEX.GUI;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// Base of the program's own windows.
    /// </summary>
    public class BCForm : IXNODEXForm
    {
    }
}
