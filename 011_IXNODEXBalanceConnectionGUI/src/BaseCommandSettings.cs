namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// The settings panel of one step of a command sequence: it reads and writes the step's arguments.
    /// </summary>
    public class BaseCommandSettings : BCUserControl
    {
        protected BaseCommandSettings(BCCommandSequenceStep step)
        {
            Step = step;
        }

        public BCCommandSequenceStep Step { get; }
    }
}
