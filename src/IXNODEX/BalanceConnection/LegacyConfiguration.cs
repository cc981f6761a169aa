/*
 * Older settings shape covering a serial port, four keystroke macros, output selection, command
 * and transmit modes, a timer interval and window-recall fields. The constructor fills defaults,
 * and GetRS232Settings turns the port part into an RS232Settings.
 */
using System;
using System.IO.Ports;
using IXNODEX.BalanceConnection.Com;

namespace IXNODEX.BalanceConnection
{
	public class LegacyConfiguration
	{
		public LegacyConfiguration()
		{
			PortName = "COM1";
			PortBaudRate = 9600;
			PortParity = Parity.None;
			PortDataBits = 8;
			PortStopBits = StopBits.One;
			DeviceMacro1 = "{TAB}";
			DeviceMacro2 = "{ENTER}";
			DeviceMacro3 = "{TAB}";
			DeviceMacro4 = "{ENTER}";
			// Flags are combined bitwise; this default is 1 | 2 | 4 | 8 = 15, meaning value, first
			// macro, unit and second macro.
			OutputFlag = OutputTypes.Value | OutputTypes.Macro1 | OutputTypes.Unit | OutputTypes.Macro2;
			CommandMode = 0;
			CommandButton = "F2";
			TransmitMode = 0;
			// Kept as a string in hours:minutes:seconds.milliseconds form; the default is ten
			// seconds.
			TimerInterval = "00:00:10.000";
			Beep = true;
			OutputNotText = true;
		}

		public string PortName { get; set; }
		public int PortBaudRate { get; set; }
		public Parity PortParity { get; set; }
		public int PortDataBits { get; set; }
		public StopBits PortStopBits { get; set; }

		public string DeviceMacro1 { get; set; }
		public string DeviceMacro2 { get; set; }
		public string DeviceMacro3 { get; set; }
		public string DeviceMacro4 { get; set; }

		public OutputTypes OutputFlag { get; set; }

		public int CommandMode { get; set; }
		public string CommandButton { get; set; }

		public int TransmitMode { get; set; }
		public string TimerInterval { get; set; }

		public bool Beep { get; set; }

		public string RememberProcessName { get; set; }
		public string RememberWindowClass { get; set; }
		public string RememberWindowTitle { get; set; }

		public bool OutputNotText { get; set; }
		public bool OutputNotData { get; set; }

		public RS232Settings GetRS232Settings()
		{
			// Handshake is always None, whatever else is set. Note the argument order: data bits,
			// then stop bits, then parity.
			return new RS232Settings(PortName, PortBaudRate, PortDataBits, PortStopBits, PortParity, Handshake.None);
		}

		[Flags]
		public enum OutputTypes
		{
			/// <summary>
			/// Each member is a distinct power of two, so any set of outputs can be held in one
			/// value.
			/// </summary>
			Value = 1,
			Macro1 = 2,
			Unit = 4,
			Macro2 = 8,
			Date = 16,
			Macro3 = 32,
			Time = 64,
			Macro4 = 128
		}
	}
}
