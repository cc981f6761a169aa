using System;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Output.Properties;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    public class OutputOnInputPortConfiguration : OutputConfiguration, IPatternOutputPortConfiguration
    {
        private Guid _inputID;
        private bool _formattedOutput;
        private OutputPattern _simpleOutputPattern;

        /// <summary>
        /// The input whose port is sent on; Guid.Empty when none is chosen.
        /// </summary>
        public Guid InputID
        {
            get { return _inputID; }
            set { SetProperty(ref _inputID, value); }
        }

        public bool FormattedOutput
        {
            get { return _formattedOutput; }
            set { SetProperty(ref _formattedOutput, value); }
        }

        public OutputPattern SimpleOutputPattern
        {
            get { return _simpleOutputPattern; }
            set { SetProperty(ref _simpleOutputPattern, value); }
        }
    }

    /// <summary>
    /// Sends each package on the port of an input, e.g. a command to the balance or a line to a
    /// device behind the same cable. With FormattedOutput a parsed package is sent as its pattern
    /// applied to its data, as bytes (keys such as {STX} or {ENTER} become their control bytes);
    /// without, a raw package's bytes are sent as they came. The input is saved by its ID
    /// (InputID); Input is the input itself, set by whoever holds the inputs.
    /// </summary>
    public class OutputOnInputPort : OutputPort<OutputOnInputPortConfiguration>, IPatternOutputPort
    {
        public bool FormattedOutput { get; set; }
        public OutputPattern SimpleOutputPattern { get; set; }

        private IComPortHaver _input;
        private Guid _inputID;

        public OutputOnInputPort()
            : this(OutputPattern.IXNODEXDefault)
        {
        }

        /// <summary>
        /// Formatted output is on when a pattern is given.
        /// </summary>
        public OutputOnInputPort(OutputPattern pattern)
        {
            SimpleOutputPattern = pattern;
            FormattedOutput = pattern != null;
        }

        public IComPortHaver Input
        {
            get { return _input; }
            set
            {
                _input = value;
                if (value != null)
                    _inputID = value.ID;
            }
        }

        public Guid InputID
        {
            get { return _input?.ID ?? _inputID; }
            set
            {
                _inputID = value;
                if (_input != null && _input.ID != value)
                    _input = null;
            }
        }

        public override string Description
        {
            get
            {
                var port = _input?.Port;
                return port == null ? Resources.OutputOnInput : Resources.OutputOnInput + " - " + port.DescriptionShort;
            }
        }

        protected override Result ProcessPackageInternal(PipelinePackage package)
        {
            var port = _input?.Port;
            if (port == null)
                return Result.Error(Resources.NoTargetInputDefined);

            RawData data;
            if (FormattedOutput)
            {
                if (!package.IsParsed)
                    return Result.Waiting();
                if (SimpleOutputPattern == null)
                    return Result.Error("Pattern not configured.");
                data = SimpleOutputPattern.ApplyToBytes(package.Data, EncodingFB);
            }
            else
            {
                if (package.IsParsed)
                    return Result.Waiting("Parsed data.");
                data = package.RawData;
            }

            return data == null ? Result.Success() : port.Send(data);
        }

        protected override Result CloseInternal()
        {
            return Result.Success();
        }

        protected override PortState CheckInternal()
        {
            if (_input?.Port == null)
                return PortState.ConfigurationError(Resources.NoTargetInputDefined);
            return PortState.OK();
        }

        protected override void WaitTillNonPendingInternal()
        {
        }

        protected override void InitInternal(OutputOnInputPortConfiguration cfg)
        {
            InputID = cfg.InputID;
            FormattedOutput = cfg.FormattedOutput;
            SimpleOutputPattern = cfg.SimpleOutputPattern;
        }

        protected override void FillConfigurationInternal(OutputOnInputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.InputID = InputID;
            cfg.FormattedOutput = FormattedOutput;
            cfg.SimpleOutputPattern = SimpleOutputPattern;
        }
    }
}
