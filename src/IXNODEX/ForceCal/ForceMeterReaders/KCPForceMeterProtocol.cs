/*
 * Defines a serial protocol named KCP that uses the shared default serial settings and sends "SI"
 * to request a value.
 */

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    public class KCPForceMeterProtocol : SerialForceMeterProtocol
    {
        public override string Name
        {
            get
            {
                return "KCP";
            }
        }

        public override SerialComPortSettings DefaultSettings
        {
            get
            {
                return SerialComPortSettings.DefaultIXNODEX;
            }
        }

        public KCPForceMeterProtocol()
        {
            // The request string is sent without a line ending, unlike the Standard protocol's
            // default command.
            RequestCommandString = "SI";
        }

        public override ForceOrMVpVValue ParseBuffer(byte[] bytes, out int parsedBytes)
        {
            throw new IXNODEXNotImplementedException();
        }
    }
}
