namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// (Changed in 174d)
    /// Types of targetFiedls for an InputEventTarget
    /// </summary>
    public enum TargetFileTypesOLD
    {
        None,
        Formatted,
    }

    /// <summary>
    /// (Changed in 174d)
    /// Types of targetFiedls for an InputEventTarget
    /// </summary>
    public enum TargetApplicationTypesOLD
    {
        None,
        ActiveWindow,
        ChosenApplicationIfInForeground,
        ChosenApplicationKeepInForeground,
        TODOChosenApplicationInBackground,
        TODOFieldsInApplication,
        TODOExcel,
        TODOAccess,
        TODO_OPC,
    }

    public enum TargetLANTypesOLD
    {
        None,
        TCPListening,
        TCPConnecting,
        UDPListening
    }

    public enum TargetRS232TypesOLD
    {
        None,
        SendFormatted,
    }
}
