namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// A part of a screen that checks its input before the screen is saved, and then takes it over.
    /// </summary>
    public interface IValidatableIXNODEXForm
    {
        bool ValidateForm();
        void Commit();
    }
}
