/*
 * Types scale output as keystrokes into one remembered window, found again by its process name,
 * window class or title (WindowIdentification). The older kind of the Directed mode of
 * KeyPressSimOutputPort, to which OutputPortMigrator turns it when the settings are loaded.
 */
using System;
using System.Configuration;
using IXNODEX.BalanceConnection.Remote;
using IXNODEX.Com;
using ManagedWinapi.Windows;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class AppPlainOutputPortConfiguration : OutputConfiguration, IPatternOutputPortConfiguration
    {
        private WindowInputSimulator.TypingStyles _typingStyle;
        private string _rememberedProcessName;
        private string _rememberedWindowClass;
        private string _rememberedWindowTitle;
        private bool _formattedOutput = true;
        private OutputPattern _simpleOutputPattern = OutputPattern.IXNODEXDefault;

        public WindowInputSimulator.TypingStyles TypingStyle
        {
            get => _typingStyle;
            set => SetProperty(ref _typingStyle, value, nameof(TypingStyle));
        }

        public string RememberedProcessName
        {
            get { return _rememberedProcessName; }
            set { SetProperty(ref _rememberedProcessName, value, nameof(RememberedProcessName), (o, n) => OnRememberedWindowPropertiesChanged()); }
        }

        public string RememberedWindowClass
        {
            get { return _rememberedWindowClass; }
            set { SetProperty(ref _rememberedWindowClass, value, nameof(RememberedWindowClass), (o, n) => OnRememberedWindowPropertiesChanged()); }
        }

        public string RememberedWindowTitle
        {
            get { return _rememberedWindowTitle; }
            set { SetProperty(ref _rememberedWindowTitle, value, nameof(RememberedWindowTitle), (o, n) => OnRememberedWindowPropertiesChanged()); }
        }

        public bool FormattedOutput
        {
            get => _formattedOutput;
            set => SetProperty(ref _formattedOutput, value, nameof(FormattedOutput));
        }

        public OutputPattern SimpleOutputPattern
        {
            get => _simpleOutputPattern;
            set => SetProperty(ref _simpleOutputPattern, value, "OutputPattern");
        }

        public event EventHandler RememberedWindowPropertiesChanged;

        protected void OnRememberedWindowPropertiesChanged()
        {
            RememberedWindowPropertiesChanged?.Invoke(this, null);
        }
    }

    public class AppPlainOutputPort : OutputPortWithScenarios<AppPlainOutputPortConfiguration>, IRemoteAppOutputPort
    {
        public delegate void CurrentWindowChangedDelegate(IRemoteAppOutputPort sender, SystemWindow oldWindow, SystemWindow newWindow);
        public event CurrentWindowChangedDelegate CurrentWindowChanged;

        private SystemWindow _currentWindow;
        private WindowIdentification _windowIdentification;
        private WindowInputSimulator _inputSimulator = new WindowInputSimulator(WindowInputSimulator.TypingStyles.SimulateUnicode);

        public AppPlainOutputPort()
        {
            FormattedOutput = true;
            SimpleOutputPattern = OutputPattern.IXNODEXDefault;
        }

        public override string Description => Properties.Resources.KeyPressSimulation;

        public bool FormattedOutput { get; set; }

        public OutputPattern SimpleOutputPattern { get; set; }

        public AppPlainOutputPortConfiguration RemoteWindowConfiguration { get; private set; } = new AppPlainOutputPortConfiguration();

        public WindowInputSimulator.TypingStyles TypingStyle => RemoteWindowConfiguration.TypingStyle;

        public SystemWindow CurrentWindow
        {
            get { return _currentWindow; }
            set
            {
                var old = _currentWindow;
                _currentWindow = value;
                if (!Equals(old, value))
                    CurrentWindowChanged?.Invoke(this, old, value);
            }
        }

        /// <summary>A new identification drops the current window and looks for a matching one.</summary>
        public WindowIdentification WindowIdentification
        {
            get { return _windowIdentification; }
            set
            {
                _windowIdentification = value;
                CurrentWindow = null;
                Check();
            }
        }

        /// <summary>
        /// Blank fields count as unset; see KeyPressSimOutputPort, which builds it the same way.
        /// </summary>
        public static WindowIdentification BuildWindowIdentificationFromRemembered(string processName, string windowClass, string title, SystemWindow currentWindow)
        {
            return KeyPressSimOutputPort.BuildWindowIdentificationFromRemembered(processName, windowClass, title, currentWindow);
        }

        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            string data;
            if (FormattedOutput)
            {
                if (!package.IsParsed)
                    return Result.Waiting();
                if (SimpleOutputPattern == null)
                    return Result.Error("Pattern not configured.");
                data = SimpleOutputPattern.ApplyTo(package.Data, true);
            }
            else
            {
                if (package.IsParsed)
                    return Result.Waiting("Parsed data.");
                data = SendKeysEscaper.Instance.escape(package.RawData?.ToEncodedString(), false);
            }
            if (data == null)
                return Result.Success();
            if (BCCoreAssemblyConfiguration.IsDemo) data = "[Demo] " + data;

            var state = Check();
            if (CurrentWindow == null)
                return Result.Error(state?.Message ?? "No matching window found.");
            _inputSimulator.SendToWindow(CurrentWindow, data);
            return Result.Success();
        }

        protected override PortState CheckInternal()
        {
            if (WindowIdentification == null)
                return PortState.Error("No window selected.");
            if (CurrentWindow != null && !WindowsHelper.IsWindowAlive(CurrentWindow.HWnd))
                CurrentWindow = null;
            if (CurrentWindow == null)
                CurrentWindow = WindowIdentification.GetMatchingWindow();
            return CurrentWindow == null ? PortState.Error("No matching window found.") : PortState.OK();
        }

        protected override void WaitTillNonPendingInternal()
        {
            _inputSimulator.WaitTillBufferEmpty();
        }

        protected override Result CloseInternal()
        {
            CurrentWindow = null;
            return Result.Success();
        }

        protected override void InitInternal(AppPlainOutputPortConfiguration cfg)
        {
            base.InitInternal(cfg);
            FormattedOutput = cfg.FormattedOutput;
            SimpleOutputPattern = cfg.SimpleOutputPattern;
            RemoteWindowConfiguration = cfg;
            _inputSimulator = new WindowInputSimulator(cfg.TypingStyle);
            WindowIdentification = BuildWindowIdentificationFromRemembered(cfg.RememberedProcessName, cfg.RememberedWindowClass, cfg.RememberedWindowTitle, CurrentWindow);
        }

        protected override void FillConfigurationInternal(AppPlainOutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.FormattedOutput = FormattedOutput;
            cfg.SimpleOutputPattern = SimpleOutputPattern;
            cfg.TypingStyle = RemoteWindowConfiguration.TypingStyle;
            cfg.RememberedProcessName = RemoteWindowConfiguration.RememberedProcessName;
            cfg.RememberedWindowClass = RemoteWindowConfiguration.RememberedWindowClass;
            cfg.RememberedWindowTitle = RemoteWindowConfiguration.RememberedWindowTitle;
        }
    }
}
