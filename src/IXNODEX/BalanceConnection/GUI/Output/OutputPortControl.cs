namespace IXNODEX.BalanceConnection.GUI.Output
{
    /// <summary>
    /// Base of the settings controls of the output ports that FormOutputProperties shows; they
    /// override Title, ValidateForm and Commit.
    /// </summary>
    public class OutputPortControl : BCUserControl
    {
    }
}
