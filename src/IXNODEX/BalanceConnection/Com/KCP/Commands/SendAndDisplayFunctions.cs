/*
 * Four acknowledged commands: SX, SIR, SAD and SADR. Each exposes its name as a public constant
 * and passes false for answerStartsWithShortCommandName. SX never sends parameters. SIR, SAD and
 * SADR send one int parameter, "timeBetween", only when TimeBetweenSends is set, and send none
 * when it is null.
 */
namespace IXNODEX.BalanceConnection.Com.KCP.Commands
{
    public class KCP_SX_Command : KCPCommandBaseWithAck
    {
        /// <summary>
        /// A public constant, so the name can be used without creating an instance.
        /// </summary>
        public const string CommandName = "SX";
        public KCP_SX_Command() : base(CommandName, false)
        { }

        protected override System.Collections.Generic.IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            yield break;
        }
    }

    public class KCP_SIR_Command : KCPCommandBaseWithAck
    {
        public const string CommandName = "SIR";

        public System.TimeSpan? TimeBetweenSends { get; set; }

        public KCP_SIR_Command()
            : base(CommandName, false)
        { }

        protected override System.Collections.Generic.IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            if (this.TimeBetweenSends != null)
                yield return new KCPCommandBaseParameterInt("timeBetween", (int)TimeBetweenSends.Value.TotalMilliseconds);
        }
    }

    public class KCP_SAD_Command : KCPCommandBaseWithAck
    {
        public const string CommandName = "SAD";

        public System.TimeSpan? TimeBetweenSends { get; set; }

        public KCP_SAD_Command()
            : base(CommandName, false)
        { }

        protected override System.Collections.Generic.IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // Same rule as SIR: no parameter is sent while TimeBetweenSends is null.
            if (this.TimeBetweenSends != null)
                yield return new KCPCommandBaseParameterInt("timeBetween", (int)TimeBetweenSends.Value.TotalMilliseconds);
        }
    }

    public class KCP_SADR_Command : KCPCommandBaseWithAck
    {
        public const string CommandName = "SADR";

        public System.TimeSpan? TimeBetweenSends { get; set; }

        public KCP_SADR_Command()
            : base(CommandName, false)
        { }

        protected override System.Collections.Generic.IEnumerable<KCPCommandBaseParameter> GetParametersInternal()
        {
            // Same rule as SIR and SAD. The value is truncated to whole milliseconds before it is
            // sent.
            if (this.TimeBetweenSends != null)
                yield return new KCPCommandBaseParameterInt("timeBetween", (int)TimeBetweenSends.Value.TotalMilliseconds);
        }
    }
}
