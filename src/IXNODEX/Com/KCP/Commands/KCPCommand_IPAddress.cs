/*
 * Declares the read and write commands for six device IP address settings. Each setting has a get
 * command and a set command that share two abstract bases and differ only in the command name they
 * pass down. The get base turns the first answer parameter into an IPAddress, but only when the
 * device acknowledges. The set base sends the stored address as one text parameter named
 * "address". Every pair is built with answerStartsWithShortCommandName set to true.
 */
using System.Collections.Generic;
using System.Net;

namespace IXNODEX.Com.KCP.Commands
{
    public abstract class KCP_IPAddress_Get_BaseCommand : KCPReadCommandBase<KCP_IPAddress_Get_BaseCommand.AnswerClass>
    {
        /// <summary>
        /// Passes the command name and the answer-prefix flag through unchanged, so the concrete
        /// subclasses control both values.
        /// </summary>
        public KCP_IPAddress_Get_BaseCommand(string commandName, bool answerStartsWithShortCommandName)
            : base(commandName, startsWithShortCommandName: answerStartsWithShortCommandName)
        {
        }

        /// <summary>
        /// Fills Answer.IPAddress from parameters[0] with IPAddress.Parse, which throws if the text
        /// is not a valid address. A non-Ack status leaves the answer without an address.
        /// </summary>
        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            switch (Answer.Status)
            {
                // Only the Ack case reads a parameter, so an Ack answer must carry at least one
                // parameter.
                case KCPAnswerStatusCodes.Ack:
                    // 0 = Ipv4
                    Answer.IPAddress = IPAddress.Parse(parameters[0]);
                    break;
            }
        }

        /// <summary>
        /// Hides the inherited AnswerClass so that the base's generic Answer has the IPAddress
        /// property.
        /// </summary>
        public new class AnswerClass : KCPCommandBase<AnswerClass>.AnswerBase
        {
            /// <summary>
            /// Stays null unless ParseParameters handled an Ack answer.
            /// </summary>
            public IPAddress IPAddress { get; set; }
        }
    }

    public abstract class KCP_IPAddress_Set_BaseCommand : KCPCommandBaseWithAck
    {
        /// <summary>
        /// Set only in the constructor, so the value sent is fixed once the command is created.
        /// </summary>
        public IPAddress IPAddress { get; private set; }

        public KCP_IPAddress_Set_BaseCommand(string commandName, bool answerStartsWithShortCommandName, IPAddress ip)
            : base(commandName, startsWithShortCommandName: answerStartsWithShortCommandName)
        {
            this.IPAddress = ip;
        }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield return new KCPCommandBaseParameterString("address", IPAddress == null ? "0.0.0.0" : IPAddress.ToString(), false);
        }
    }

    /// <summary>
    /// This class and each class after it bind one command name to a base. The get and set classes
    /// for a name must pass the same string, or the two commands address different settings.
    /// </summary>
    public class KCP_JNEA_Get_Command : KCP_IPAddress_Get_BaseCommand
    {
        public KCP_JNEA_Get_Command()
            : base("JNEA", answerStartsWithShortCommandName: true)
        {
        }
    }

    public class KCP_JNEA_Set_Command : KCP_IPAddress_Set_BaseCommand
    {
        public KCP_JNEA_Set_Command(IPAddress ip)
            : base("JNEA", answerStartsWithShortCommandName: true, ip: ip)
        {
        }
    }

    public class KCP_JNEK_Get_Command : KCP_IPAddress_Get_BaseCommand
    {
        public KCP_JNEK_Get_Command()
            : base("JNEK", answerStartsWithShortCommandName: true)
        {
        }
    }

    public class KCP_JNEK_Set_Command : KCP_IPAddress_Set_BaseCommand
    {
        public KCP_JNEK_Set_Command(IPAddress ip)
            : base("JNEK", answerStartsWithShortCommandName: true, ip: ip)
        {
        }
    }

    public class KCP_JNEG_Get_Command : KCP_IPAddress_Get_BaseCommand
    {
        public KCP_JNEG_Get_Command()
            : base("JNEG", answerStartsWithShortCommandName: true)
        {
        }
    }

    public class KCP_JNEG_Set_Command : KCP_IPAddress_Set_BaseCommand
    {
        public KCP_JNEG_Set_Command(IPAddress ip)
            : base("JNEG", answerStartsWithShortCommandName: true, ip: ip)
        {
        }
    }

    public class KCP_JNWA_Get_Command : KCP_IPAddress_Get_BaseCommand
    {
        public KCP_JNWA_Get_Command()
            : base("JNWA", answerStartsWithShortCommandName: true)
        {
        }
    }

    public class KCP_JNWA_Set_Command : KCP_IPAddress_Set_BaseCommand
    {
        public KCP_JNWA_Set_Command(IPAddress ip)
            : base("JNWA", answerStartsWithShortCommandName: true, ip: ip)
        {
        }
    }

    public class KCP_JNWK_Get_Command : KCP_IPAddress_Get_BaseCommand
    {
        public KCP_JNWK_Get_Command()
            : base("JNWK", answerStartsWithShortCommandName: true)
        {
        }
    }

    public class KCP_JNWK_Set_Command : KCP_IPAddress_Set_BaseCommand
    {
        public KCP_JNWK_Set_Command(IPAddress ip)
            : base("JNWK", answerStartsWithShortCommandName: true, ip: ip)
        {
        }
    }

    public class KCP_JNWG_Get_Command : KCP_IPAddress_Get_BaseCommand
    {
        public KCP_JNWG_Get_Command()
            : base("JNWG", answerStartsWithShortCommandName: true)
        {
        }
    }

    public class KCP_JNWG_Set_Command : KCP_IPAddress_Set_BaseCommand
    {
        public KCP_JNWG_Set_Command(IPAddress ip)
            : base("JNWG", answerStartsWithShortCommandName: true, ip: ip)
        {
        }
    }
}
