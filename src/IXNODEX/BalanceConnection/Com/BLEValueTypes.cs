/*
 * Lists four kinds of BLE value: services, read and write characteristics, and other settings.
 */
namespace IXNODEX.BalanceConnection.Com
{
    public enum BLEValueTypes
    {
        Services,
        ReadChars,
        WriteChars,
        NonAdvancedsettings
    }
}
