/*
 * Generic serial protocol that uses the shared default port settings; its request command defaults
 * to "S" followed by carriage return and line feed.
 */
using log4net;
using System.Text;

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    public class StandardForceMeterProtocol : SerialForceMeterProtocol
    {
        public override string Name
        {
            get
            {
                return "Standard";
            }
        }

        public override SerialComPortSettings DefaultSettings
        {
            get
            {
                return SerialComPortSettings.DefaultIXNODEX;
            }
        }

        /// <summary>
        /// The parameterless constructor delegates so that the default request carries its own CR
        /// LF terminator.
        /// </summary>
        public StandardForceMeterProtocol() : this("S\r\n")
        { }

        /// <summary>
        /// Lets a caller supply any other request string; it is used exactly as given, so it must
        /// contain any terminator the device needs.
        /// </summary>
        public StandardForceMeterProtocol(string requestCommand)
        {
            RequestCommandString = requestCommand;
        }

        public override ForceOrMVpVValue ParseBuffer(byte[] bytes, out int parsedBytes)
        {
            string s = System.Text.Encoding.ASCII.GetString(bytes);
            s = s.EnsureCarriageReturn(emptyIfNull: true).RemoveCarriageReturn();

            throw new IXNODEXNotImplementedException();
        }
    }
}
