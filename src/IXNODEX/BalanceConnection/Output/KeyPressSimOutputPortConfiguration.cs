using System;
using System.Xml.Serialization;
using System.Configuration;
using IXNODEX.Com;
using IXNODEX.BalanceConnection.Remote;
using ManagedWinapi.Windows;


namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Configuration for the new KeyPressSimOutputPort with mode property.
    /// </summary>
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class KeyPressSimOutputPortConfiguration : OutputConfiguration, IPatternOutputPortConfiguration
    {
        private KeyPressSimMode _mode;
        private WindowInputSimulator.TypingStyles _typingStyle;
        private string _rememberedProcessName;
        private string _rememberedWindowClass;
        private string _rememberedWindowTitle;
        private bool _formattedOutput;
        private OutputPattern _simpleOutputPattern;
        
        public KeyPressSimMode Mode
        {
            get => _mode;
            set => SetProperty(ref _mode, value, nameof(Mode));
        }
        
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
        
        /// <summary>
        /// Only fields that are already remembered (non-null) are refreshed from the window. The
        /// fields are written directly, so the change event fires once at the end instead of once
        /// per field.
        /// </summary>
        public void SetWindowDetails(SystemWindow sysWin)
        {
            if (_rememberedProcessName != null)
                _rememberedProcessName = sysWin.Process.ProcessName;
            if (_rememberedWindowClass != null)
                _rememberedWindowClass = sysWin.ClassName;
            if (_rememberedWindowTitle != null)
                _rememberedWindowTitle = sysWin.Title;
            OnRememberedWindowPropertiesChanged();
        }
        
        public bool FormattedOutput
        {
            get => _formattedOutput;
            set => SetProperty(ref _formattedOutput, value, nameof(FormattedOutput));
        }

        public OutputPattern SimpleOutputPattern
        {
            get => _simpleOutputPattern;
            // The change notification uses the name "OutputPattern", not the property name, so
            // listeners must match that string.
            set => SetProperty(ref _simpleOutputPattern, value, "OutputPattern");
        }

        public event EventHandler RememberedWindowPropertiesChanged;

        protected void OnRememberedWindowPropertiesChanged()
        {
            if (RememberedWindowPropertiesChanged != null)
                RememberedWindowPropertiesChanged(this, null);
        }

        /// <summary>
        /// New configurations default to formatted output with the standard pattern.
        /// </summary>
        public KeyPressSimOutputPortConfiguration()
        {
            FormattedOutput = true;
            SimpleOutputPattern = OutputPattern.IXNODEXDefault;
        }
    }
}
