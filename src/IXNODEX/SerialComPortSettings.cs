using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using IXNODEX;
using IXNODEX.ForceCal;

namespace IXNODEX
{
	/// <summary>
	/// Class that describes the settings for an
	/// Serial port (COM).
	/// </summary>
	[Serializable]
	public class SerialComPortSettings : IComPortSettings, ICloneable
	{
		/// <summary>
		/// Constructs a new SerialComPortSettings object with
		/// default settings.
		/// </summary>
		public SerialComPortSettings()
		{
			//default settings (rather error prone, as port is not even specified!)
			PortString = null; //MUST be replaced later with something like "COM1"!!
			DTREnable = true;
		}

		/// <summary>
		/// Constructs a new SerialComPortSettings object with
		/// default settings.
		/// </summary>
		public SerialComPortSettings(string portString)
		  : this()
		{
			PortString = portString;
			BaudRate = 9600;
			DataBits = 8;
			StopBits = StopBits.One;
		}

		public static IEnumerable<int> AvailableBaudRates { get {
			yield return 110;
			yield return 300;
			yield return 1200;
			yield return 2400;
			yield return 4800;
			yield return 9600;
			yield return 19200;
			yield return 38400;
			yield return 57600;
			yield return 115200;
			yield return 230400;
			yield return 460800;
			yield return 921600;
		} }

		public static IEnumerable<int> AvailableDataBits { get {
			yield return 7;
			yield return 8;
		} }

		/// <summary>
		/// Gets the Port-String. E.g. "COM2".
		/// </summary>
		public string PortString { get; set; }

		public int BaudRate { get; set; }
		public Parity Parity { get; set; }
		public int DataBits { get; set; }
		public StopBits StopBits { get; set; }
		public Handshake Handshake { get; set; }
		public bool RTSEnable { get; set; }
		public bool DTREnable { get; set; }

		#region ICloneable
		public object Clone()
	   {
		  return TypedClone();
	   }
		#endregion

		Parity ParseParity(string s)
		{
			if (string.IsNullOrEmpty(s))
				return Parity.None;
			s = s.RemoveAnyBlanks().ToUpper();
			if (s.Contains("NONE") || s == "N")
				return Parity.None;
			if (s.Contains("ODD") || s == "O")
				return Parity.Odd;
			if (s.Contains("EVEN") || s == "E")
				return Parity.Even;
			if (s.Contains("MARK") || s == "M")
				return Parity.Mark;
			if (s.Contains("SPACE") || s == "S")
				return Parity.Space;
			else
				throw new ArgumentException("Unknown parity description: " + s);
		}

		public void SetParity(string s)
		{
			this.Parity = ParseParity(s);
		}

		StopBits ParseStopBits(double d)
		{
			if (d.Approximately(0.0))
				return StopBits.None;
			if (d.Approximately(1) || d.Approximately(10))
				return StopBits.One;
			if (d.Approximately(1.5) || d.Approximately(15))
				return StopBits.OnePointFive;
			if (d.Approximately(2) || d.Approximately(20))
				return StopBits.Two;
			else
				throw new ArgumentException("Unknown StopBits: " + d);
		}

		public void SetStopBits(double d)
		{
			this.StopBits = ParseStopBits(d);
		}

		public void SetStopBits(string d)
		{
			this.StopBits = ParseStopBits(Helper.Numbers.String2Double(d));
		}

		Handshake ParseHandshakeString(string s)
		{
			if (string.IsNullOrEmpty(s))
				return Handshake.None;
			s = s.RemoveAnyBlanks().ToUpper();
			if (s.Contains("NONE"))
				return Handshake.None;
			if (s.Contains("RTS") && s.Contains("XOFF"))
				return Handshake.RequestToSendXOnXOff;
			if (s.Contains("RTS"))
				return Handshake.RequestToSend;
			if (s.Contains("XOFF"))
				return Handshake.XOnXOff;
			else
				throw new ArgumentException("Unknown handshake description: " + s);
		}

		public void SetHandshake(string s)
		{
			this.Handshake = ParseHandshakeString(s);
		}

		#region Cloning

		public SerialComPortSettings TypedClone()
		{
			return (SerialComPortSettings) this.MemberwiseClone();
		}

		#endregion

		public override string ToString()
		{
			var its = new Itemization();
			its += BaudRate.ToString();
			its += DataBits.ToString();
			its += StopBits.ToString();
			its += Parity.ToString();
			its += Handshake.ToString();

			return its.ToString(", ");
		}

		public string ToStringWithPort()
		{
			if (PortString.IsNullOrWhitespace())
				throw new IXNODEXException("PortString in current settings not set.");
			return this.PortString + ", " + this.ToString();
		}

		public void ParseMSCommSettingsString(string settingsString)
		{
			var strings = settingsString.Split(new[] { ',' });
			BaudRate = int.Parse(strings[0]);
			SetParity(strings[1]);
			DataBits = int.Parse(strings[2]);
			SetStopBits(strings[3]);
		}

		#region static

		public static SerialComPortSettings DefaultIXNODEX
		{
			get {
				const string portString = "COM1"; //MUST be replaced later with something like "COM1"!!
				var mySettings = new SerialComPortSettings(portString);
				mySettings.BaudRate = 9600;
				mySettings.DataBits = 8;
				mySettings.StopBits = StopBits.One;
				mySettings.Parity = Parity.None;
				return mySettings;
			}
		}

		public static SerialComPortSettings DefaultSartorius
		{
			get {
				const string portString = "COM1"; //MUST be replaced later with something like "COM1"!!
				var mySettings = new SerialComPortSettings(portString);
				mySettings.BaudRate = 19200;
				mySettings.DataBits = 8;
				mySettings.StopBits = StopBits.One;
				mySettings.Parity = Parity.None;
				return mySettings;
			}
		}

		public static SerialComPortSettings DefaultSartoriusXBPI
		{
			get {
				var settings = DefaultSartorius;
				settings.Parity = Parity.Odd;
				return settings;
			}
		}

		/// <summary>
		/// Gets a instance of mySettings with 9600,8,None,One and with a specified string, that are (currently) default
		/// for IXNODEX scales. portString can be passed, see param documentation.
		/// </summary>
		/// <param name="presetPortString">Port that should be used. If null, first one is taken. If not available, first one is taken.</param>
		public static SerialComPortSettings GetDefaultIXNODEX(string presetPortString)
		{
			var settings = SerialComPortSettings.DefaultIXNODEX;
			var ports = SerialComPort.GetPortsAvailable();
			//see if preset string exists
			if (presetPortString != null && ports.Any(p => p.PortName.EqualsCaseInsensitive(presetPortString)))
				settings.PortString = presetPortString;
			else if (ports.Any())
				settings.PortString = ports.First().PortName;
			return settings;
		}

		#endregion

	}
}
