/*
 * Sets up the application core and keeps licence, demo-period and configuration state in the
 * Windows registry. One instance, reached through Instance, does the work. InitializeCore opens
 * three registry keys: user, common default view, and common 64-bit view. It then configures
 * logging, the StructureMap container, domain events and the repositories. After that it loads the
 * licence key, the centralized and service configurations and the activation date, and finally
 * computes the remaining demo days. The opened keys live in static properties that every method
 * shares. A key whose open failed stays null, so most reads and writes use null checks or catch
 * the failure. Reads usually prefer the user key, fall back to the common key, and use the 64-bit
 * key when Helper.IsWindowsService is true.
 */
using IXNODEX.BalanceConnection.Configuration;
using log4net;
using log4net.Config;
using StructureMap;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// This singleton class configures the IXNODEX.BalanceConnection.Core-domain
    /// </summary>
    public class BCCoreConfiguration
    {
        #region Registry-Keys
        /// <summary>
        /// Value names looked up under each of the three opened keys; the same name is used in
        /// every key so values can be copied between them.
        /// </summary>
        private const string LastStartKeyName = "LastStart";
        private const string DemoDaysLeftKeyName = "DemoDaysLeft";
        private const string DemoLastTickKeyName = "DemoLastTick";
        private const string LatestLicenseActivationDate = "LatestActivationDate";
        private const string LicenseKeyName = "LicenseKey";
        private const string CentralizedConfigurationName = "CentralizedConfigurationSettings";
        private const string WindowsServiceConfigurationName = "WindowsServiceSettings";
        /// <summary>
        /// Holds 1 once DemoDaysChanger has started a demo period in that key; missing reads as 0.
        /// </summary>
        private const string IsDemoPeriodUpdatedKeyName = "DemoPeriodUpdation";
        #endregion Registry-Keys
        #region Registry Constants
        public const string VersionNumber = "4.4.1.0";
        public const string BalanceConnectionBaseUrl = "https://balanceconnection.vendor.example";
        public const string BCRegistrySubKeyFull = @"Software\IXNODEX & Sohn GmbH\IXNODEX Balance Connection";
        /// <summary>
        /// Opened through the Registry64 view, so this path reaches the Wow6432Node location
        /// explicitly rather than through redirection.
        /// </summary>
        public const string BCRegistry64Full = @"Software\Wow6432Node\IXNODEX & Sohn GmbH\IXNODEX Balance Connection";
        public const string BCRegistryUserRoot = @"HKEY_CURRENT_USER";
        /// <summary>
        /// Full key names, hive prefix included, as needed by Microsoft.Win32.Registry.SetValue in
        /// SaveLastStarts, which takes a path string instead of an open key.
        /// </summary>
        public const string BCRegistryUserFullKey = BCRegistryUserRoot + @"\" + BCRegistrySubKeyFull;
        public const string BCRegistryCommonRoot = @"HKEY_LOCAL_MACHINE";
        public const string BCRegistryCommonFullKey = BCRegistryCommonRoot + @"\" + BCRegistrySubKeyFull; 
        #endregion

        #region Properties

        /// <summary>
        /// Static and shared by every method. Each is set by TryGetRegistryUserKey or
        /// TryGetRegistryCommonKey, is null when opening failed, and is cleared by
        /// DisposeRegistryKey.
        /// </summary>
        public static Microsoft.Win32.RegistryKey RegistryUserKey { get; private set; }
        public static Microsoft.Win32.RegistryKey RegistryCommonKey { get; private set; }
        public static Microsoft.Win32.RegistryKey RegistryCommon64Key { get; private set; }
        
        public string LicenseKey { get; private set; }

        public string CentralizedConfigurationSettings { get; private set; }
        public string WindowsServiceConfigurationXML { get; private set; }

        /// <summary>
        /// True only when a configuration is loaded, its share path is not blank and it is
        /// activated. The setter writes straight through, so CentralizedConfiguration must already
        /// be assigned.
        /// </summary>
        public bool IsCentralizedConfiguration
        {
            get => CentralizedConfiguration != null && !CentralizedConfiguration.SharePathFileLocation.IsNullOrWhitespace() && CentralizedConfiguration.IsActivated;
            set
            {
                CentralizedConfiguration.IsActivated = value;
            }
        }
        public CentralizedConfiguration CentralizedConfiguration { get; private set; }
        public WindowsServiceConfiguration WindowsServiceConfiguration { get; private set; }


        /// <summary>
        /// Licence state is not held on this instance; each of these properties reads or writes
        /// BCCoreAssemblyConfiguration directly.
        /// </summary>
        public bool IsLicensed => BCCoreAssemblyConfiguration.IsLicensed;

        public BCLicenseModes LicenseMode
        {
            get => BCCoreAssemblyConfiguration.LicenseMode;
            set => BCCoreAssemblyConfiguration.LicenseMode = value;
        }

        public bool DemoExpired
        {
            get => BCCoreAssemblyConfiguration.DemoExpired;
            set => BCCoreAssemblyConfiguration.DemoExpired = value;
        }

        public bool IsDemo => BCCoreAssemblyConfiguration.IsDemo;
        public bool IsStandard => BCCoreAssemblyConfiguration.IsStandard;
        public bool IsPro => BCCoreAssemblyConfiguration.IsPro;

        /// <summary>
        /// Loaded from the registry in HandleDemo, lowered by whole elapsed days, and forced to 0
        /// by GetAndSetDemoDays when the clock looks set back or no key is available.
        /// </summary>
        public int DemoDaysLeft { get; set; }

        public int DemoPeriodUpdation { get; set; }
        /// <summary>
        /// UTC time of the last day-count deduction; days are counted between its date and today's
        /// UTC date.
        /// </summary>
        public DateTime DemoLastTick { get; set; }
        public DateTime? LatestActivationDate { get; set; }
        public DateTime? LastStartDateUTCCommon { get; set; }
        public DateTime? LastStartDateUTCUser { get; set; }
        /// <summary>
        /// Later of the two stored start times, or null when neither was read. Example: common 3
        /// Mar and user 5 Mar gives 5 Mar; only common 3 Mar gives 3 Mar.
        /// </summary>
        public DateTime? LatestStartDateUTC
        {
            get
            {
                if (LastStartDateUTCCommon != null && LastStartDateUTCUser != null)
                {
                    return LastStartDateUTCCommon > LastStartDateUTCUser ? LastStartDateUTCCommon : LastStartDateUTCUser;
                }
                else if (LastStartDateUTCUser != null)
                {
                    return LastStartDateUTCUser;
                }
                else if (LastStartDateUTCCommon != null)
                {
                    return LastStartDateUTCCommon;
                }
                else
                {
                    return default;
                }
            }
        }
        #endregion

        /// <summary>
        /// A singleton instance of the core configuration
        /// to avoid multiple initialization
        /// </summary>
        public static readonly BCCoreConfiguration Instance = new BCCoreConfiguration();
        /// <summary>
        /// Starts as local time when the type loads and is replaced with the UTC start time in
        /// SaveLastStarts.
        /// </summary>
        public static DateTime AppStartedDateTime = DateTime.Now;
        /// <summary>
        /// Private default constructor to prohibit external instantiation
        /// </summary>
        private BCCoreConfiguration()
        {
        }

        /// <summary>
        /// Order matters here. The registry keys must be open before any Read call. ReadLastStarts
        /// must run before GetAndSetDemoDays, which compares the previous start time with now.
        /// SaveLastStarts runs last, so that comparison sees the previous run's time and not this
        /// one.
        /// </summary>
        public void InitializeCore()
        {
            // The common keys are opened before the user key, and both are opened before logging
            // is configured.
            TryGetRegistryCommonKey();
            TryGetRegistryUserKey();
            ConfigureLog4Net();
            // The global container is built here, before the domain-event dispatcher is assigned
            // and before the command, trigger and output-pattern repositories are filled.
            BCStructureMapConfiguration.Configure();
            ConfigureDomainEvents();
            BCCommandRepository.ResolveAvailableCommands();
            IXNODEX.BalanceConnection.Triggers.BCTriggerRepository.ResolveAvailableTriggers();
            IXNODEX.BalanceConnection.OutputPatterns.OutputPatternFunctionRepository.ResolveAvailableCommands();
            IXNODEX.GUI.UserActivityHook.EnsureSetup();
            ReadLicenseKey();
            ReadCentralizedConfiguration();
            ReadWindowsServiceConfiguration();
            ReadLicenseActivateDate();
            // Reads the start times that the next call checks against the current UTC time.
            ReadLastStarts();
            GetAndSetDemoDays();
            SaveLastStarts();
        }

        /// <summary>
        /// Synchronously tries to create a user registry entry
        /// </summary>
        private static void TryGetRegistryUserKey()
        {
            // CreateSubKey opens the subkey if it exists and creates it otherwise. On failure the
            // error is logged and RegistryUserKey keeps its previous value, which is null on a
            // first call.
            try
            {
                var registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Default);
                RegistryUserKey = registryKey.CreateSubKey(BCRegistrySubKeyFull, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, Microsoft.Win32.RegistryOptions.None);
            }
            catch (Exception ex)
            {
                _logger.Error(@"Cannot create/open user registry key Software\IXNODEX & Sohn GmbH\IXNODEX Balance Connection", ex);
            }
        }
        /// <summary>
        /// Synchronously tries to create a common registry entry
        /// </summary>
        private static void TryGetRegistryCommonKey()
        {
            try
            {
                // Each view is tried in its own try block, so a failure in the default view still
                // lets the 64-bit view be opened; a failed view leaves its property unset without
                // logging.
                try
                {
                    var registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Default);
                    RegistryCommonKey = registryKey.CreateSubKey(BCRegistrySubKeyFull, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, Microsoft.Win32.RegistryOptions.None);
                }
                catch (Exception)
                {
                }

                try
                {
                    // Uses the 64-bit view together with the Wow6432Node path, giving the same
                    // physical location from both 32- and 64-bit processes.
                    var registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                    RegistryCommon64Key = registryKey.CreateSubKey(BCRegistry64Full, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, Microsoft.Win32.RegistryOptions.None);
                }
                catch (Exception)
                {
                }

            }
            catch (Exception ex)
            {
                Helper.HandleMessageBox(ex.FlatMessage(),true);
                _logger.Error(@"Cannot create/open common registry key Software\IXNODEX & Sohn GmbH\IXNODEX Balance Connection", ex);
            }
        }

        private void ConfigureDomainEvents()
        {
            // Assigns the static dispatcher used by DomainEvent; the container must already be
            // built by BCStructureMapConfiguration.Configure.
            DomainEvent.Dispatcher = new StructureMapEventDispatcher(true);
        }

        private void ConfigureLog4Net()
        {
            // Picks the development or release log4net file in the startup folder, depending on
            // whether the build runs in debug mode.
            var configFilePath = Path.Combine(Application.StartupPath, Helper.Reflection.IsInDebugMode ? "log4net.dev.xml" : "log4net.rel.xml");
            try
            {
                using (var configStream = new FileStream(configFilePath, FileMode.Open, FileAccess.Read))
                    XmlConfigurator.Configure(configStream);
                // Stored in log4net's ThreadContext, so it applies only to events logged on the
                // calling thread.
                ThreadContext.Properties["EventID"] = 5;
            }
            catch (Exception ex)
            {
                // If configuration fails, logging stays unconfigured. The failure is reported
                // through the event logger when one exists, and always on the console.
                Helper.EventLogger?.WriteEntry($"Could not start logging service (config: {configFilePath}):\n\n" + ex.FlatMessage());
                Console.WriteLine($"Could not start logging service (config: {configFilePath}):\n\n" + ex.FlatMessage());
            }
        }

        /// <summary>
        /// Reads the last application application start UTC time.
        /// Stored in 2 registry keys
        /// </summary>
        private void ReadLastStarts()
        {
            // Only the common value is reset on each call. The user value keeps whatever it held
            // before when its key or value is missing.
            LastStartDateUTCCommon = null;
            if (RegistryCommonKey != null)
            {
                var valueCommonString = RegistryCommonKey.GetValue(LastStartKeyName, null) as string;
                if (valueCommonString != null)
                    LastStartDateUTCCommon = Helper.Dates.TryParseFromBinary(valueCommonString);
            }
            if (RegistryUserKey != null)
            {
                var valueUserString = RegistryUserKey.GetValue(LastStartKeyName, null) as string;
                if (valueUserString != null)
                    LastStartDateUTCUser = Helper.Dates.TryParseFromBinary(valueUserString);
            }

            // When running as a service, the value from the 64-bit key replaces the user value, if
            // the 64-bit key has one.
            if(Helper.IsWindowsService)
            {
                if (RegistryCommon64Key != null)
                {
                    var valueUserString = RegistryCommon64Key.GetValue(LastStartKeyName, null) as string;
                    if (valueUserString != null)
                        LastStartDateUTCUser = Helper.Dates.TryParseFromBinary(valueUserString);
                }
            }
        }

        /// <summary>
        /// Recomputes the remaining days without saving them. The static flag suppresses the write
        /// in HandleDemo for the length of this call and is then cleared.
        /// </summary>
        public static int CheckDemoDays()
        {
            _skipSavingDemoDaysInRegistry = true;
            Instance.GetAndSetDemoDays();
            _skipSavingDemoDaysInRegistry = false;
            return Instance.DemoDaysLeft;
        }
        /// <summary>
        /// Gets the BC demo days left 
        /// if app has new start_date, reduce day_left... 
        /// if app has = time, do nothing
        /// if app has > time, set zero
        /// </summary>
        private void GetAndSetDemoDays()
        {
            DateTime now = DateTime.UtcNow;

            // The clock appears set back when the last recorded start is later than now, and the
            // demo ends at once. A null LatestStartDateUTC compares as false, so a first run falls
            // through.
            if (LatestStartDateUTC > now)
            {
                DemoDaysLeft = 0;
            }
            else if (!Helper.IsWindowsService && RegistryCommonKey == null && RegistryUserKey == null)
            {
                // Outside service mode, having neither the common nor the user key counts as no
                // demo left.
                _logger.Error("No common key");
                DemoDaysLeft = 0;
            }
            else
            {
                // The common key is preferred over the user key. The 64-bit key is handled
                // afterwards. In service mode its values are read and win. Otherwise the values
                // just computed are written into it unchanged, because its date equals today's
                // after the first pass.
                if (RegistryCommonKey != null)
                {
                    HandleDemo(RegistryCommonKey);
                }
                else HandleDemo(RegistryUserKey);

                if (RegistryCommon64Key != null)
                {
                    HandleDemo(RegistryCommon64Key, true);
                }
            }
        }

        private void HandleDemo(Microsoft.Win32.RegistryKey registryKey,bool isServiceReg = false)
        {
            // A null key leaves all demo fields untouched.
            if (registryKey == null)
                return;

            DateTime now = DateTime.UtcNow;
            // Reset per key so a flag read from an earlier key does not trigger or block the reset
            // check below.
            DemoPeriodUpdation = 0;
            try
            {
                // Values are read from a non-service key always, and from the 64-bit key only when
                // running as a service.
                if (!isServiceReg || Helper.IsWindowsService)
                {
                    // A missing value reads as 0. A value that is not a DWORD makes the cast
                    // throw, which lands in the catch below.
                    DemoDaysLeft = (int)registryKey.GetValue(DemoDaysLeftKeyName, 0);
                    var demoLastTickString = registryKey.GetValue(DemoLastTickKeyName, null) as string;
                    DemoPeriodUpdation = (int)registryKey.GetValue(IsDemoPeriodUpdatedKeyName, 0);
                    // A missing or unparsable tick falls back to now, which means no days are
                    // deducted on this run.
                    DemoLastTick = Helper.Dates.TryParseFromBinary(demoLastTickString) ?? now;
                }   
            }
            catch (Exception ex)
            {
                // somehow cannot parse date => set default
                _logger.Error($"Could not read demo days", ex);
                // In the desktop app, an unreadable demo state in the main key starts a fresh
                // period.
                if (!isServiceReg && !Helper.IsWindowsService)
                {
                    DemoDaysChanger(registryKey);
                }
            }

             // Starts a fresh period in the main key when the stored days are exactly 10 or the
             // period flag is not set. Example: first install, nothing stored, so days 0 and flag
             // 0; DemoDaysChanger writes 30 days and flag 1, and later runs skip this.
             if(!isServiceReg && !Helper.IsWindowsService && (DemoDaysLeft == 10 || DemoPeriodUpdation == 0))
             {
                 DemoDaysChanger(registryKey);
             }

            // Deducts whole calendar days between the last tick and today, both in UTC. Example:
            // tick 1 Mar and now 4 Mar subtracts 3, so 30 becomes 27, and the tick moves to now.
            // No lower bound is applied.
            if (now.Date > DemoLastTick.Date)
            {
                // real app usage started
                DemoDaysLeft -= (now.Date - DemoLastTick.Date).Days;
                DemoLastTick = now;
            }

            // Skipped when CheckDemoDays is computing without saving.
            if (!_skipSavingDemoDaysInRegistry)
            {
                try
                {
                    registryKey.SetValue(DemoDaysLeftKeyName, DemoDaysLeft);
                    registryKey.SetValue(DemoLastTickKeyName, Helper.Dates.ToStringBinary(DemoLastTick));
                }
                catch (Exception ex)
                {
                    _logger.Error("Could not save common LastStart date.", ex);
                    // Failing to save the count ends the demo period for this run.
                    DemoDaysLeft = 0;
                }
            }
        }
        /// <summary>
        /// Writes a 30-day period, the flag and the current tick to the key. It writes even under
        /// CheckDemoDays, and its SetValue failures are not caught here.
        /// </summary>
        private void DemoDaysChanger(Microsoft.Win32.RegistryKey registryKey)
        {
            DemoLastTick = DateTime.UtcNow;
            DemoDaysLeft = 30;
            DemoPeriodUpdation = 1;
            registryKey.SetValue(DemoDaysLeftKeyName, DemoDaysLeft);
            registryKey.SetValue(IsDemoPeriodUpdatedKeyName, 1);
            registryKey.SetValue(DemoLastTickKeyName, Helper.Dates.ToStringBinary(DemoLastTick));
        }

        /// <summary>
        /// Saves the application start date UTC time.
        /// It will be stored in the common, the user
        /// and the 64 bit common registry keys
        /// </summary>
        private void SaveLastStarts()
        {
            var now = DateTime.UtcNow;
            // Replaces the load-time local value with the UTC time written below.
            AppStartedDateTime = now;
            try
            {
                // Written through the full HKLM path rather than RegistryCommonKey, so the write
                // is still attempted when that key could not be opened; failure is only logged.
                Microsoft.Win32.Registry.SetValue(BCRegistryCommonFullKey, LastStartKeyName, Helper.Dates.ToStringBinary(now));
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save common LastStart date.", ex);
            }
            if (RegistryUserKey != null)
            {
                try
                {
                    RegistryUserKey.SetValue(LastStartKeyName, Helper.Dates.ToStringBinary(now));
                }
                catch (Exception ex)
                {
                    _logger.Error("Could not save user LastStart date.", ex);
                }
            }

            if (RegistryCommon64Key != null)
            {
                try
                {
                    RegistryCommon64Key.SetValue(LastStartKeyName, Helper.Dates.ToStringBinary(now));
                }
                catch (Exception ex)
                {
                    _logger.Error("Could not save user64 LastStart date.", ex);
                }
            }

        }

        /// <summary>
        /// Removes the licence value from all three keys and forgets it in memory; the licence-mode
        /// properties are not touched.
        /// </summary>
        public void ClearLicenseKey()
        {
            DeleteRegistryValue(RegistryUserKey, LicenseKeyName);
            DeleteRegistryValue(RegistryCommonKey, LicenseKeyName);
            DeleteRegistryValue(RegistryCommon64Key, LicenseKeyName);
            LicenseKey = null;
        }
        private void DeleteRegistryValue(Microsoft.Win32.RegistryKey registryKey, string valueName)
        {
            // A null key or blank name does nothing. Failures such as a missing value or denied
            // access are ignored, so callers can delete without checking first.
            if (registryKey == null || valueName.IsNullOrWhitespace())
                return;
            try
            {
                registryKey?.DeleteValue(valueName);
            }
            catch
            {

            }
        }
        public void ClearCentralizedConfig()
        {
            DeleteRegistryValue(RegistryUserKey, CentralizedConfigurationName);
            // In the 64-bit key the per-user copy is stored under the name suffixed with the
            // current user's SID, next to the shared copy.
            DeleteRegistryValue(RegistryCommon64Key, CentralizedConfigurationName + Helper.CurrentUserSID);
            DeleteRegistryValue(RegistryCommonKey, CentralizedConfigurationName);
            DeleteRegistryValue(RegistryCommon64Key, CentralizedConfigurationName);
        }
        /// <summary>
        /// Resolves the key in order. A user value is copied to the common key. If there is none,
        /// the common value is used. A found key is copied into an empty 64-bit value. In service
        /// mode, with nothing found, the 64-bit value is used. Each step catches its own failure,
        /// so one bad key does not stop the rest.
        /// </summary>
        public void ReadLicenseKey()
        {
            try
            {
                LicenseKey = RegistryUserKey?.GetValue(LicenseKeyName, null) as string;
                if (!string.IsNullOrWhiteSpace(LicenseKey))
                {
                    RegistryCommonKey?.SetValue(LicenseKeyName, LicenseKey);
                }
            }
            catch { }

            if (string.IsNullOrWhiteSpace(LicenseKey))
            {
                try
                {
                    LicenseKey = RegistryCommonKey?.GetValue(LicenseKeyName, null) as string;
                }
                catch { }
            }

            try
            {
                var licenseKeyRegistry64Bit = RegistryCommon64Key?.GetValue(LicenseKeyName, null) as string;
                if (!string.IsNullOrWhiteSpace(LicenseKey) && string.IsNullOrWhiteSpace(licenseKeyRegistry64Bit))
                {
                    RegistryCommon64Key?.SetValue(LicenseKeyName, LicenseKey);
                }

                if(Helper.IsWindowsService && string.IsNullOrWhiteSpace(LicenseKey))
                {
                    LicenseKey = licenseKeyRegistry64Bit;
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the key to all three registry keys, each in its own try block. A null common or
        /// user key raises an exception that is logged, and the remaining writes still go ahead.
        /// </summary>
        public void EnterLicenseKey(string key)
        {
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

            try
            {
                RegistryCommon64Key?.SetValue(LicenseKeyName, LicenseKey);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save in common64 LicenseKey.", ex);
            }
        }

        /// <summary>
        /// Sets Helper.GetLatestActivationDate from the user key, else the common key, parsed with
        /// the current culture. In service mode only, the 64-bit key is tried last, with the
        /// invariant culture first and the current culture as a fallback.
        /// </summary>
        private void ReadLicenseActivateDate()
        {
            try
            {
                string date = RegistryUserKey?.GetValue(LatestLicenseActivationDate, null) as string;
                if (date != null)
                {
                    Helper.GetLatestActivationDate = DateTime.Parse(date);
                }
            }
            catch { }

            if (Helper.GetLatestActivationDate == null)
            {
                try
                {
                    string date = RegistryCommonKey?.GetValue(LatestLicenseActivationDate, null) as string;
                    if (date != null)
                    {
                        Helper.GetLatestActivationDate = DateTime.Parse(date);
                    }
                }
                catch
                {

                }
            }

            if (Helper.IsWindowsService && Helper.GetLatestActivationDate == null)
            {
                string date = RegistryCommon64Key?.GetValue(LatestLicenseActivationDate, null) as string;
                if (date != null)
                {
                    try
                    {
                        Helper.GetLatestActivationDate = DateTime.Parse(date,CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        Helper.GetLatestActivationDate = DateTime.Parse(date);
                    }
                }
            }
        }

        /// <summary>
        /// The string is stored unchanged in all three keys before it is parsed, so a string that
        /// cannot be parsed is still written, and DateTime.Parse then throws to the caller.
        /// </summary>
        public void EnterLicenseActivationDate(string dateTime)
        {
            if (dateTime == null) return;

            try
            {
                RegistryCommonKey.SetValue(LatestLicenseActivationDate, dateTime);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save common activation date", ex);
            }

            try
            {
                RegistryUserKey.SetValue(LatestLicenseActivationDate, dateTime);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save user activation date", ex);
            }

            try
            {
                RegistryCommon64Key?.SetValue(LatestLicenseActivationDate, dateTime);
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save user activation date in common 64 key", ex);
            }

            Helper.GetLatestActivationDate = DateTime.Parse(dateTime);
        }
        /// <summary>
        /// Chooses the effective configuration. A stored user configuration is used unless the user
        /// is not an admin and the common configuration restricts user access. The common one is
        /// also used when no user configuration exists. Because configDeserialized starts as a new
        /// object, the result is an empty configuration rather than null when nothing is stored.
        /// </summary>
        public void ReadCentralizedConfiguration()
        {
            try
            {
                var configDeserialized = new CentralizedConfiguration();
                CentralizedConfigurationSettings = RegistryUserKey?.GetValue(CentralizedConfigurationName, null) as string; 

                var CentralizedConfigurationSettingsCommon = RegistryCommonKey?.GetValue(CentralizedConfigurationName, null) as string;

                if (Helper.IsWindowsService)
                {
                    // In service mode both values come from the 64-bit key, the user one through
                    // the SID-suffixed name. A null 64-bit key throws here; the catch below logs
                    // it and CentralizedConfiguration stays unchanged.
                    CentralizedConfigurationSettings = RegistryCommon64Key.GetValue(CentralizedConfigurationName + Helper.CurrentUserSID, null) as string;
                    CentralizedConfigurationSettingsCommon = RegistryCommon64Key.GetValue(CentralizedConfigurationName, null) as string;
                }
                else
                {
                    // In the desktop app, with no configuration in either the user or the common
                    // key, the 64-bit copies are removed so the service does not keep using them.
                    if(CentralizedConfigurationSettingsCommon.IsNullOrWhitespace() && CentralizedConfigurationSettings.IsNullOrWhitespace())
                    {
                        DeleteRegistryValue(RegistryCommon64Key, CentralizedConfigurationName + Helper.CurrentUserSID);
                        DeleteRegistryValue(RegistryCommon64Key, CentralizedConfigurationName);
                    }
                }

                if (CentralizedConfigurationSettings != null)
				{
                    CentralizedConfiguration = UserConfigurationSerializer.DeserializeCentralizedConfiguration(CentralizedConfigurationSettings);
				}

				if (CentralizedConfigurationSettingsCommon != null)
				{
                    configDeserialized = UserConfigurationSerializer.DeserializeCentralizedConfiguration(CentralizedConfigurationSettingsCommon);
                }

                if ((!Helper.IsAdminUser && configDeserialized.IsRestrictedUserAccess) || CentralizedConfigurationSettings.IsNullOrWhitespace())
                {
                    CentralizedConfiguration = configDeserialized;
                }
                
            }
            catch (Exception ex)
            {
                _logger.Error("Could not load CentralizedConfiguration.", ex);
            }
        }

        /// <summary>
        /// A CurrentUserOnly configuration goes to the user key and the SID-suffixed 64-bit copy.
        /// Otherwise it goes to the common key and the shared 64-bit copy, and any user copies are
        /// removed. CentralizedConfigurationSettings is set before the writes, but
        /// CentralizedConfiguration is set only if none of them throws.
        /// </summary>
        public void StoreCentralizedConfiguration(CentralizedConfiguration centralizedConfiguration)
        {
            try
            {
                CentralizedConfigurationSettings = UserConfigurationSerializer.SerializeCentralizedConfiguration(centralizedConfiguration);

                if (centralizedConfiguration.CurrentUserOnly)
                {
                    // When the admin who owns the all-users setting switches it to
                    // current-user-only, the shared copies are removed, ownership is cleared, and
                    // the service configuration is switched to use the user configuration and
                    // saved.
                    if (Helper.IsAdminUser && centralizedConfiguration.UserIDofAllUserSettings == Helper.CurrentUserSID && RegistryCommonKey.GetValue(CentralizedConfigurationName) != null)
                    {
                        DeleteRegistryValue(RegistryCommonKey, CentralizedConfigurationName);
                        centralizedConfiguration.UserIDofAllUserSettings = null;
                        DeleteRegistryValue(RegistryCommon64Key, CentralizedConfigurationName);
                        if (WindowsServiceConfiguration != null && !WindowsServiceConfiguration.UseUserConfig)
                        {
                            WindowsServiceConfiguration.UseUserConfig = true;
                            StoreWindowsServiceConfiguration(WindowsServiceConfiguration);
                        }
                    }
                    RegistryUserKey.SetValue(CentralizedConfigurationName, CentralizedConfigurationSettings);
                    RegistryCommon64Key?.SetValue(CentralizedConfigurationName + Helper.CurrentUserSID, CentralizedConfigurationSettings);
                }
                else
                {
                    RegistryCommonKey.SetValue(CentralizedConfigurationName, CentralizedConfigurationSettings);

                    if (RegistryUserKey.GetValue(CentralizedConfigurationName) != null)
                    {
                        DeleteRegistryValue(RegistryUserKey, CentralizedConfigurationName);
                        DeleteRegistryValue(RegistryCommon64Key, CentralizedConfigurationName + Helper.CurrentUserSID);
                    }

                    RegistryCommon64Key?.SetValue(CentralizedConfigurationName, CentralizedConfigurationSettings);
                }
                CentralizedConfiguration = centralizedConfiguration;
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save CentralizedConfiguration.", ex);
            }
        }

        /// <summary>
        /// Reads the XML from the user key, falling back to the common key when it is blank. When
        /// neither holds any, WindowsServiceConfiguration keeps its current value.
        /// </summary>
        public void ReadWindowsServiceConfiguration()
        {
            try
            {
                WindowsServiceConfigurationXML = RegistryUserKey.GetValue(WindowsServiceConfigurationName, null) as string;

                if (WindowsServiceConfigurationXML.IsNullOrWhitespace())
                {
                    WindowsServiceConfigurationXML = RegistryCommonKey.GetValue(WindowsServiceConfigurationName, null) as string;
                }

                if (!WindowsServiceConfigurationXML.IsNullOrWhitespace())
                {
                    Helper.HandleMessageBox("service config xml is found",false);
                    WindowsServiceConfiguration = UserConfigurationSerializer.DeserializeServiceConfiguration(WindowsServiceConfigurationXML);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Could not load Windows Service configuration.", ex);
            }
        }

        /// <summary>
        /// The user write and the common writes are guarded separately. A failed common write skips
        /// the 64-bit write that shares its try block. The in-memory configuration is replaced even
        /// if the registry writes fail, and is kept only if serialization throws.
        /// </summary>
        public void StoreWindowsServiceConfiguration(WindowsServiceConfiguration windowsServiceConfiguration)
        {
            try
            {
                WindowsServiceConfigurationXML = UserConfigurationSerializer.SerializeServiceConfiguration(windowsServiceConfiguration);
                try
                {
                    RegistryUserKey.SetValue(WindowsServiceConfigurationName, WindowsServiceConfigurationXML);
                }
                catch (Exception ex)
                {
                    _logger.Error("Could not save user service config", ex);
                }
                try
                {
                    RegistryCommonKey.SetValue(WindowsServiceConfigurationName, WindowsServiceConfigurationXML);
                    RegistryCommon64Key?.SetValue(WindowsServiceConfigurationName, WindowsServiceConfigurationXML);
                }
                catch (Exception ex)
                {
                    _logger.Error("Could not save common service config", ex);
                }
                WindowsServiceConfiguration = windowsServiceConfiguration;
            }
            catch (Exception ex)
            {
                _logger.Error("Could not save WindowsServiceConfiguration.", ex);
            }
        }

        /// <summary>
        /// Disposes the static keys and sets each to null. Afterwards, methods that use null checks
        /// skip them, and direct calls such as RegistryUserKey.SetValue throw into their catch
        /// blocks.
        /// </summary>
        public void DisposeRegistryKey()
        {
            if (RegistryCommonKey != null)
            {
                RegistryCommonKey.Dispose();
                RegistryCommonKey = null;
            }
            if (RegistryUserKey != null)
            {
                RegistryUserKey.Dispose();
                RegistryUserKey = null;
            }
            if(RegistryCommon64Key!=null)
            {
                RegistryCommon64Key.Dispose();
                RegistryCommon64Key = null;
            }
        }
        /// <summary>
        /// Static so that CheckDemoDays can reach HandleDemo through Instance; it is true only
        /// while CheckDemoDays is running.
        /// </summary>
        private static bool _skipSavingDemoDaysInRegistry = false;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BCCoreConfiguration));
    }
}
