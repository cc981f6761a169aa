/*
 * Lists YModem reply states; values 0 to 3 are indices, not protocol control bytes.
 */
namespace IXNODEX.Com.YModem
{
    public enum YModemStatus : int
    {
        WAIT = 0,
        ACK = 1,
        NAK = 2,
        CAN = 3,
    }
}
