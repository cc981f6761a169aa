using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI;
using IXNODEX.GUI;
using log4net;

namespace IXNODEX.BalanceConnection
{
    public static class MainConfiguration
    {
        /// <summary>
        /// Static marker method, used to check if configuration of current product variant is complete
        /// </summary>
        public static void EnsureLoaded() { }
    }

    /// <summary>
    /// The start of the program.
    /// </summary>
    public static class Program
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// Name of the presets file shipped beside the program, imported on the first start.
        /// </summary>
        public const string PresetsFileName = "IXNODEX.BalanceConnection.Presets.xml";

        [STAThread]
        public static int Main(string[] args)
        {
            var options = CommandLineOptions.ParseCommandLine(args);
            if (options == null)
                return 0;

            using (var instanceMutex = new Mutex(false, "IXNODEX.BalanceConnection.SingleInstance"))
            {
                if (!options.MultiInstance && !instanceMutex.WaitOne(0))
                    return 0;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                var core = BCCoreConfiguration.Instance;
                core.InitializeCore();
                SetLicenseState(core);

                var configuration = LoadConfiguration(UserInstanceConfiguration.DefaultPath);
                _logger.Info("Started" + (options.Auto ? " automatically" : "") + (configuration.Main.LegacyMode ? " in the simple mode" : ""));

                // The OSD outputs fetch their windows as the Coordinator makes them, so the repository comes
                // first; it makes the windows on this thread through a control of its own.
                var guiThread = new Control();
                guiThread.CreateControl();
                Action<Coordinator> setOSDRepository = c => Output.OSDOutputPort.ControlRepository = GUI.OSDOutputControlRepository.Instance = new GUI.OSDOutputControlRepository(configuration, c) { ControlToInvokeOn = guiThread };
                // The simple mode runs without the Coordinator: its window reads the one balance itself.
                var coordinator = configuration.Main.LegacyMode ? null : new Coordinator(configuration, setOSDRepository);
                if (coordinator == null) setOSDRepository(null);
                Form mainForm = coordinator == null ? new LegacyForm(configuration) : new MainForm(configuration, coordinator);
                CoreGUIConfiguration.MainForm = mainForm;
                Application.Run(mainForm);

                configuration.Save();
                core.DisposeRegistryKey();
            }
            if (RestartRequested)
                StartAgain(args);
            return 0;
        }

        /// <summary>Set when the window closes for a switch of mode: Main then starts the program again.</summary>
        public static bool RestartRequested { get; set; }

        /// <summary>
        /// Asks whether to switch into the other mode (simple or expert); if so sets LegacyMode, which
        /// needs a restart, and closes the window, after which Main saves and starts the program again.
        /// </summary>
        public static void SwitchModeAfterAsking(Form window, UserInstanceConfiguration configuration)
        {
            var question = configuration.Main.LegacyMode ? Properties.Resources.ActiveExpertModeQuestion : Properties.Resources.ActivateLegacyModeQuestion;
            if (MessageBox.Show(window, question, window.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            configuration.Main.LegacyMode = !configuration.Main.LegacyMode;
            RestartRequested = true;
            window.Close();
        }

        /// <summary>Starts this program again with the same arguments (under Mono through the mono runtime).</summary>
        private static void StartAgain(string[] args)
        {
            var exe = Application.ExecutablePath;
            var arguments = string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\""));
            if (Type.GetType("Mono.Runtime") != null)
                Process.Start(new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + exe + "\" " + arguments) { UseShellExecute = false });
            else
                Process.Start(new ProcessStartInfo(exe, arguments) { UseShellExecute = false });
        }

        /// <summary>
        /// The licence mode of the stored key; without a valid key the program is the demo, which
        /// has expired when no demo days are left.
        /// </summary>
        public static void SetLicenseState(BCCoreConfiguration core)
        {
            var licenseKeyManager = new LicenseKeyManager();
            BCCoreAssemblyConfiguration.LicenseMode = licenseKeyManager.GetLicenseModeForKey(core.LicenseKey);
            BCCoreAssemblyConfiguration.DemoExpired = BCCoreAssemblyConfiguration.IsDemo && core.DemoDaysLeft <= 0;
        }

        /// <summary>
        /// The saved user settings; on the first start the decimal separator of the culture and
        /// the device presets shipped beside the program.
        /// </summary>
        public static UserInstanceConfiguration LoadConfiguration(string path)
        {
            var configuration = UserInstanceConfiguration.Load(path);
            if (configuration.Main.IsFirstStartup)
            {
                configuration.Main.DecimalDot = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".";
                new PresetImportManager().TryLoadAndImport(configuration.UserConfiguration, Path.Combine(Application.StartupPath, PresetsFileName));
                configuration.Main.IsFirstStartup = false;
            }
            return configuration;
        }
    }
}
