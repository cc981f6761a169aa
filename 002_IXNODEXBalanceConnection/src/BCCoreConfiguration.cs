/*
 * Holds the process-wide startup configuration. One shared instance opens the per-user and
 * machine-wide registry keys and sets up logging, the dependency container, domain events and the
 * command, trigger and output-pattern repositories. It then reads the license key and the
 * last-start stamps and counts down the demo days. The two registry keys are static and stay null
 * when opening fails. Every later step either checks for null or catches the resulting exception,
 * so a missing key falls back to defaults instead of stopping startup.
 */
using System;
using System.IO;
using Microsoft.Win32;
using IXNODEX.Helper;
using IXNODEX.BalanceConnection.Triggers;
using IXNODEX.BalanceConnection.OutputPatterns;

namespace IXNODEX.BalanceConnection
{
    public class BCCoreConfiguration
    {
        public const string VersionNumber = "4.2.4.8";

        public const string BalanceConnectionBaseUrl = "http://balanceconnection.vendor.example";

        public const string BCRegistrySubKeyFull = @"Software\Example Scale Vendor\IXNODEX Balance Connection";
        public const string BCRegistryUserRoot = "HKEY_CURRENT_USER";
        public const string BCRegistryUserFullKey = @"HKEY_CURRENT_USER\Software\Example Scale Vendor\IXNODEX Balance Connection";

        public const string BCRegistryCommonRoot = "HKEY_LOCAL_MACHINE";
        public const string BCRegistryCommonFullKey = @"HKEY_LOCAL_MACHINE\Software\Example Scale Vendor\IXNODEX Balance Connection";

        private const string LastStartKeyName = "LastStart";
        private const string DemoDaysLeftKeyName = "DemoDaysLeft";
        private const string DemoLastTickKeyName = "DemoLastTick";


        private const string LicenseKeyName = "LicenseKey";

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(BCCoreConfiguration)); 
        
        /// <summary>
        /// The private constructor stops other code from creating instances, so all callers share
        /// the last-start, demo and license state below.
        /// </summary>
        public static readonly BCCoreConfiguration Instance = new BCCoreConfiguration();

        /// <summary>
        /// Set by TryGetRegistryUserKey and left null if opening or creating the subkey threw; the
        /// common key follows the same rule.
        /// </summary>
        public static RegistryKey RegistryUserKey { get; private set; }
        public static RegistryKey RegistryCommonKey { get; private set; }
        private BCCoreConfiguration() { }

        /// <summary>
        /// The license mode, the demo-expired flag and the Is* checks are not stored here but
        /// forwarded to BCCoreAssemblyConfiguration.
        /// </summary>
        public BCLicenseModes LicenseMode
        {
            get { return BCCoreAssemblyConfiguration.LicenseMode; }
            set { BCCoreAssemblyConfiguration.LicenseMode = value; }
        }

        public bool DemoExpired
        {
            get { return BCCoreAssemblyConfiguration.DemoExpired; }
            set { BCCoreAssemblyConfiguration.DemoExpired = value; }
        }

        public bool IsDemo { get { return BCCoreAssemblyConfiguration.IsDemo; } }
        public bool IsStandard { get { return BCCoreAssemblyConfiguration.IsStandard; } }
        public bool IsPro { get { return BCCoreAssemblyConfiguration.IsPro; } }

        /// <summary>
        /// Filled by HandleDemo; stays 0 when no registry key is usable, the stored start stamp is
        /// later than now, or reading or saving fails.
        /// </summary>
        public int DemoDaysLeft { get; set; }
        public DateTime DemoLastTick { get; set; }

        public DateTime? LastStartDateUTCCommon { get; set; }
        public DateTime? LastStartDateUTCUser { get; set; }

        /// <summary>
        /// Returns the later of the two stored start stamps, or whichever one exists; for example
        /// common at day 10 and user at day 12 gives day 12. It is null only when neither was read.
        /// </summary>
        public DateTime? LatestStartDateUTC
        {
            get
            {
                if (LastStartDateUTCCommon == null && LastStartDateUTCUser == null)
                    return null;

                if (LastStartDateUTCCommon != null && LastStartDateUTCUser != null)
                    return LastStartDateUTCCommon > LastStartDateUTCUser ?
                            LastStartDateUTCCommon :
                            LastStartDateUTCUser;

                if (LastStartDateUTCUser != null)
                    return LastStartDateUTCUser;

                if (LastStartDateUTCCommon != null)
                    return LastStartDateUTCCommon;

                return null;
            }
        }


        /// <summary>
        /// Order matters: the registry keys are opened before the license and date reads, and
        /// ReadLastStarts runs before SaveLastStarts so the demo check compares against the
        /// previous run's stamps rather than the one written now.
        /// </summary>
        public void InitializeCore()
        {
            TryGetRegistryCommonKey();
            TryGetRegistryUserKey();
            ConfigureLog4Net();
            BCStructureMapConfiguration.Configure();
            ConfigureDomainEvents();
            BCCommandRepository.ResolveAvailableCommands();
            BCTriggerRepository.ResolveAvailableTriggers();
            OutputPatternFunctionRepository.ResolveAvailableCommands();
            IXNODEX.GUI.UserActivityHook.EnsureSetup();

            ReadLicenseKey();
            ReadLastStarts();
            GetAndSetDemoDays();
            SaveLastStarts();
        }

        private static void TryGetRegistryUserKey()
        {
            try
            {
                // CreateSubKey opens the subkey if present and creates it otherwise, requesting
                // read-write access to the whole subtree.
                RegistryUserKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default)
                                            .CreateSubKey(BCRegistrySubKeyFull,
                                                          RegistryKeyPermissionCheck.ReadWriteSubTree,
                                                          RegistryOptions.None);
            }
            catch (Exception ex)
            {
                _logger.Error($"Cannot create/open user registry key {BCRegistrySubKeyFull}", ex);
            }
        }

        private static void TryGetRegistryCommonKey()
        {
            try
            {
                // Writing under LocalMachine normally needs elevated rights, so this can throw for
                // ordinary users; the key then stays null and the demo count falls back to the
                // user key.
                RegistryCommonKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)
                                               .CreateSubKey(BCRegistrySubKeyFull,
                                                             RegistryKeyPermissionCheck.ReadWriteSubTree,
                                                             RegistryOptions.None);
            }
            catch (Exception ex)
            {
                _logger.Error($"Cannot create/open common registry key {BCRegistrySubKeyFull}", ex);
            }
        }
        
        private void ConfigureDomainEvents()
        {
            DomainEvent.Dispatcher = new StructureMapEventDispatcher(true);
        }

        private void ConfigureLog4Net()
        {
            // Picks the development or release log4net file from the application folder depending
            // on the debug check.
            var config = Path.Combine(System.Windows.Forms.Application.StartupPath, Reflection.IsInDebugMode ? "log4net.dev.xml" : "log4net.rel.xml");
            try
            {
                using (var stream = new FileStream(config, FileMode.Open, FileAccess.Read))
                {
                    log4net.Config.XmlConfigurator.Configure(stream);
                }
				log4net.ThreadContext.Properties["EventID"] = 5;
            }
            catch (Exception ex)
            {
                // Log4net is not configured at this point, so the failure goes to the console
                // instead of the logger.
                Console.WriteLine(
                    $"Could not start logging service (config: {config}):\n\n{ex.FlatMessage()}");
            }
        }
        
        private void ReadLastStarts()
        {
            LastStartDateUTCCommon = null;
            if (RegistryCommonKey != null)
            {
                // The stamp is stored as a string; a missing value, or one of another type, leaves
                // the property null.
                var last = RegistryCommonKey.GetValue(LastStartKeyName, null) as string;
                if (last != null)
                {
                    LastStartDateUTCCommon = Dates.TryParseFromBinary(last);
                }
            }

            
            if (RegistryUserKey != null)
            {
                var last = RegistryUserKey.GetValue(LastStartKeyName, null) as string;
                if (last != null)
                {
                    LastStartDateUTCUser = Dates.TryParseFromBinary(last);
                }
            }
        }

        private void GetAndSetDemoDays()
        {
            DateTime now = DateTime.UtcNow;
            // This is a lifted comparison, so when no stamp was read the result is false and the
            // countdown goes on. A stamp later than the current UTC time zeroes the days without
            // touching the registry.
            if (LatestStartDateUTC > now)
            {
                // If now is smaller, then date manipulated
                DemoDaysLeft = 0;
                return;
            }

            if (RegistryCommonKey == null && RegistryUserKey == null)
            {
                _logger.Error("No common key");
                DemoDaysLeft = 0;
                return;
            }

            // The machine-wide key is preferred, which keeps one countdown for the machine; the
            // user key is used only when the common one could not be opened.
            if (RegistryCommonKey != null)
            {
                HandleDemo(RegistryCommonKey);
            }
            else
                HandleDemo(RegistryUserKey);
        }

        private void HandleDemo(RegistryKey registryKey)
        {
            DateTime now = DateTime.UtcNow;

            try
            {
                // An absent value reads as 0, and a stored value that is not an int makes the cast
                // throw, which the catch turns into zero days.
                DemoDaysLeft = (int)registryKey.GetValue(DemoDaysLeftKeyName, 0);
                var last = registryKey.GetValue(DemoLastTickKeyName, null) as string;
                // With no stored tick the current time is used, so a first run does not decrement.
                DemoLastTick = Dates.TryParseFromBinary(last) ?? now;
            }
            catch (Exception ex)
            {
                _logger.Error("Could not read demo days", ex);
                DemoDaysLeft = 0; return;
            }

            // Compares calendar dates only and decrements at most once per start: a last tick on
            // day 3 and a start on day 5 give one decrement, and the tick moves to now. Repeated
            // starts on the same day leave the count unchanged.
            if (now.Date > DemoLastTick.Date)
            {
                DemoDaysLeft--;
                DemoLastTick = now;
            }

            try
            {
                // A failed write zeroes the in-memory count, even after a decrement was computed.
                registryKey.SetValue(DemoDaysLeftKeyName, DemoDaysLeft);
                registryKey.SetValue(DemoLastTickKeyName, DemoLastTick.ToStringBinary());
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save common LastStart date.", ex);
                DemoDaysLeft = 0;
            }
        }

        private void SaveLastStarts()
        {
            DateTime startDate = DateTime.UtcNow;
            try
            {
                // Uses the static Registry.SetValue with the full path instead of
                // RegistryCommonKey, so this write is tried even when the common key failed to
                // open; Registry.SetValue creates the key if needed.
                Registry.SetValue(BCRegistryCommonFullKey, LastStartKeyName, startDate.ToStringBinary());
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save common LastStart date.", ex);
            }

            if(RegistryUserKey != null)
            {
                try
                {

                    RegistryUserKey.SetValue(LastStartKeyName, startDate.ToStringBinary());
                }
                catch (Exception ex)
                {
                    _logger.Error("Could not save user LastStart date.", ex);
                }
            }
        }

        public string LicenseKey { get; private set; }

        public bool IsLicensed { get { return BCCoreAssemblyConfiguration.IsLicensed; } }

        /// <summary>
        /// Calls on a null key, or on a value that does not exist, throw, and the empty catches
        /// swallow both, so each key is tried independently.
        /// </summary>
        public void ClearLicenseKey()
        {
            try
            {
                RegistryUserKey.DeleteValue(LicenseKeyName);
            }
            catch { }

            try
            {
                RegistryCommonKey.DeleteValue(LicenseKeyName);
            }
            catch { }
        }

        private void ReadLicenseKey()
        {
            try
            {
                // The user value wins; the common key is read only when the user key is null, has
                // no such value, or the value is not a string.
                LicenseKey = RegistryUserKey.GetValue(LicenseKeyName, null) as string;
            }
            catch { }

            if (LicenseKey == null)
            {
                try
                {
                    LicenseKey = RegistryCommonKey.GetValue(LicenseKeyName, null) as string;
                }
                catch { }
            }
        }

        public void EnterLicenseKey(string key)
        {
            // The in-memory key is set before either write, so it holds even when both registry
            // writes fail and only errors are logged.
            LicenseKey = key;
            try
            {
                RegistryCommonKey.SetValue(LicenseKeyName, LicenseKey);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save common LicenseKey.", ex);
            }

            try
            {
                RegistryUserKey.SetValue(LicenseKeyName, LicenseKey);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save user LicenseKey.", ex);
            }
        }

    }
}
