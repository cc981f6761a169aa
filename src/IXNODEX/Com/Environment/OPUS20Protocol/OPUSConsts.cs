/*
 * Names the status codes, value data type codes and CRC start values used by the OPUS20 protocol
 * code.
 */
namespace IXNODEX.Com.Environment.OPUS20Protocol
{
    /// <summary>
    /// Codes group by upper nibble: 0x1x concern the request itself, 0x2x reading, writing,
    /// addressing and busy, 0x81/0x82 CRC and timeout.
    /// </summary>
    public enum OpusStatus
    {
        OK = 0x00,

        UnknownCommand = 0x10,
        InvalidParameter = 0x11,
        InvalidHeader = 0x12,
        InvalidCommandVersion = 0x13,
        InvalidPassword = 0x14,

        ReadError = 0x20,
        WroteError = 0x21,
        TooLong = 0x22,
        InvalidAddress = 0x23,
        InvalidChannel = 0x24,
        InvalidCommand = 0x25,

        Busy = 0x28,

        CrcError = 0x81,

        TimeoutError = 0x82,

        Unknown = 0xFF,
    }

    /// <summary>
    /// Codes run 0x10 to 0x17: four integer widths, each unsigned then signed, then float and
    /// double.
    /// </summary>
    public enum OpusDataTypes
    {
        U8       = 0x10,
        S8       = 0x11,
        U16      = 0x12,
        S16      = 0x13,
        U32      = 0x14,
        S32      = 0x15,
        Float    = 0x16,
        Double   = 0x17,
    }

    public enum InitialCrcValue
    {
        Zeros     = 0x0000,
        NonZero1  = 0xFFFF,
        NonZero2  = 0x1D0F,
    }
}
