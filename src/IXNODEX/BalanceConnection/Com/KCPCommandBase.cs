/*
 * Defines the command objects of a line-based balance protocol. Each command carries its short and
 * long names, the bytes its answer line must start with, timeout and retry settings, and a list of
 * typed parameters. A renderer reads the names and GetParameters to build the request, then passes
 * each answer's status code and remaining tokens to BuildAnswer. The generic layer creates the
 * typed answer object lazily, stores the parsed status first and then lets the subclass parse its
 * parameters, keeping the same answer object while a reply needs more lines.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXNODEX.BalanceConnection.Com
{
    public abstract class KCPCommandBase : IKCPCmd
    {
        public virtual IKCPCmdAnswer Answer { get; protected set; }

        public virtual string ShortCommand { get; protected set; }

        /// <summary>
        /// Null means an answer line is accepted whatever it starts with; otherwise the renderer
        /// rejects lines that do not begin with these bytes.
        /// </summary>
        public virtual byte[] AnswerASCIIStartBytes { get; protected set; }

        public virtual string LongCommand { get; protected set; }

        public virtual int MaxRetryCount { get; protected set; }

        public virtual TimeSpan RetryInterval { get; protected set; }

        public virtual TimeSpan Timeout { get; protected set; }

        /// <summary>
        /// Both constructors set Timeout to this 10-second value, while MaxRetryCount and
        /// RetryInterval stay at their defaults of 0 and TimeSpan.Zero unless a subclass sets them.
        /// </summary>
        public static readonly TimeSpan KCPDefaultTimeout = TimeSpan.FromSeconds(10.0);

        protected abstract IEnumerable<KCPCommandBaseParameter> GetParametersInternal();

        /// <summary>
        /// Copies the subclass's sequence into a new list on every call, so callers can count or
        /// index it and changes to the list do not reach the command.
        /// </summary>
        public IList<KCPCommandBaseParameter> GetParameters()
        {
            var first = new List<KCPCommandBaseParameter>();
            first.AddRange(GetParametersInternal());

            return first;
        }

        /// <summary>
        /// When the flag is set, the ASCII bytes of shortCommand become the expected answer prefix,
        /// e.g. "S" gives { 83 }; otherwise the prefix is null and any line is accepted.
        /// </summary>
        public KCPCommandBase(string shortCommand, bool answerStartsWithShortCommandName, string longCommand)
            : this(shortCommand, answerStartsWithShortCommandName ? Encoding.ASCII.GetBytes(shortCommand) : null, longCommand)
        {
        }

        public KCPCommandBase(string shortCommand, byte[] answerASCIIStartBytes, string longCommand)
        {
            ShortCommand = shortCommand;
            AnswerASCIIStartBytes = answerASCIIStartBytes;
            LongCommand = longCommand;
            Timeout = KCPDefaultTimeout;
        }

        public KCPCmdAnswerStatus BuildAnswer(string statusCode, string[] parameters)
        {
            return this.BuildAnswerInternal(statusCode, parameters);
        }

        protected abstract KCPCmdAnswerStatus BuildAnswerInternal(string statusCode, string[] parameters);

        public override string ToString()
        {
            // The long name wins when present, matching how the renderer chooses the command head,
            // and any parameters are appended in parentheses, e.g. Name(a=1, b='x').
            var s = this.LongCommand ?? this.ShortCommand;
            var ps = this.GetParameters();
            if (ps.Any())
                s += "(" + ps.ToCommaSeparatedList(p => p.ToString(), false) + ")";
            return s;
        }
    }

    public abstract class KCPCommandBase<AnswerType> : KCPCommandBase where AnswerType : KCPCommandBase<AnswerType>.AnswerBase, IKCPCmdAnswer
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(KCPCommandBase));

        public abstract class AnswerBase : IKCPCmdAnswer
        {
            public IKCPCmd Command { get; set; }
            public KCPAnswerStatusCodes Status { get; set; }
            public bool RequiresAnotherLine { get; set; }

            public bool IsSuccess
            {
                get
                {
                    return Status == KCPAnswerStatusCodes.Ack;
                }
            }
        }

        /// <summary>
        /// Uses the same storage as the base Answer and casts it, so a value of another type placed
        /// there by the base class would fail here with an InvalidCastException.
        /// </summary>
        public new virtual AnswerType Answer
        {
            get
            {
                return (AnswerType)base.Answer;
            }
            set
            {
                base.Answer = value;
            }
        }

        public KCPCommandBase(string shortCommand, bool answerStartsWithShortCommandName, string longCommand) : base(shortCommand, answerStartsWithShortCommandName, longCommand)
        {
        }

        protected abstract void ParseParameters(string statusCode, string[] parameters);

        protected override KCPCmdAnswerStatus BuildAnswerInternal(string statusCode, string[] parameters)
        {
            // The answer is created only for the first line; later lines of a multi-line reply
            // reuse it so parsed values accumulate in one object. Activator needs a public
            // parameterless constructor on AnswerType, which the generic constraint does not
            // enforce.
            if (Answer == null)
            {
                Answer = Activator.CreateInstance<AnswerType>();
                Answer.Command = this;
            }

            // The status is stored before the parameters are parsed so ParseParameters can read
            // Answer.Status.
            ParseSaveStatusCode(statusCode);
            ParseParameters(statusCode, parameters);

            return Answer.RequiresAnotherLine ? KCPCmdAnswerStatus.RequiresAnotherLine : KCPCmdAnswerStatus.Error - KCPCmdAnswerStatus.Error;
        }

        protected virtual void ParseSaveStatusCode(string statusCode)
        {
            Answer.Status = ParseStatusCode(statusCode);
        }

        /// <summary>
        /// Maps "A" to Ack, "I" to Invalid and "B" to B; any other code, null included, is logged
        /// with the command name and becomes Unknown.
        /// </summary>
        protected KCPAnswerStatusCodes ParseStatusCode(string statusCode)
        {
            switch (statusCode)
            {
                case "A":
                    return KCPAnswerStatusCodes.Ack;
                case "I":
                    return KCPAnswerStatusCodes.Invalid;
                case "B":
                    return KCPAnswerStatusCodes.B;
                default:
                    _logger.Error(ShortCommand + ": Unknown KCP status code: " + statusCode);
                    return KCPAnswerStatusCodes.Unknown;
            }
        }
    }

    public class KCPCommandBaseParameterString : KCPCommandBaseParameter
    {
        public string Value { get; set; }
        public bool Quoted { get; set; }

        public KCPCommandBaseParameterString(string name, string value, bool quoted)
            : base(name)
        {
            Value = value;
            Quoted = quoted;
        }

        public override string ToString()
        {
            // Always shows single quotes for logging, whatever Quoted says; only the renderer
            // honours Quoted.
            return Name + "='" + Value + "'";
        }
    }
    public class KCPCommandBaseParameterInt : KCPCommandBaseParameter
    {
        public int Value { get; set; }

        public KCPCommandBaseParameterInt(string name, int value)
            : base(name)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
    public class KCPCommandBaseParameterBool01 : KCPCommandBaseParameter
    {
        public bool Value { get; set; }

        public KCPCommandBaseParameterBool01(string name, bool value)
            : base(name)
        {
            Value = value;
        }

        public override string ToString()
        {
            // Logs True or False, while the renderer sends the value as 1 or 0.
            return Name + "=" + Value;
        }
    }
    public class KCPCommandBaseParameterDouble : KCPCommandBaseParameter
    {
        public double Value { get; set; }

        public KCPCommandBaseParameterDouble(string name, double value)
            : base(name)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
    public class KCPCommandBaseParameterUnit : KCPCommandBaseParameterString
    {
        /// <summary>
        /// Sends the unit's AsString text as a string parameter, unquoted by default.
        /// </summary>
        public KCPCommandBaseParameterUnit(string name, WeightUnit unit, bool quoted = false)
            : base(name, unit.AsString, quoted)
        {
        }
    }

    public abstract class KCPReadCommandBase<AnswerType> : KCPCommandBase<AnswerType> where AnswerType : KCPCommandBase<AnswerType>.AnswerBase, IKCPCmdAnswer
    {
        public KCPReadCommandBase(string shortCommand, bool answerStartsWithShortCommandName, string longCommand = null) : base(shortCommand, answerStartsWithShortCommandName, longCommand)
        {
        }

        /// <summary>
        /// Read commands send no parameters, so the request is just the command name and line end.
        /// </summary>
        protected override IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield break;
        }
    }

    public abstract class KCPCommandBaseWithAck : KCPCommandBase<KCPCommandBaseWithAck.AnswerClass>
    {
        /// <summary>
        /// Adds nothing to AnswerBase, so success is known from Status alone through IsSuccess.
        /// </summary>
        public class AnswerClass : KCPCommandBase<KCPCommandBaseWithAck.AnswerClass>.AnswerBase
        {
        }

        public KCPCommandBaseWithAck(string shortCommand, bool answerStartsWithShortCommandName, string longCommand = null) : base(shortCommand, answerStartsWithShortCommandName, longCommand)
        {
        }

        protected override void ParseParameters(string statusCode, string[] parameters)
        {
            ParseSaveStatusCode(statusCode);

            // Acknowledge-only answers should carry no tokens after the status, so extra ones are
            // logged but otherwise ignored.
            if (parameters.Length != 0)
                _logger.Warn("WithAck command has additional answer parameters:" + parameters.ToCommaSeparatedList(false));
        }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(KCPCommandBaseWithAck));
    }

    /// <summary>
    /// Inherits the empty parameter list of read commands unless a subclass overrides
    /// GetParametersInternal.
    /// </summary>
    public abstract class KCPSetCommandBase<AnswerType> : KCPReadCommandBase<AnswerType> where AnswerType : KCPCommandBase<AnswerType>.AnswerBase, IKCPCmdAnswer
    {
        public KCPSetCommandBase(string shortCommand, bool answerStartsWithShortCommandName, string longCommand) : base(shortCommand, answerStartsWithShortCommandName, longCommand)
        {
        }
    }


}
