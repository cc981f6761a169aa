using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.CustomControls
{
    /// <summary>
    /// The colour dialog the shape settings open (BarCodeShapesControl): the framework's own,
    /// which shows the system's language.
    /// </summary>
    public class LocalizedColorDialog : ColorDialog
    {
    }
}
