/*
 * Base classes for KCP commands. A command carries its short and optional long name, the bytes its
 * answer line must start with, and a 10 second default timeout, and it lists its parameters for
 * the renderer. The generic subclass creates a typed answer object on the first answer line,
 * stores the parsed status, lets the concrete command parse the remaining words, and reports
 * whether another data line is expected; later lines reuse the same answer object.
 */
using IXNODEX.Core.Diagnostic;
using IXNODEX.Core.Extensions;
using IXNODEX.Core.Units;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace IXNODEX.Com
{
    public abstract class KCPCommandBase : IKCPCmd
    {
        #region IKCPCmd implementation

        public virtual IKCPCmdAnswer Answer { get; protected set; }
        public virtual string ShortCommand { get; protected set; }
        public virtual byte[] AnswerASCIIStartBytes { get; protected set; }
        public virtual string LongCommand { get; protected set; }
        /// <summary>
        /// Neither MaxRetryCount nor RetryInterval is set in this class, so they stay 0 and zero
        /// unless a subclass assigns them.
        /// </summary>
        public virtual int MaxRetryCount { get; protected set; }
        public virtual TimeSpan RetryInterval { get; protected set; }
        public virtual TimeSpan Timeout { get; protected set; }

        public static readonly TimeSpan KCPDefaultTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Returns a new list on each call, so callers may change it without touching the command.
        /// </summary>
        public IList<KCPCommandBaseParameter> GetParameters()
        {
            var l = new List<KCPCommandBaseParameter>();
            l.AddRange(GetParametersInternal());
            return l;
        }

        protected abstract IEnumerable<KCPCommandBaseParameter> GetParametersInternal();

        #endregion

        #region abstract members

        protected abstract KCPCmdAnswerStatus BuildAnswerInternal(string statusCode, string[] parameters);

        #endregion

        #region ctor

        /// <summary>
        /// When the flag is set, the expected answer prefix is the ASCII bytes of the short name;
        /// otherwise no prefix is checked.
        /// </summary>
        public KCPCommandBase(string shortCommand, bool answerStartsWithShortCommandName, string longCommand)
            : this(shortCommand, answerStartsWithShortCommandName ? Encoding.ASCII.GetBytes(shortCommand) : null, longCommand)
        { }

        public KCPCommandBase(string shortCommand, byte[] answerASCIIStartBytes, string longCommand)
        {
            ShortCommand = shortCommand;
            AnswerASCIIStartBytes = answerASCIIStartBytes;
            LongCommand = longCommand;
            Timeout = KCPDefaultTimeout;
        }

        #endregion

        #region to be overwritten

        public KCPCmdAnswerStatus BuildAnswer(string statusCode, string[] parameters)
        {
            return BuildAnswerInternal(statusCode, parameters);
        }

        #endregion

        /// <summary>
        /// Example: with no long name, short name "SI" and no parameters this prints "SI"; with
        /// parameters, their ToString texts follow the name in parentheses.
        /// </summary>
        public override string ToString()
        {
            string str = LongCommand ?? ShortCommand;
            var parameters = GetParameters();
            if (parameters.Any())
                str += @"(" + parameters.ToCommaSeparatedList(p => p.ToString()) + @")";
            return str;
        }


    }

    public abstract class KCPCommandBase<AnswerType> : KCPCommandBase
        where AnswerType : KCPCommandBase<AnswerType>.AnswerBase, IKCPCmdAnswer
    {
        /// <summary>
        /// Hides the base Answer with the typed one; both read and write the same stored value, and
        /// the getter's cast fails if an answer of another type was stored there.
        /// </summary>
        new public virtual AnswerType Answer
        {
            get { return (AnswerType)base.Answer; }
            set { base.Answer = value; }
        }

        public abstract class AnswerBase : IKCPCmdAnswer
        {
            public IKCPCmd Command { get; set; }
            public KCPAnswerStatusCodes Status { get; set; }
            public bool RequiresAnotherLine { get; set; }

            public bool IsSuccess
            {
                get
                {
                    // Only the Ack status counts as success.
                    return Status == KCPAnswerStatusCodes.Ack;
                }
            }
        }

        public KCPCommandBase(string shortCommand, bool answerStartsWithShortCommandName, string longCommand)
            : base(shortCommand, answerStartsWithShortCommandName, longCommand)
        { }

        protected override KCPCmdAnswerStatus BuildAnswerInternal(string statusCode, string[] parameters)
        {
            // The answer is created only when absent, so later lines of a multi-line answer update
            // the same object; AnswerType needs a public parameterless constructor for Activator.
            if (Answer == null)
            {
                Answer = Activator.CreateInstance<AnswerType>();
                Answer.Command = this;
            }
            ParseSaveStatusCode(statusCode);

            ParseParameters(statusCode, parameters);
            // The returned status depends only on RequiresAnotherLine, not on the parsed status
            // code, so an Invalid answer still yields OK; the device status is found
            // in Answer.Status.
            return Answer.RequiresAnotherLine ? KCPCmdAnswerStatus.RequiresAnotherLine : KCPCmdAnswerStatus.OK;
        }

        protected abstract void ParseParameters(string statusCode, string[] parameters);

        protected virtual void ParseSaveStatusCode(string statusCode)
        {
            Answer.Status = ParseStatusCode(statusCode);
        }

        protected KCPAnswerStatusCodes ParseStatusCode(string statusCode)
        {
            // Maps the single-letter codes; anything else, including null or lower case, is logged
            // and becomes Unknown.
            switch (statusCode)
            {
                case "A":
                    return KCPAnswerStatusCodes.Ack;
                case "I":
                    return KCPAnswerStatusCodes.Invalid;
                case "B":
                    return KCPAnswerStatusCodes.Busy;
                default:
                    _logger.Error(this.ShortCommand + ": Unknown KCP status code: " + statusCode);
                    return KCPAnswerStatusCodes.Unknown;
            }
        }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(KCPCommandBase));
    }

}
