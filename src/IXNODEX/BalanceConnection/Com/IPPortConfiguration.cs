/*
 * Network port settings: connect or listen mode over TCP or UDP, local and destination endpoints,
 * and a keep-alive flag. Changes to PortType raise SettingsChanged unless a
 * Begin/EndChangeSettings batch is open, and CopyFrom uses such a batch so that a full copy raises
 * a single event. Equals and GetHashCode compare all six settings. GetDescription produces a
 * readable endpoint text for each mode, and falls back to a "not configured" text when the needed
 * host or port is missing.
 */
using System;
using System.Configuration;
using System.Xml.Schema;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.Com;
using System.Xml.Serialization;
using System.Xml;

namespace IXNODEX.BalanceConnection.Com {

    [Serializable, SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class IPPortConfiguration : ComPortConfiguration {

        public delegate void SettingsChangedEventHandler();
        public event SettingsChangedEventHandler SettingsChanged;

        private IPPortTypes _portType;

        /// <summary>
        /// Only this property's setter raises SettingsChanged; setting the other properties raises
        /// nothing.
        /// </summary>
        public IPPortTypes PortType {
            get { return _portType; }
            set {
                _portType = value;
                OnSettingsChanged();
            }
        }

        public IPAddressXml LocalIPAddress { get; set; }

        public int? LocalPort { get; set; }

        public string DestinationHostOrIPAddress { get; set; }

        public int? DestinationPort { get; set; }

        public bool KeepAlive { get; set; }

        /// <summary>
        /// Nesting depth of open change batches; SettingsChanged is held back while it is above
        /// zero.
        /// </summary>
        private int _changingSettings = 0;

        public IPPortConfiguration() {
            KeepAlive = false;
            PortType = IPPortTypes.TCPConnecting;
        }

        public void BeginChangeSettings() {
            _changingSettings++;
        }

        /// <summary>
        /// Every call raises the event once the count is back at zero. For example, Begin, Begin,
        /// End leaves 1 and stays silent; the next End reaches 0 and fires.
        /// </summary>
        public void EndChangeSettings() {
            _changingSettings--;
            OnSettingsChanged();
        }

        protected virtual void OnSettingsChanged() {
            if (SettingsChanged != null && _changingSettings == 0)
                SettingsChanged();
        }



        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// PortType, ports, host and KeepAlive compare by value; LocalIPAddress is compared with
        /// IPAddressXml's == operator.
        /// </summary>
        public override bool Equals(object obj) {
            if (this == obj) return true;
            var cfg = obj as IPPortConfiguration;
            if (cfg == null) return false;
            return cfg.PortType == PortType
                && cfg.LocalIPAddress == LocalIPAddress
                && cfg.LocalPort == LocalPort
                && cfg.DestinationHostOrIPAddress == DestinationHostOrIPAddress
                && cfg.DestinationPort == DestinationPort
                && cfg.KeepAlive == KeepAlive;
        }

        /// <summary>
        /// Each step multiplies by 397 and XORs in the next field; unchecked lets the product wrap
        /// around instead of throwing. A null address or host adds 0, as does an empty int?.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                int result = PortType.GetHashCode();
                result = (result * 397) ^ (LocalIPAddress != null ? LocalIPAddress.GetHashCode() : 0);
                result = (result * 397) ^ LocalPort.GetHashCode();
                result = (result * 397) ^ (DestinationHostOrIPAddress != null ? DestinationHostOrIPAddress.GetHashCode() : 0);
                result = (result * 397) ^ DestinationPort.GetHashCode();
                result = (result * 397) ^ KeepAlive.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// PortType's setter fires inside the batch but is held back, so one SettingsChanged
        /// follows in the finally block, even if the copy throws.
        /// </summary>
        public void CopyFrom(IPPortConfiguration newSettings) {
            BeginChangeSettings();
            try {
                PortType = newSettings.PortType;
                LocalIPAddress = newSettings.LocalIPAddress;
                LocalPort = newSettings.LocalPort;
                DestinationHostOrIPAddress = newSettings.DestinationHostOrIPAddress;
                DestinationPort = newSettings.DestinationPort;
                KeepAlive = newSettings.KeepAlive;
            } finally {
                EndChangeSettings();
            }
        }

        /// <summary>
        /// For example, TCPConnecting to host H on port 4001 gives "TCP/IP -&gt; H:4001", and
        /// TCPWaiting with port 5000 and no local address gives "TCP/IP Server @ localhost:5000".
        /// An unknown enum value throws NotImplementedException.
        /// </summary>
        public string GetDescription() {

            switch (PortType) {
                case IPPortTypes.None:
                    return "IP Port";
                case IPPortTypes.TCPConnecting:
                    return "TCP/IP -> " + GetDescriptionDestinationAddress();
                case IPPortTypes.UDPConnecting:
                    return "UDP/IP -> " + GetDescriptionDestinationAddress();
                case IPPortTypes.TCPWaiting:
                    return "TCP/IP Server @ " + GetDescriptionLocalAddress();
                case IPPortTypes.UDPWaiting:
                    return "UDP/IP Server @ " + GetDescriptionLocalAddress();
                default:
                    throw new System.NotImplementedException(PortType.ToString());
            }
        }

        /// <summary>
        /// A blank or whitespace host or a missing port counts as not configured.
        /// </summary>
        string GetDescriptionDestinationAddress() {
            if (DestinationHostOrIPAddress.IsNullOrWhitespace() || !DestinationPort.HasValue)
                return GetPortTypeDescription() + " - " + Properties.Resources.NotConfigured;
            else
                return DestinationHostOrIPAddress + ":" + DestinationPort;
        }

        /// <summary>
        /// Only a missing port counts as not configured; a missing address falls back to
        /// "localhost".
        /// </summary>
        string GetDescriptionLocalAddress() {
            if (!LocalPort.HasValue)
                return GetPortTypeDescription() + " - " + Properties.Resources.NotConfigured;
            else if (LocalIPAddress == null)
                return "localhost:" + LocalPort;
            else
                return LocalIPAddress?.ToString() + ":" + LocalPort;
        }

        public string GetDescriptionShort() {
            return GetDescription();
        }

        /// <summary>
        /// Used only for the not-configured texts; the localized parts come from the resources.
        /// </summary>
        string GetPortTypeDescription() {

            switch (PortType) {
                case IPPortTypes.None:
                    return "None";
                case IPPortTypes.TCPConnecting:
                    return "TCP/IP - " + Properties.Resources.Connecting;
                case IPPortTypes.UDPConnecting:
                    return "UDP/IP - " + Properties.Resources.Connecting;
                case IPPortTypes.TCPWaiting:
                    return "TCP/IP - " + Properties.Resources.Listening;
                case IPPortTypes.UDPWaiting:
                    return "UDP/IP - " + Properties.Resources.Listening;
                default:
                    throw new System.NotImplementedException(PortType.ToString());
            }
        }
    }
}
