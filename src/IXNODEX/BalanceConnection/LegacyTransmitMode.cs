/*
 * Declares two legacy transmit modes; TRANSMIT_KEYBOARD, declared first, is the default value 0.
 */
namespace IXNODEX.BalanceConnection
{
    public enum LegacyTransmitMode
    {
        TRANSMIT_KEYBOARD,
        TRANSMIT_TIMER
    }
}
