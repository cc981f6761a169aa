/*
 * Serializable settings for one input source: enable flag, identifiers, port type and port
 * settings, parser type and parser settings, bus type, and optional timing and encoding values. It
 * is stored as XML through the SettingsSerializeAs attribute.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Parser;
using System;
using System.Configuration;

namespace IXNODEX.BalanceConnection
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class InputConfiguration : UserConfigurationBase
    {
        public bool Enabled { get; set; }
        public Guid ID { get; set; }
        public Guid? DeviceInstanceID { get; set; }

        public string PortTypeName { get; set; }
        public ComPortConfiguration PortConfiguration { get; set; }
        
        public string ParserTypeName { get; set; }
        public ParserConfiguration ParserConfiguration { get; set; }

        public InputBusTypes BusType { get; set; }

        /// <summary>
        /// Nullable, so a missing value can be told apart from zero.
        /// </summary>
        public int? ParserBufferTime { get; set; }

        public int? ResponseTimeoutMs { get; set; }

        public string BusIdentifier { get; set; }

		public string UserDescription { get; set; }

        /// <summary>
        /// Optional code page number for the input's text encoding; null leaves it unset.
        /// </summary>
        public int? EncodingCodePage { get; set; }
    }
}
