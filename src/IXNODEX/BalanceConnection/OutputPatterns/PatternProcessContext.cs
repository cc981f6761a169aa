/*
 * Switches carried through pattern processing; each of the three flags starts false.
 */
namespace IXNODEX.BalanceConnection.OutputPatterns
{
    public class PatternProcessContext
    {
        public bool DecimalPointToggle { get; set; } = false;

        public bool DisableKeyPresses { get; set; } = false;

        public bool ShowMissingVariables { get; set; } = false;
    }
}
