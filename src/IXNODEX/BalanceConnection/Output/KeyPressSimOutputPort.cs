using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using IXNODEX.BalanceConnection.Remote;
using ManagedWinapi.Windows;
using IXNODEX.Com;
using log4net;
using Result = IXNODEX.Result;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Types weighing results as keystrokes, either into the foreground window (Global) or into one
    /// remembered window (Directed). Text is queued and sent by a single background worker, so a
    /// slow target does not block the pipeline.
    /// </summary>
    public class KeyPressSimOutputPort : OutputPortWithScenarios<KeyPressSimOutputPortConfiguration>, IRemoteAppOutputPort
    {
        #region RemoteAppConfig
        private SystemWindow _currentWindow;

        public SystemWindow CurrentWindow
        {
            get
            {
                return _currentWindow;
            }
            set
            {
                _currentWindow = value;
            }
        }

        /// <summary>
        /// Assigning a new simulator disposes the old one first, so only one simulator holds input
        /// resources at a time.
        /// </summary>
        private WindowInputSimulator InputSimulator
        {
            get {
                return _inputSimulator;
            }

            set
            {
                if (_inputSimulator != null)
                    _inputSimulator.Dispose();

                _inputSimulator = value;
            }
        }

        private AppPlainOutputPortConfiguration _remoteWindowConfiguration;

        /// <summary>
        /// The getter never returns null, but a fallback instance is fresh on every read and is not
        /// wired to the change handlers, so edits to it are lost.
        /// </summary>
        public AppPlainOutputPortConfiguration RemoteWindowConfiguration
        {
            get
            {
                return _remoteWindowConfiguration ?? (new AppPlainOutputPortConfiguration());
            }
            // Unhooks the handlers from the old configuration before hooking the new one, so a
            // replaced configuration no longer rebuilds the window identification.
            private set
            {
                if (_remoteWindowConfiguration != null)
                {
                    _remoteWindowConfiguration.PropertyChanged -= Configuration_SettingsChanged;
                    _remoteWindowConfiguration.RememberedWindowPropertiesChanged -= Configuration_RememberedWindowPropertiesChanged;
                }
                _remoteWindowConfiguration = value;
                if (_remoteWindowConfiguration != null)
                {
                    _remoteWindowConfiguration.PropertyChanged += Configuration_SettingsChanged;
                    _remoteWindowConfiguration.RememberedWindowPropertiesChanged += Configuration_RememberedWindowPropertiesChanged;
                }
            }
        }
        private bool _formattedOutput;

        public bool FormattedOutput
        {
            get { return _formattedOutput; }
            set { SetProperty(ref _formattedOutput, value, "FormattedOutput"); }
        }

        private OutputPattern _simpleOutputPattern;

        public OutputPattern SimpleOutputPattern
        {
            get { return _simpleOutputPattern; }
            set
            {
                SetProperty(ref _simpleOutputPattern, value, "SimpleOutputPattern");
            }
        }

        /// <summary>
        /// Any change to the remembered process, class or title rebuilds the identification, which
        /// also drops the current window and re-runs Check.
        /// </summary>
        private void Configuration_RememberedWindowPropertiesChanged(object sender, EventArgs e)
        {
            WindowIdentification = BuildWindowIdentificationFromRemembered(RemoteWindowConfiguration);
        }

        private void Configuration_SettingsChanged(object sender, string propertyName, object oldValue, object newValue)
        {
        }

        private WindowIdentification _windowIdentification;

        public WindowIdentification WindowIdentification
        {
            get { return _windowIdentification; }
            // The cached window is cleared so that Check looks up a window matching the new
            // identification instead of keeping the old one.
            set
            {
                _windowIdentification = value;
                CurrentWindow = null;
                Check(); // triggers connecting
            }
        }

        public WindowInputSimulator.TypingStyles TypingStyle
        {
            get
            {
                return RemoteWindowConfiguration?.TypingStyle ?? WindowInputSimulator.TypingStyles.SimulateUnicode;
            }
            // A new simulator is created only when the style really changes, since each assignment
            // disposes the previous one.
            set
            {
                if (RemoteWindowConfiguration == null)
                    RemoteWindowConfiguration = new AppPlainOutputPortConfiguration();
                if (RemoteWindowConfiguration.TypingStyle != value)
                {
                    RemoteWindowConfiguration.TypingStyle = value;
                    InputSimulator = new WindowInputSimulator(value);
                }
            }
        }

        private KeyPressSimMode _mode;

        public KeyPressSimMode Mode
        {
            get { return _mode; }
            set { SetProperty(ref _mode, value, "Mode"); }
        }

        public override string Description => Properties.Resources.KeyPressSimulation;
        #endregion

        public delegate void CurrentWindowChangedDelegate(IRemoteAppOutputPort sender, SystemWindow oldWindow, SystemWindow newWindow);
        public event AppPlainOutputPort.CurrentWindowChangedDelegate CurrentWindowChanged;

        private WindowInputSimulator _inputSimulator;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(KeyPressSimOutputPort));
        
        /// <summary>
        /// Producer-consumer queue: ProcessPackageInternalDefaultScenario adds text,
        /// ProcessSendQueue is the only consumer.
        /// </summary>
        private readonly BlockingCollection<string> _sendQueue = new BlockingCollection<string>();
        private CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// Setting TypingStyle here creates the configuration and a simulator before the mode
        /// branch runs. Mode is still its default, Global, so the else branch replaces that
        /// simulator.
        /// </summary>
        public KeyPressSimOutputPort()
        {
            FormattedOutput = true;
            SimpleOutputPattern = OutputPattern.IXNODEXDefault;
            TypingStyle = WindowInputSimulator.TypingStyles.SimulateUnicode;

            if (Mode == KeyPressSimMode.Directed)
            {
                WindowIdentification = BuildWindowIdentificationFromRemembered(RemoteWindowConfiguration);
            }
            else
            {
                InputSimulator = new WindowInputSimulator(WindowInputSimulator.TypingStyles.SimulateUnicode);
            }

            // Startet den SendQueue-Worker genau einmal im Konstruktor
            RemoteWindowConfiguration = new AppPlainOutputPortConfiguration();
            // The worker is started once per instance and runs until Dispose cancels the token.
            Task.Run(() => ProcessSendQueue(_cts.Token));
        }
        /// <summary>
        /// Two ports are equal when mode, typing style, the remembered window fields, output format
        /// and pattern match. The live window handle is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherImpl = obj as KeyPressSimOutputPort;

            if (otherImpl == null)
                return false;

            return Mode == otherImpl.Mode
                && TypingStyle == otherImpl.TypingStyle
                && RemoteWindowConfiguration.RememberedProcessName == otherImpl.RemoteWindowConfiguration.RememberedProcessName
                && RemoteWindowConfiguration.RememberedWindowClass == otherImpl.RemoteWindowConfiguration.RememberedWindowClass
                && RemoteWindowConfiguration.RememberedWindowTitle == otherImpl.RemoteWindowConfiguration.RememberedWindowTitle
                && FormattedOutput == otherImpl.FormattedOutput
                && SimpleOutputPattern?.Equals(otherImpl.SimpleOutputPattern) == true;
        }

        /// <summary>
        /// Combines the same fields that Equals compares, using the usual 17/23 multiply-and-add
        /// scheme, so equal ports give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + Mode.GetHashCode();
            hash = hash * 23 + TypingStyle.GetHashCode();
            hash = hash * 23 + (RemoteWindowConfiguration.RememberedProcessName?.GetHashCode() ?? 0);
            hash = hash * 23 + (RemoteWindowConfiguration.RememberedWindowClass?.GetHashCode() ?? 0);
            hash = hash * 23 + (RemoteWindowConfiguration.RememberedWindowTitle?.GetHashCode() ?? 0);
            hash = hash * 23 + FormattedOutput.GetHashCode();
            hash = hash * 23 + (SimpleOutputPattern?.GetHashCode() ?? 0);
            return hash;
        }
        /// <summary>
        /// Cancelling first ends the worker loop even if items are still queued. CompleteAdding
        /// then makes any further Add throw.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cts.Cancel();
                _sendQueue.CompleteAdding();
                InputSimulator?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Treats a window as a spreadsheet window when its class is the Excel main class or its
        /// process is named EXCEL, compared without regard to case. A failure reading the process
        /// is logged and gives false.
        /// </summary>
        private bool IsWindowExcel(SystemWindow window)
        {
            if (window == null)
                return false;

            try
            {
                // Prüfe Fensterklassenname
                if (window.ClassName == "XLMAIN")
                    return true;

                // Prüfe Prozessname
                if (window.Process != null && window.Process.ProcessName.Equals("EXCEL", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung: Sorge dafür, dass Logging-Anwendung nicht abstürzt
                _logger.Error($"Error while checking if window is Excel: {ex.Message}", ex);
            }

            return false;
        }

        // Worker-Thread-Methode
        private void ProcessSendQueue(CancellationToken token)
        {
            // GetConsumingEnumerable blocks until an item arrives. On cancellation it throws
            // OperationCanceledException outside the per-item try, which ends the worker.
            foreach (var rawText in _sendQueue.GetConsumingEnumerable(token))
            {
                try
                {
                    // The leading apostrophe makes the spreadsheet keep the typed value as text,
                    // so a decimal separator is not converted by locale. It is added only when the
                    // pattern asks for it.
                    string textToSend = rawText;
                    if (_mode == KeyPressSimMode.Directed && CurrentWindow != null)
                    {
                        // Beispiel: Excel-Apostroph
                        if (IsWindowExcel(CurrentWindow))
                        {
                            if(SimpleOutputPattern.DecimalPointToggle)
                                textToSend = "'" + textToSend; // Apostroph vor dem Senden hinzufügen
                        }
                        // Zielspezifisch senden
                        InputSimulator.SendToWindow(CurrentWindow, textToSend);

                    }
                    else
                    {
                        // Globale Simulation, Excel (im Vordergrund) prüfen
                        if (IsWindowExcel(SystemWindow.ForegroundWindow))
                        {
                            if(SimpleOutputPattern.DecimalPointToggle)
                                textToSend = "'" + textToSend; // Apostroph vor dem Senden hinzufügen
                        }

                        InputSimulator.SendToCurrent(textToSend);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.GetLogger(typeof(KeyPressSimOutputPort))
                              .Error($"[{DateTime.Now:HH:mm:ss.fff}] Error while sending: {ex.Message}");
                }
            }
        }

        #region implement port
        protected override void WaitTillNonPendingInternal()
        {
            InputSimulator.WaitTillBufferEmpty();
        }

        /// <summary>
        /// Formatted mode waits for parsed packages and applies the pattern. Raw mode waits for
        /// unparsed packages and escapes the raw text for key sending. Each mode declines the other
        /// kind of package with Waiting.
        /// </summary>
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
                string text = package.RawData?.ToEncodedString();
                
                data = SendKeysEscaper.Instance.escape(text, false);
            }
            if (data != null)
            {
                if (BCCoreAssemblyConfiguration.IsDemo) data = "[Demo] " + data;
                
                // Only queued here. The keystrokes are sent later on the worker thread, so Success
                // means accepted, not typed.
                _sendQueue.Add(data);
            }

            return Result.Success();
        }

        /// <summary>
        /// In Directed mode a dead cached window is dropped and looked up again through the
        /// identification. Global mode is always OK.
        /// </summary>
        protected override PortState CheckInternal()
        {
            if (_mode == KeyPressSimMode.Directed)
            {
                if (WindowIdentification == null)
                    return PortState.Error("No window selected.");

                if (CurrentWindow != null && !WindowsHelper.IsWindowAlive(CurrentWindow.HWnd))
                    CurrentWindow = null;
                if (CurrentWindow == null)
                {
                    CurrentWindow = WindowIdentification.GetMatchingWindow();
                    if (CurrentWindow == null)
                        return PortState.Error("No matching window found.");
                }
                return (WindowsHelper.IsWindowAlive(CurrentWindow.HWnd) ? PortState.OK() : PortState.Error("Window invalid."));
            }
            else
                return PortState.OK();
        }

        protected override void InitInternal(KeyPressSimOutputPortConfiguration cfg)
        {
            if (cfg == null)
            {
                cfg = new KeyPressSimOutputPortConfiguration();
            }

            base.InitInternal(cfg);
            SimpleOutputPattern = cfg.SimpleOutputPattern;
            FormattedOutput = cfg.FormattedOutput;
            Mode = cfg.Mode;

            // Directed mode copies the remembered window fields into a new configuration, and
            // assigning WindowIdentification then runs Check to connect. Global mode types in the
            // QWERTZ style.
            if (Mode == KeyPressSimMode.Directed)
            {
                RemoteWindowConfiguration = new AppPlainOutputPortConfiguration {
                    RememberedProcessName = cfg.RememberedProcessName,
                    RememberedWindowClass = cfg.RememberedWindowClass,
                    RememberedWindowTitle = cfg.RememberedWindowTitle,
                    TypingStyle = cfg.TypingStyle
                };
                
                WindowIdentification = BuildWindowIdentificationFromRemembered(RemoteWindowConfiguration);
            }
            else { // global
                InputSimulator = new WindowInputSimulator(WindowInputSimulator.TypingStyles.SimulateQwertz);
            }
        }

        protected override Result CloseInternal()
        {
            // Assigning null disposes the current simulator through the property setter.
            InputSimulator = null;
            CurrentWindow = null;
            return Result.Success();
        }

        protected override void FillConfigurationInternal(KeyPressSimOutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.SimpleOutputPattern = SimpleOutputPattern;
            cfg.FormattedOutput = FormattedOutput;
            cfg.Mode = Mode;

            // Window fields are written only in Directed mode, so a Global configuration keeps
            // whatever window values it already had.
            if (Mode == KeyPressSimMode.Directed)
            {
                cfg.TypingStyle = RemoteWindowConfiguration.TypingStyle;
                cfg.RememberedProcessName = RemoteWindowConfiguration.RememberedProcessName;
                cfg.RememberedWindowClass = RemoteWindowConfiguration.RememberedWindowClass;
                cfg.RememberedWindowTitle = RemoteWindowConfiguration.RememberedWindowTitle;
            }
        }
        #endregion

        #region implement remote
        private WindowIdentification BuildWindowIdentificationFromRemembered(AppPlainOutputPortConfiguration cfg)
        {
            return BuildWindowIdentificationFromRemembered(cfg.RememberedProcessName, cfg.RememberedWindowClass, cfg.RememberedWindowTitle, CurrentWindow);
        }

        /// <summary>
        /// Blank fields count as unset. A single process or title gives a plain match. No fields
        /// falls back to the given window's handle, or null if there is none. Any other combination
        /// ANDs every field that is set.
        /// </summary>
        public static WindowIdentification BuildWindowIdentificationFromRemembered(string processName, string windowClass, string title, SystemWindow currentWindow)
        {
            processName = processName.TrimOrNullIfWhitespace();
            windowClass = windowClass.TrimOrNullIfWhitespace();
            title = title.TrimOrNullIfWhitespace();

            // simple cases
            if (processName != null && windowClass == null && title == null)
                return WindowIdentification.FromProcessName(processName);
            if (processName == null && windowClass == null && title != null)
                return WindowIdentification.FromTitlePart(title);
            // special handling: remembered none -> currentWindow
            if (processName == null && windowClass == null && title == null)
            {
                if (currentWindow != null)
                    return WindowIdentification.FromHandle(currentWindow);
                else
                    return null;
            }

            // compound (at least 2 fields != null)
            var id = WindowIdentification.All();
            if (processName != null)
            {
                var subId = WindowIdentification.FromProcessName(processName);
                id = WindowIdentification.And(subId, id);
            }
            if (windowClass != null)
            {
                var subId = WindowIdentification.FromClassNamePart(windowClass);
                id = WindowIdentification.And(subId, id);
            }
            if (title != null)
            {
                var subId = WindowIdentification.FromTitlePart(title);
                id = WindowIdentification.And(subId, id);
            }
            return id;
        }

        #endregion
        /// <summary>
        /// A migrated global configuration always becomes Global mode. A null input gives default
        /// settings.
        /// </summary>
        public static KeyPressSimOutputPortConfiguration ConvertFromAppGlobalConfig(AppGlobalOutputConfiguration globalConfig)
        {
            if (globalConfig == null)
                return new KeyPressSimOutputPortConfiguration();

            return new KeyPressSimOutputPortConfiguration
            {
                Mode = KeyPressSimMode.Global,
                FormattedOutput = globalConfig.FormattedOutput,
                SimpleOutputPattern = globalConfig.SimpleOutputPattern
            };
        }
        
        /// <summary>
        /// A migrated plain configuration always becomes Directed mode and keeps the typing style
        /// and the remembered window fields.
        /// </summary>
        public static KeyPressSimOutputPortConfiguration ConvertFromAppPlainConfig(AppPlainOutputPortConfiguration plainConfig)
        {
            if (plainConfig == null)
                return new KeyPressSimOutputPortConfiguration();

            return new KeyPressSimOutputPortConfiguration
            {
                Mode = KeyPressSimMode.Directed,
                FormattedOutput = plainConfig.FormattedOutput,
                SimpleOutputPattern = plainConfig.SimpleOutputPattern,
                TypingStyle = plainConfig.TypingStyle,
                RememberedProcessName = plainConfig.RememberedProcessName,
                RememberedWindowClass = plainConfig.RememberedWindowClass,
                RememberedWindowTitle = plainConfig.RememberedWindowTitle
            };
        }
    }
}
