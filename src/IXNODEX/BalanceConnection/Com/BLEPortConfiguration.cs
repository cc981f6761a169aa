/*
 * Holds the settings of a BLE port as an XML-serializable ComPortConfiguration and reports changes
 * through the SettingsChanged event. Only the BLEName setter and EndChangeSettings raise that
 * event, and a nesting counter lets CopyFrom apply every field and notify once. Equals and
 * GetHashCode use the same seven properties. GetDescription builds a display text that flags a
 * missing name or incomplete advanced UUIDs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Com
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [Serializable]
    public class BLEPortConfiguration : ComPortConfiguration
    {
        public string BLEID { get; set; }

        private string _bleName;

        public string BLEName
        {
            get { return _bleName; }
            set { _bleName = value; OnSettingsChanged(); }
        }

        public bool AdvancedSettings { get; set; }

        public string ServiceUUID { get; set; }

        public string ReadCharacteristicsUUID { get; set; }

        public string WriteCharacteristicsUUID { get; set; }

        public bool IsConfigurationChanging { get; set; }

        /// <summary>
        /// Depth of open BeginChangeSettings calls; SettingsChanged fires only while this is 0.
        /// </summary>
        private int _changingSettings = 0;

        public BLEPortConfiguration()
        {
            this.IsConfigurationChanging = false;
            // Goes through the setter, so OnSettingsChanged runs, but no handler can be attached
            // yet and no event fires.
            this.BLEName = null;
        }

        public readonly List<string> NonConnectableServices = new List<string> { "1800", "1801", "180a", "feba" };

        public delegate void SettingsChangedEventHandler();
        public event SettingsChangedEventHandler SettingsChanged;

        /// <summary>
        /// Pair each call with EndChangeSettings; pairs may nest. Begin, Begin, End leaves depth 1
        /// with no event, and the second End brings it to 0 and fires once. An extra End pushes the
        /// depth below 0 and mutes the event until it climbs back.
        /// </summary>
        public void BeginChangeSettings()
        {
            _changingSettings++;
        }

        public void EndChangeSettings()
        {
            _changingSettings--;
            OnSettingsChanged();
        }

        protected virtual void OnSettingsChanged()
        {
            if (SettingsChanged != null && _changingSettings == 0)
                SettingsChanged();
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Compares the seven settings properties; NonConnectableServices and the change counter
        /// play no part. A null argument or one of another type gives false.
        /// </summary>
        public override bool Equals(object portConfig)
        {
            if (this == portConfig)
                return true;

            BLEPortConfiguration portConfiguration = portConfig as BLEPortConfiguration;
            if (portConfiguration == null)
                return false;
            else
                return portConfiguration.BLEName == this.BLEName
                        && portConfiguration.BLEID == this.BLEID
                        && portConfiguration.AdvancedSettings == this.AdvancedSettings
                        && portConfiguration.ServiceUUID == this.ServiceUUID
                        && portConfiguration.IsConfigurationChanging == this.IsConfigurationChanging
                        && portConfiguration.ReadCharacteristicsUUID == this.ReadCharacteristicsUUID
                        && portConfiguration.WriteCharacteristicsUUID == this.WriteCharacteristicsUUID;
        }

        /// <summary>
        /// Mixes the same properties Equals compares, so equal configurations hash alike; a null
        /// string counts as 0, and in the default unchecked context the multiplications wrap on
        /// overflow.
        /// </summary>
        public override int GetHashCode()
        {
            var size = Helper.hashSize;

            int hashcode = (BLEName != null ? BLEName.GetHashCode() : 0);
            hashcode = hashcode * size ^ (BLEID != null ? BLEID.GetHashCode() : 0);
            hashcode = hashcode * size ^ (ServiceUUID != null ? ServiceUUID.GetHashCode() : 0);
            hashcode = hashcode * size ^ AdvancedSettings.GetHashCode();
            hashcode = hashcode * size ^ IsConfigurationChanging.GetHashCode();
            hashcode = hashcode * size ^ (ReadCharacteristicsUUID != null ? ReadCharacteristicsUUID.GetHashCode() : 0);
            hashcode = hashcode * size ^ (WriteCharacteristicsUUID != null ? WriteCharacteristicsUUID.GetHashCode() : 0);
            return hashcode;
        }

        /// <summary>
        /// The Begin/End pair holds back the event raised by BLEName's setter, so listeners get one
        /// event after all fields are copied. A null newSettings throws inside the try and is
        /// rethrown as a plain Exception; the finally still fires the event.
        /// </summary>
        public void CopyFrom(BLEPortConfiguration newSettings)
        {
            BeginChangeSettings();
            try
            {
                this.BLEName = newSettings.BLEName;
                this.BLEID = newSettings.BLEID;
                this.AdvancedSettings = newSettings.AdvancedSettings;
                this.ServiceUUID = newSettings.ServiceUUID;
                this.IsConfigurationChanging = newSettings.IsConfigurationChanging;
                this.ReadCharacteristicsUUID = newSettings.ReadCharacteristicsUUID;
                this.WriteCharacteristicsUUID = newSettings.WriteCharacteristicsUUID;
            }
            catch (Exception ex)
            {
                throw new Exception("CopyFrom :" + ex);
            }
            finally
            {
                EndChangeSettings();
            }
        }

        public string GetDescription()
        {
            string bleNameExtended = "";

            if (this.BLEName == null)
            {
                bleNameExtended = IXNODEX.BalanceConnection.Com.Properties.Resources.NotConfigured;
            }
            else
            {
                bleNameExtended = this.BLEName;
                // With AdvancedSettings on, any blank UUID marks the port as not configured. For
                // example, name "Scale1" with an empty ServiceUUID gives "BLE Port - Scale1 - "
                // plus the resource text.
                if (this.AdvancedSettings && (string.IsNullOrWhiteSpace(this.ServiceUUID) || string.IsNullOrWhiteSpace(this.ReadCharacteristicsUUID) || string.IsNullOrWhiteSpace(this.WriteCharacteristicsUUID)))
                {
                    bleNameExtended = bleNameExtended + " - " + IXNODEX.BalanceConnection.Com.Properties.Resources.NotConfigured;
                }
            }


            return "BLE Port - " + bleNameExtended;
        }

        /// <summary>
        /// When the advanced UUIDs are incomplete, appends the not-configured text with no
        /// separator; otherwise appends ": " and ServiceUUID, which may be blank when
        /// AdvancedSettings is off.
        /// </summary>
        private string GetDescriptionDestinationAddress() 
        {
            if (this.AdvancedSettings && (string.IsNullOrWhiteSpace(this.ServiceUUID) || string.IsNullOrWhiteSpace(this.ReadCharacteristicsUUID) || string.IsNullOrWhiteSpace(this.WriteCharacteristicsUUID)))
                return GetDescription() + IXNODEX.BalanceConnection.Com.Properties.Resources.NotConfigured;
            return GetDescription() + " : " + this.ServiceUUID;
        }
    }
}
