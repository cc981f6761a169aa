/*
 * Chooses whether an argument comes from a value pattern or from the user.
 */
namespace IXNODEX.BalanceConnection
{
    public enum DeviceOperationArgumentSpecModes
    {
        ValuePattern = 0,
        AskUser = 1,
    }
}
