namespace IXNODEX
{
    /// <summary>
    /// Checks a string that the user typed before a dialog accepts it.
    /// </summary>
    public abstract class InputStringValidator
    {
        public abstract bool Validate(string input);
    }
}
