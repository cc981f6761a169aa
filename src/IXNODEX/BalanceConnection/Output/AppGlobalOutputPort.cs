/*
 * Types scale output into whichever application currently has focus by simulating keystrokes. In
 * formatted mode, a parsed package is rendered through the output pattern. In raw mode, the
 * unparsed bytes are decoded and escaped for SendKeys. The configuration class stores these two
 * settings, and InitInternal and FillConfigurationInternal copy them between the configuration and
 * the port.
 */
using System;
using System.Configuration;
using IXNODEX;
using IXNODEX.BalanceConnection.Remote;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class AppGlobalOutputConfiguration : OutputConfiguration, IPatternOutputPortConfiguration
    {

        private bool _formattedOutput;
        public bool FormattedOutput
        {
            get { return _formattedOutput; }
            set { SetProperty(ref _formattedOutput, value, "FormattedOutput"); }
        }

        private OutputPattern _outputPattern;
        public OutputPattern SimpleOutputPattern
        {
            get
            {
                return _outputPattern;
            }
            set
            {
                SetProperty(ref _outputPattern, value, "OutputPattern");
            }
        }
    }

    public class AppGlobalOutputPort : OutputPortWithScenarios<AppGlobalOutputConfiguration>
    {
        public bool FormattedOutput { get; set; }

        public OutputPattern Pattern { get; set; }

        private readonly WindowInputSimulator _inputSimulator;

        /// <summary>
        /// Uses the standard pattern, so formatted output is on.
        /// </summary>
        public AppGlobalOutputPort()
            : this(OutputPattern.IXNODEXDefault)
        {
        }

        private bool _disposed = false;
        private SendKeysEscaperRobust _sendKeysEscaper = new SendKeysEscaperRobust();

        public AppGlobalOutputPort(OutputPattern pattern)
        {
            Pattern = pattern;
            // Formatted output is enabled only when a pattern is given; a null pattern means raw
            // pass-through.
            FormattedOutput = pattern != null;
            // This simulator uses the FireAndForget typing style, and WaitTillNonPendingInternal
            // waits on its buffer.
            _inputSimulator = new WindowInputSimulator(WindowInputSimulator.TypingStyles.FireAndForget);
        }

        public override string Description
        {
            get { return Properties.Resources.TastensimulationGlobal; }
        }

        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns at once without calling the base again.
            if (_disposed)
                return;

            try
            {
                if (disposing)
                {
                }

                // set state to dispsoed before releasing child ressources that use
                // this object transitively somehow...
                _disposed = true;
            }
            finally
            {
                // The finally block makes sure the base class is disposed even if the code above
                // throws.
                base.Dispose(disposing);
            }
        }

        protected override Result CloseInternal()
        {
            return Result.Success();
        }

        protected override PortState CheckInternal()
        {
            return PortState.OK();
        }

        protected override void WaitTillNonPendingInternal()
        {
            _inputSimulator.WaitTillBufferEmpty();
        }

        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            string str;
            if (FormattedOutput)
            {
                // Formatted mode only handles parsed packages; unparsed ones get Waiting.
                if (!package.IsParsed)
                    return Result.Waiting();

                if (Pattern == null)
                    return Result.Error("Pattern not configured.");
             
                str = Pattern.ApplyTo(package.Data, true);
            }
            else
            {
                // Raw mode is the reverse: parsed packages are answered with Waiting, and only raw
                // data is typed.
                if (package.IsParsed)
                    return Result.Waiting("Parsed data.");

                // The null-conditional operator means a package without RawData gives a null
                // string.
                var pureOut = package.RawData?.ToEncodedString(null);
                // SendKeys gives + ^ % ~ and braces and parentheses special meaning, so unescaped
                // they would act as modifiers or key codes instead of being typed.
                str = SendKeysEscaper.Instance.escape(pureOut);                
            }

            // A null string types nothing but still reports Success.
            if (str != null)
                _inputSimulator.SendToCurrent(str);

            return Result.Success();
        }

        protected override void InitInternal(AppGlobalOutputConfiguration cfg)
        {
            base.InitInternal(cfg);
            Pattern = cfg.SimpleOutputPattern;
            FormattedOutput = cfg.FormattedOutput;
        }

        protected override void FillConfigurationInternal(AppGlobalOutputConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.SimpleOutputPattern = Pattern;
            cfg.FormattedOutput = FormattedOutput;
        }
    }
}
