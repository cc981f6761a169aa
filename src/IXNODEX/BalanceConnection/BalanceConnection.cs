/*
 * Holds the main program's user settings and a wrapper for one trigger. Both are marked
 * serializable and stored as XML through the settings attribute. Each setter hands its value and a
 * reference to its backing field to SetProperty of the base class. DecimalDot also copies its
 * value into two static assembly configurations, so code that reads those statics sees the value
 * last assigned here. The constructor sets the defaults a new configuration starts with.
 */
using IXNODEX;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.Triggers;
using log4net;
using System;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Hauptprogramm-Benutzerkonfiguration
    /// </summary>
    [Serializable()]
    //this is an Xml-SettingsProvider attribute
    [System.Configuration.SettingsSerializeAs(System.Configuration.SettingsSerializeAs.Xml)]
    public class MainUserConfiguration : UserConfigurationBase
    {
        private bool _decimalDot;
        private bool _minimizeToTray;
        private bool _startWithWindows;
        private bool _islegacyModeWithLightTheme = false;
        private bool _isExpertModeWithDarkTheme = false;
        private bool _autoUpdate;
        private bool _legacyMode;
        private bool _isInSimpleModeWithExpertConfig = false;
        private bool _isFirstStartup;
        /// <summary>
        /// Set to true both here and in the constructor, so a fresh instance reports a first start
        /// in the other mode.
        /// </summary>
        private bool _isFirstStartupInOtherMode = true;

        /// <summary>
        /// Runs after the field initializers, so these values win: a new configuration is in legacy
        /// mode, is flagged as a first startup and does not have the expert configuration in simple
        /// mode.
        /// </summary>
        public MainUserConfiguration()
        {
            LegacyMode = true;
            IsFirstStartup = true;
            IsFirstStartupInOtherMode = true;
            IsInSimpleModeWithExpertConfig = false;
        }

        #region properties

        public bool DecimalDot
        {
            get { return _decimalDot; }
            set
            {
                SetProperty(ref _decimalDot, value);
                // The two statics follow the setting only through this setter; assigning
                // _decimalDot directly would leave them holding the earlier value.
                BCCoreAssemblyConfiguration.DecimalDot = value;
                IXNODEX.BalanceConnection.Output.OutputAssemblyConfiguration.DecimalDot = value;
            }
        }

        public bool MinimizeToTray
        {
            get { return _minimizeToTray; }
            set { SetProperty(ref _minimizeToTray, value); }
        }

        public bool StartWithWindows
        {
            get { return _startWithWindows; }
            set { SetProperty(ref _startWithWindows, value); }
        }

        public bool LegacyModeWithLightTheme
        {
            get => _islegacyModeWithLightTheme;
            set => SetProperty(ref _islegacyModeWithLightTheme, value);
        }

        public bool ExpertModeWithDarkTheme
        {
            get => _isExpertModeWithDarkTheme;
            set => SetProperty(ref _isExpertModeWithDarkTheme, value);
        }

        public bool AutoUpdate
        {
            get { return _autoUpdate; }
            set { SetProperty(ref _autoUpdate, value); }
        }

        /// <summary>
        /// Gets or sets legacy mode. Used to be SimpleMode before.
        /// Requires application restart after changing.
        /// </summary>
        public bool LegacyMode
        {
            get { return _legacyMode; }
            set { SetProperty(ref _legacyMode, value); }
        }

        public bool IsInSimpleModeWithExpertConfig
        {
            get { return _isInSimpleModeWithExpertConfig; }
            set { SetProperty(ref _isInSimpleModeWithExpertConfig, value); }
        }

        public bool IsFirstStartup
        {
            get { return _isFirstStartup; }
            set { SetProperty(ref _isFirstStartup, value); }
        }

        public bool IsFirstStartupInOtherMode
        {
            get { return _isFirstStartupInOtherMode; }
            set { SetProperty(ref _isFirstStartupInOtherMode, value); }
        }

        #endregion properties
    }

    /// <summary>
    /// Wraps a single trigger so it can be stored through the same XML settings mechanism as the
    /// main configuration.
    /// </summary>
    [Serializable()]
    //this is an Xml-SettingsProvider attribute
    [System.Configuration.SettingsSerializeAs(System.Configuration.SettingsSerializeAs.Xml)]
    public class TriggerConfiguration : UserConfigurationBase
    {
        /// <summary>
        /// Null until assigned; nothing in this class creates a trigger.
        /// </summary>
        public BCTriggerBase Trigger { get; set; }
    }
}
