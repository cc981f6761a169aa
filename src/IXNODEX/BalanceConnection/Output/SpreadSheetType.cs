namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// The spreadsheet program family that output targets.
    /// </summary>
    public enum SpreadSheetType
    {
        Excel,

        OpenOffice
    }
}
