using System;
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
                var coordinator = new Coordinator(configuration);
                _logger.Info("Started" + (options.Auto ? " automatically" : ""));

                var mainForm = new MainForm(configuration, coordinator);
                CoreGUIConfiguration.MainForm = mainForm;
                Application.Run(mainForm);

                configuration.Save();
                core.DisposeRegistryKey();
            }
            return 0;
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
