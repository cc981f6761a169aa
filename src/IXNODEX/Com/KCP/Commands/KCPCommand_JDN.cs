/*
 * Reads and writes a serial string through the same "JDN" command name. The read command takes the
 * first answer parameter as the serial. The save command sends the stored serial as its only
 * parameter.
 */
using System.Collections.Generic;

namespace IXNODEX.Com.KCP.Commands
{
    public class KCPReadSerialCommand : KCPReadCommandBase<KCPReadSerialCommand.AnswerClass>
    {
        public KCPReadSerialCommand()
            : base("JDN", startsWithShortCommandName: true)
        {
        }

        /// <summary>
        /// Unlike the IP address reader, this does not check Answer.Status, so parameters[0] is
        /// taken whatever status came back.
        /// </summary>
        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            Answer.Serial = (parameters[0]);
        }

        public new class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            public string Serial { get; set; }
        }
    }

    public class KCPSaveSerialCommand : KCPCommandBaseWithAck
    {
        public string Serial { get; set; }

        public KCPSaveSerialCommand(string serial)
            : base("JDN", startsWithShortCommandName: true)
        {
            this.Serial = serial;
        }

        /// <summary>
        /// Yields exactly one parameter named "Serial". Its third argument is true, while the IP
        /// address setter passes false.
        /// </summary>
        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterString("Serial", Serial, true);
        }
    }
}
