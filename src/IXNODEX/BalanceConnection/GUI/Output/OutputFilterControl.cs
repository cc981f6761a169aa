namespace IXNODEX.BalanceConnection.GUI.Output
{
    /// <summary>
    /// Base of the settings controls of the output filters (StabilityFilterSettings,
    /// ValueFilterSettings) that FormOutputFilterProperties shows; they override Title,
    /// ValidateForm and Commit.
    /// </summary>
    public class OutputFilterControl : BCUserControl
    {
    }
}
