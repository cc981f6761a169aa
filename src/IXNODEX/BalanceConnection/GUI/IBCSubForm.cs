namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// Marks a settings control that is shown inside another screen, such as the settings of one
    /// output or filter inside the output properties.
    /// </summary>
    public interface IBCSubForm
    {
    }
}
