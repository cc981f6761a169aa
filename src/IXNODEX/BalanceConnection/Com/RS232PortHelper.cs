/*
 * Static helpers that create a SerialPort with large buffers and fixed timeouts, then open it with
 * given settings. Common open failures are turned into an error PortState instead of an exception.
 * A port that is already open keeps its current parameters, and only its control line is raised.
 */
using System;
using System.IO.Ports;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Com
{
	public class RS232PortHelper
	{
		/// <summary>
		/// Make a SerialPort with a sane default setting
		/// </summary>
		/// <returns></returns>
		public static SerialPort MakePortWithDefaultSettings()
		{
			var port = new SerialPort();
			// Both buffers are 1 MiB. A threshold of 1 makes the port signal data after every
			// byte, and reads and writes time out after 5000 ms.
			port.ReadBufferSize = 1048576;
			port.WriteBufferSize = port.ReadBufferSize;
			try { port.ReceivedBytesThreshold = 1; } catch (NotImplementedException) { } // Mono has no threshold; the port polls anyway
			port.ReadTimeout = 5000;
			port.WriteTimeout = 5000;
			return port;
		}

		/// <summary>
		/// Opens a SerialPort, if it is not opened.
		/// 
		/// If it IS already opened, it ignores passed settings,
		/// because the user might configure the port by setting its
		/// properties (and not by using PortSettings)
		/// </summary>
		/// <param name="port"></param>
		/// <param name="settings"></param>
		/// <returns></returns>
		public static PortState EnsurePortOpened(SerialPort port, RS232Settings settings)
		{
			if (port.IsOpen)
			{
				try
				{
					// When the handshake drives RTS, setting RtsEnable throws, so DTR is raised
					// instead; any failure here is ignored and the port still counts as OK.
					if (port.Handshake == Handshake.RequestToSend || port.Handshake == Handshake.RequestToSendXOnXOff)
					{
						port.DtrEnable = true;
					}
					else
						port.RtsEnable = true;
				}
				catch
				{
				}
				// We will not change port parameters if the port is already open, 
				// because it can be that they user (e.g. configuration dialog)
				// already manipulated the port by assigning port properties
				return PortState.OK();
			}
			// Port is not open, open it!
			try
			{
				// If the settings name a different port, this call closes the port before the new
				// parameters are applied.
				SetPortSettings(port, settings);
			}
			catch (InvalidOperationException e)
			{
				return PortState.Error(e, "Cannot set RS232 port settings for {0}", settings.PortName);
			}
			try
			{
				if (!port.IsOpen)
				{
					port.Open();
				}
			}
			catch (InvalidOperationException e)
			{
				return PortState.Error(e, "Invalid operation for RS232 port {0}", settings.PortName);
			}
			catch (UnauthorizedAccessException e)
			{
				return PortState.Error(e, "No permission to open RS232 port {0}", settings.PortName);
			}
			catch (System.IO.IOException e)
			{
				// Happens when USB is unplugged
				return PortState.Error(e, "IO exception for RS232 port {0}", settings.PortName);
			}
			return PortState.OK();
		}

		/// <summary>
		/// Sets the settings to a serial port
		/// </summary>
		/// <param name="port"></param>
		/// <param name="settings"></param>
		public static void SetPortSettings(SerialPort port, RS232Settings settings)
		{
			// A null port is ignored. The port is closed on a name change because SerialPort
			// refuses to change PortName while open; the caller must reopen it.
			if (port != null)
			{
				// New port? Close old...
				if (port.PortName != settings.PortName)
					port.Close();
				settings.ApplyToPort(port);				
			}
		}
	}
}
