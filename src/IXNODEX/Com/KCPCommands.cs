/*
 * Intermediate KCP command bases: read commands send no parameters, acknowledge-only commands
 * expect nothing after the status code, and set commands build on the read base.
 */
using IXNODEX.Core.Extensions;
using System.Collections.Generic;

namespace IXNODEX.Com
{
    public abstract class KCPReadCommandBase<AnswerType> : KCPCommandBase<AnswerType>
        where AnswerType : KCPCommandBase<AnswerType>.AnswerBase, IKCPCmdAnswer
    {
        public KCPReadCommandBase(string shortCommand, bool answerStartsWithShortCommandName, string longCommand)
            : base(shortCommand, answerStartsWithShortCommandName, longCommand)
        { }

        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // Any subclass that needs parameters must override this.
            yield break; //empty set - read commands do not accept parameters
        }
    }

    public abstract class KCPCommandBaseWithAck : KCPCommandBase<KCPCommandBaseWithAck.AnswerClass>
    {
        public KCPCommandBaseWithAck(string shortCommand, bool answerStartsWithShortCommandName, string longCommand)
            : base(shortCommand, answerStartsWithShortCommandName, longCommand)
        { }


        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            // BuildAnswerInternal has already stored the status; storing it again gives the same
            // value.
            ParseSaveStatusCode(statusCode);

            // Extra answer words are only logged, not treated as an error.
            if (parameters.Length != 0)
                _logger.Warn("WithAck command has additional answer parameters:" + parameters.ToCommaSeparatedList(false));
        }

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(KCPCommandBaseWithAck));

        public class AnswerClass : AnswerBase
        {
        }
    }

    /// <summary>
    /// Inherits the empty parameter list, so a set command has to override GetParametersInternal to
    /// send its value.
    /// </summary>
    public abstract class KCPSetCommandBase<AnswerType> : KCPReadCommandBase<AnswerType>
        where AnswerType : KCPCommandBase<AnswerType>.AnswerBase, IKCPCmdAnswer
    {
        public KCPSetCommandBase(string shortCommand, bool answerStartsWithShortCommandName, string longCommand)
            : base(shortCommand, answerStartsWithShortCommandName, longCommand)
        { }
    }
}
