namespace IXNODEX.Com.YModem
{
    /// <summary>
    /// The control bytes of the YModem protocol that YModemFileUploader sends and waits for.
    /// </summary>
    public static class YModemConstants
    {
        public const byte EndOfTransmission = 0x04;
        public const byte ACK = 0x06;
        public const byte NAK = 0x15;
        public const byte CANCEL = 0x18;
    }
}
