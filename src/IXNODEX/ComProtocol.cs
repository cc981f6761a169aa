/*
 * Maps a protocol name to the command that requests a value and to the parser that reads the
 * reply. Every case uses the default balance parser, so the protocols differ only in the request
 * text they send.
 */
namespace IXNODEX
{
    public class ComProtocol<OutputType>
    {

        private string _protocolName;

        public string ProtocolName
        {
            get { return _protocolName; }
            set { _protocolName = value; }
        }

        public IDeviceValueRequester ValueRequester;
        public IDeviceOutputParser<OutputType> OutputParser;


        public string[] ProtocolTypes
        {
            get
            {
                // These names match the cases handled in GetFromType.
                return new string[] { "Standard", "VC10000", "Charder", "EW620", "SartoriusSuszeptometer" };
            }
        }

        public static ComProtocol<OutputType> GetFromType(string comProtocolType)
        {
            var protocol = new ComProtocol<OutputType>();
            // The given name is stored even when it is unknown and falls back to Standard.
            protocol.ProtocolName = comProtocolType;

            switch(comProtocolType)
            {
                case "Charder":
                    protocol.ValueRequester = new DeviceValueRequester_String("S\r\n");
                    protocol.OutputParser = (IDeviceOutputParser<OutputType>)new BalanceOutputParser_Default();
                    break;
                case "SartoriusSuszeptometer":
                    // This command begins with an escape character (0x1B), unlike the other
                    // commands, which are plain text.
                    protocol.ValueRequester = new DeviceValueRequester_String("\x1BP\r\n");
                    protocol.OutputParser = (IDeviceOutputParser<OutputType>)new BalanceOutputParser_Default();
                    break;
                case "VC10000":
                    protocol.ValueRequester = new DeviceValueRequester_String("SI\r\n");
                    protocol.OutputParser = (IDeviceOutputParser<OutputType>)new BalanceOutputParser_Default();
                    break;
                case "EW620":
                    protocol.ValueRequester = new DeviceValueRequester_String("O8\r\n");
                    protocol.OutputParser = (IDeviceOutputParser<OutputType>)new BalanceOutputParser_Default();
                    break;
                case "Standard":
                // Any unrecognised or null name gets the Standard settings of "S\r\n" and the
                // default parser.
                default:
                    protocol.ValueRequester = new DeviceValueRequester_String("S\r\n");
                    protocol.OutputParser = (IDeviceOutputParser<OutputType>)new BalanceOutputParser_Default();
                    break;
            }
            return protocol;
        }
    }
}
