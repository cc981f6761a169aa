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

        /// <summary>The settings whose device instances and operations the step may name.</summary>
        public UserInstanceConfiguration InstanceConfiguration { get; set; }
    }
}
