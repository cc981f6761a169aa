using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Saved settings of one output pipeline element (an output port or a filter): what every
    /// element has (ID, enabled, user description, sound, its type and its links to sources and
    /// sinks), plus the settings of the derived configuration of each kind. Stored as XML; each
    /// setter of a derived class goes through SetProperty, which raises PropertyChanging and
    /// PropertyChanged when the value really changes.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(FileOutputPortConfiguration))]
    [XmlInclude(typeof(StabilityFilterConfiguration))]
    [XmlInclude(typeof(EveryTMsFilterConfiguration))]
    [XmlInclude(typeof(ValueFilterConfiguration))]
    [XmlInclude(typeof(OnlyNthFilterConfiguration))]
    [XmlInclude(typeof(TimeSyncOutputFilterConfiguration))]
    [XmlInclude(typeof(OutputOnInputPortConfiguration))]
    [XmlInclude(typeof(HttpClientOutputPortConfiguration))]
    [XmlInclude(typeof(ODBCOutputPortConfiguration))]
    [XmlInclude(typeof(ShellExecuteOutputPortConfiguration))]
    [XmlInclude(typeof(HL7OutputPortConfiguration))]
    [XmlInclude(typeof(GDTOutputPortConfiguration))]
    [XmlInclude(typeof(OPCServerOutputPortConfiguration))]
    [XmlInclude(typeof(AppGlobalOutputConfiguration))]
    [XmlInclude(typeof(AppPlainOutputPortConfiguration))]
    [XmlInclude(typeof(KeyPressSimOutputPortConfiguration))]
    [XmlInclude(typeof(OutputOnPrinterPortConfiguration))]
    [XmlInclude(typeof(OutputOnPrinterPortRawConfiguration))]
    [XmlInclude(typeof(OutputOnPrinterPortRenderedConfiguration))]
    [XmlInclude(typeof(OSDOutputPortConfiguration))]
    [XmlInclude(typeof(GoogleSheetOutputPortConfiguration))]
    [XmlInclude(typeof(ExcelOutputPortConfiguration))]
    public class OutputConfiguration
    {
        private Guid _id;
        private bool _enabled = true;
        private string _userDescription;
        private string _playSoundOnReceive;
        private string _outputTypeName;
        private List<Guid> _sourceIDs = new List<Guid>();
        private List<Guid> _sinkIDs = new List<Guid>();
        private List<PackageSourceModes> _filterSourceModes;

        public Guid ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { SetProperty(ref _enabled, value); }
        }

        public string UserDescription
        {
            get { return _userDescription; }
            set { SetProperty(ref _userDescription, value); }
        }

        public string PlaySoundOnReceive
        {
            get { return _playSoundOnReceive; }
            set { SetProperty(ref _playSoundOnReceive, value); }
        }

        /// <summary>
        /// Full name of the element's class, so that the saved element can be built again.
        /// </summary>
        public string OutputTypeName
        {
            get { return _outputTypeName; }
            set { SetProperty(ref _outputTypeName, value); }
        }

        public List<Guid> SourceIDs
        {
            get { return _sourceIDs; }
            set { SetProperty(ref _sourceIDs, value); }
        }

        public List<Guid> SinkIDs
        {
            get { return _sinkIDs; }
            set { SetProperty(ref _sinkIDs, value); }
        }

        public List<PackageSourceModes> FilterSourceModes
        {
            get { return _filterSourceModes; }
            set { SetProperty(ref _filterSourceModes, value); }
        }

        #region change events

        public event PropertyChangingHandler PropertyChanging;
        public event PropertyChangedHandler PropertyChanged;

        protected void OnPropertyChanging<T>(string propertyName, T oldValue, T newValue)
        {
            PropertyChanging?.Invoke(this, propertyName, oldValue, newValue);
        }

        protected void OnPropertyChanged<T>(string propertyName, T oldValue, T newValue)
        {
            PropertyChanged?.Invoke(this, propertyName, oldValue, newValue);
        }

        protected void SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null, Action<T, T> onChanged = null, Action<T, T> onChanging = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return;

            T oldValue = backingStore;
            onChanging?.Invoke(oldValue, value);
            OnPropertyChanging(propertyName, oldValue, value);

            backingStore = value;
            onChanged?.Invoke(oldValue, value);
            OnPropertyChanged(propertyName, oldValue, value);
        }

        #endregion

        #region XML and clones

        /// <summary>
        /// Writes this configuration as XML, the form it is saved in.
        /// </summary>
        public string ToXml()
        {
            var serializer = new XmlSerializer(typeof(OutputConfiguration));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Reads a configuration written by ToXml; the result has the derived type that was written.
        /// </summary>
        public static OutputConfiguration FromXml(string xml)
        {
            var serializer = new XmlSerializer(typeof(OutputConfiguration));
            using (var reader = new StringReader(xml))
            {
                return (OutputConfiguration)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// A deep copy made through the XML form, so it holds exactly what is saved and shares
        /// nothing with this one; event subscriptions are not copied.
        /// </summary>
        public OutputConfiguration DeepClone()
        {
            return FromXml(ToXml());
        }

        #endregion
    }
}
