/*
 * Holds one serial configuration and raises SettingsChanged whenever a property value really
 * changes. BeginChangeSettings and EndChangeSettings batch several edits, as in CopyFrom, into a
 * single notification. The settings are written to XML as six elements in a fixed order and read
 * back in that same order. ApplyToPort copies them onto a SerialPort, and instances compare by
 * value.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO.Ports;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using IXNODEX.BalanceConnection.Core;

namespace IXNODEX.BalanceConnection.Com
{
    /// <summary>
    /// Settings for an RS-232 is a collection of application settings
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [Serializable]
    public class RS232Settings : IXmlSerializable
    {
		/// <summary>
		/// The event carries no arguments, so listeners must read the current properties
		/// themselves.
		/// </summary>
		public delegate void SettingsChangedEventHandler();
		public event SettingsChangedEventHandler SettingsChanged;

        /// <summary>
        /// These rates are offered as choices; BaudRate itself accepts any integer.
        /// </summary>
        public static readonly IEnumerable<int> AvailableBaudRates =
            new List<int>() { 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 28800, 38400, 57600, 115200, 230400 };

		#region Private vars

        private string _portName;
        private int _baudRate;
        private int _dataBits;
        private StopBits _stopBits;
        private Parity _parity;
        private Handshake _handshake;
		#endregion

        #region Public properties

        public string PortName
        {
            get { return _portName; }
            // Blank names become null, and others are stored upper-cased. The comparison happens
            // before upper-casing, so setting "com3" over a stored "COM3" stores "COM3" again and
            // still raises SettingsChanged.
            set
            {
	            if (value != null && value.IsNullOrWhitespace())
		            value = null;
				if (_portName != value)
				{
					_portName = value;
					if(_portName!=null)
						_portName = _portName.ToUpper();
					OnSettingsChanged();
				}
            }
        }
        public int BaudRate
        {
            get { return _baudRate; }
            set
            {
                // Like the other setters, this one notifies only when the value differs, so
                // assigning the current value is silent.
                if (_baudRate != value)
                {
                    _baudRate = value;
                    OnSettingsChanged();
                }
            }
        }
        public int DataBits
        {
            get { return _dataBits; }
            set
            {
                if (_dataBits != value)
                {
                    _dataBits = value;
                    OnSettingsChanged();
                }
            }
        }
        public StopBits StopBits
        {
            get { return _stopBits; }
            set
            {
                if (_stopBits != value)
                {
                    _stopBits = value;
                    OnSettingsChanged();
                }
            }
        }
        public Parity Parity
        {
            get { return _parity; }
            set
            {
                if (_parity != value)
                {
                    _parity = value;
                    OnSettingsChanged();
                }
            }
        }
        public Handshake Handshake
        {
            get { return _handshake; }
            set
            {
                if (_handshake != value)
                {
                    _handshake = value;
                    OnSettingsChanged();
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for serialization - needs to be a protected one
        /// </summary>
        protected RS232Settings()
        {
        }

        /// <summary>
        /// A new instance with port name to use
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="baudRate"></param>
        /// <param name="dataBits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        /// <param name="handshake"></param>
        public RS232Settings(string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity, Handshake handshake)
            : this(baudRate, dataBits, stopBits, parity, handshake)
        {
            this.PortName = portName;
        }

        /// <summary>
        /// A new instance without a port defined
        /// </summary>
        /// <param name="baudRate"></param>
        /// <param name="dataBits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        /// <param name="handshake"></param>
        public RS232Settings(int baudRate, int dataBits, StopBits stopBits, Parity parity, Handshake handshake)
        {
            // Fresh instances have no subscribers, so these assignments raise nothing.
            this.BaudRate = baudRate;
            this.DataBits = dataBits;
            this.StopBits = stopBits;
            this.Parity = parity;
            this.Handshake = handshake;
        }

        #endregion

        #region IDescribeable

        public override string ToString()
        {
            // For IXNODEXDefault this gives "9600 Baud, 8 bits, 1 stop"; parity and handshake are
            // appended by enum name only when they are not None.
            var desc = String.Format("{0} Baud, {1} bits", this.BaudRate, this.DataBits);
            switch (this.StopBits)
            {
                case StopBits.None:
                    break;
                case StopBits.One:
                    desc += ", 1 stop";
                    break;
                case StopBits.Two:
                    desc += ", 2 stop";
                    break;
                case StopBits.OnePointFive:
                    desc += ", 1.5 stop";
                    break;
            }
            if (this.Parity != Parity.None)
                desc += ", " + this.Parity.ToString();
            if (this.Handshake != Handshake.None)
                desc += ", " + this.Handshake.ToString();
            return desc;
        }

        #endregion

        /// <summary>
        /// Every read builds a new instance without a port name, so callers can change it freely.
        /// </summary>
        public static RS232Settings IXNODEXDefault
        {
            get
            {
                return new RS232Settings(9600, 8, StopBits.One, Parity.None, Handshake.None);
            }
        }

        #region Change notifications / Change management

        /// <summary>
        /// _changingSettings is the nesting depth of open batches. _meanwhileChanges counts
        /// notifications suppressed while a batch is open.
        /// </summary>
        private int _changingSettings = 0;
	    private int _meanwhileChanges = 0;

        public void BeginChangeSettings()
        {
            this._changingSettings++;
        }

        /// <summary>
        /// Throws when End is called more often than Begin. When the outermost batch closes after
        /// at least one change, a single notification is raised; for example, CopyFrom changing
        /// baud rate and parity fires once, not twice.
        /// </summary>
        public void EndChangeSettings()
        {
            this._changingSettings--;
            if (this._changingSettings < 0)
                throw new Exception("Problem");
            if (this._changingSettings == 0 && this._meanwhileChanges > 0)
                this.OnSettingsChanged();
        }

        protected virtual void OnSettingsChanged()
        {
            // The suppressed-change counter is reset only after handlers have run; without
            // subscribers it keeps its count.
            if (this._changingSettings == 0)
            {
				if (this.SettingsChanged != null)
				{
					this.SettingsChanged();
					this._meanwhileChanges = 0;
				}
            }
            else
                this._meanwhileChanges++;
        }

	    #endregion
		#region Implementation helpers

	    /// <summary>
	    /// The port name is applied only when the settings have a non-blank one, so nameless
	    /// settings keep the port's current name. Only values that differ are assigned.
	    /// </summary>
	    public void ApplyToPort(System.IO.Ports.SerialPort port)
		{
		    if (port.PortName != this.PortName && !PortName.IsNullOrWhitespace())
			    port.PortName = this.PortName;
		    if (port.BaudRate != this.BaudRate)
			    port.BaudRate = this.BaudRate;
		    if (port.DataBits != this.DataBits)
			    port.DataBits = this.DataBits;
		    if (port.StopBits != this.StopBits)
			    port.StopBits = this.StopBits;
		    if (port.Parity != this.Parity)
			    port.Parity = this.Parity;
		    if (port.Handshake != this.Handshake)
			    port.Handshake = this.Handshake;
	    }
		#endregion

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Elements are read positionally, in the order WriteXml writes them; each assignment may
        /// raise SettingsChanged separately.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            this.PortName = reader.ReadElementContentAsString();
            this.BaudRate = reader.ReadElementContentAsInt();
            this.DataBits = reader.ReadElementContentAsInt();
            this.StopBits = reader.ReadElementContentAsEnum<StopBits>();
            this.Parity = reader.ReadElementContentAsEnum<Parity>();
            this.Handshake = reader.ReadElementContentAsEnum<Handshake>();
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Enums are written by name, for example "One" or "None", which ReadXml reads back.
            writer.WriteElementString("PortName", this.PortName);
            writer.WriteElementString("BaudRate", this.BaudRate.ToString());
            writer.WriteElementString("DataBits", this.DataBits.ToString());
            writer.WriteElementString("StopBits", this.StopBits.ToString());
            writer.WriteElementString("Parity", this.Parity.ToString());
            writer.WriteElementString("Handshake", this.Handshake.ToString());
        }

	    public override bool Equals(object obj)
	    {
		    // All six values must match; port names are compared after upper-casing, so a
		    // difference only in case never makes two instances unequal.
		    if (this == obj) return true;
		    RS232Settings other = obj as RS232Settings;
		    if (other == null) return false;
		    return
			    other.PortName == this.PortName &&
				other.BaudRate == this.BaudRate &&
			    other.DataBits == this.DataBits &&
			    other.StopBits == this.StopBits &&
			    other.Parity == this.Parity &&
			    other.Handshake == this.Handshake;
	    }

	    public override int GetHashCode()
	    {
		    // The same six fields as in Equals are combined by multiplying by 397 and applying
		    // XOR, wrapping on overflow. Changing a property changes the hash of an existing
		    // instance.
		    unchecked
		    {
				var hashCode = (this.PortName != null ? this.PortName.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ this.BaudRate.GetHashCode();
				hashCode = (hashCode * 397) ^ this.DataBits.GetHashCode();
				hashCode = (hashCode * 397) ^ this.StopBits.GetHashCode();
				hashCode = (hashCode * 397) ^ this.Parity.GetHashCode();
				hashCode = (hashCode * 397) ^ this.Handshake.GetHashCode();
			    return hashCode;
		    }
	    }

	    /// <summary>
	    /// All copies happen inside one batch, so listeners get at most one notification. With
	    /// withPortName false, the current port name is kept.
	    /// </summary>
	    public void CopyFrom(RS232Settings newSettings, bool withPortName)
	    {
		    BeginChangeSettings();
		    try
		    {
			    if (withPortName)
				    PortName = newSettings.PortName;
				BaudRate = newSettings.BaudRate;
				DataBits = newSettings.DataBits;
				StopBits = newSettings.StopBits;
				Parity = newSettings.Parity;
				Handshake = newSettings.Handshake;
			}
		    finally
		    {
				EndChangeSettings();
			}
	    }
        #endregion
    }
}
