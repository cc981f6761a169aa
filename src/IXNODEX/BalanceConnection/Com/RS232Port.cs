/*
 * Wraps one SerialPort for an RS-232 device. It creates the port lazily, opens it, writes a wake
 * probe, and rebuilds its state whenever the attached settings object raises SettingsChanged.
 * Incoming bytes are polled from InternalTick, decoded as ASCII, kept across reads in an
 * accumulator, and split into messages at CRLF, CR or LF. Each message is passed on through
 * OnDataReceived. _portLock serialises writes and reads, and message events are raised only after
 * the lock is released. Closing disposes the SerialPort, so the next open or check builds a fresh
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.Com;
using log4net;

namespace IXNODEX.BalanceConnection.Com
{
	/// <summary>
    /// Implements serial port access to an RS-232 port
    /// </summary>
    public class RS232Port : SerialComPort, IRS232Port
    {
		#region Instance variables / constructors

		private static readonly ILog _logger = LogManager.GetLogger(typeof(RS232Port));

        private SerialPort _port;
		private object _portLock = new object();

		private RS232Settings _rs232Settings;
		public override String PortName { get { return this.RS232Settings.IfNotNull(s => s.PortName, null); } }
		public RS232Settings RS232Settings
		{
			get
			{
				return this._rs232Settings;
			}
			// Assigning the same instance does nothing. The old object is unsubscribed so its
			// later edits no longer reach this port, and a new non-null object is applied at once
			// through HandleSettingsChanged.
			set
			{
				if (this._rs232Settings == value)
					return;
				if (this._rs232Settings != null)
				{
					_rs232Settings.SettingsChanged -= HandleSettingsChanged;
					_logger.Debug("Received new RS232 settings object");
				}
				this._rs232Settings = value;
				if (this._rs232Settings != null)
				{
					_rs232Settings.SettingsChanged += HandleSettingsChanged;
					HandleSettingsChanged();
				}
			}
		}

		/// <summary>
		/// Order matters: the settings are applied to the existing port first, which may close it
		/// on a name change. Then the description is refreshed and the port is reopened and
		/// checked, and listeners get the state from before the change. When _port is still null,
		/// only EnsurePortOpened has an effect, and it creates the port.
		/// </summary>
		private void HandleSettingsChanged()
		{
			// To simplify, we just re-assign the settings to the serial port and "lose" them during this process
			// because it is next to impossible to synchronize access to Portname, Baudrate, etc.
			var originalState = this.LatestState;
			RS232PortHelper.SetPortSettings(this._port, this.RS232Settings);
			ResolveDevDescription();
			EnsurePortOpened();
			Check();
			OnStateChanged(originalState);
		}

		private bool _disposed = false;
        /// <summary>
        /// The buffer size matches the 1000-byte read in PortDataReceived. The accumulator holds
        /// any unterminated tail until a later read completes it.
        /// </summary>
        private byte[] _receiveBuffer = new byte[1000];
		private StringBuilder _receiveAccumulator = new StringBuilder();

		public RS232Port()
		{
		}

		public RS232Port(RS232Settings rs232Settings)
			: this()
		{
			this.RS232Settings = rs232Settings;
		    ResolveDevDescription(); // Not in the settings set because only should be called once!
		}

		#endregion

		#region IDescribeable

		public override string Description
		{
			get
			{
				if (this.RS232Settings == null)
					return "RS-232 Port";
				// For example, "COM3 [9600 Baud, 8 bits, 1 stop]", followed by " - " and the
				// device description when one was resolved.
				var s = this.RS232Settings.PortName + " [" + this.RS232Settings.ToString() + "]";
				if (_devDescription != null)
					s += " - " + _devDescription;
				return s;
			}
		}		

		public override string DescriptionShort
		{
			get
			{
				if (this.RS232Settings == null)
					return "RS-232";
				return this.RS232Settings.PortName;
			}
		}

		#endregion

		#region Dispose pattern

        protected override void Dispose(bool disposing)
        {
			if (_disposed) return;
			try
			{
				if (disposing)
				{
					// free managed resources
					if (_port != null)
					{
						_port.Dispose();
						_port = null;
					}
				}
				// free unmanaged resources
				_disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
        }

	    private void ResolveDevDescription()
	    {
            // Without a usable port name, no description is looked up and any earlier one is
            // cleared.
            if (this.RS232Settings == null || this.RS232Settings.PortName.IsNullOrWhitespace())
            {
                this._devDescription = null;
            }
            else
            {
                this._devDescription = GetPortDescription(this.RS232Settings.PortName).IfNotNull(p => p.Description);
            }
        }

		#endregion

		#region Implementation of Port


		protected override void InitInternal(ComPortConfiguration configuration)
		{
			// Any configuration other than RS232PortConfiguration is rejected with an exception. A
			// null RS232Settings inside it is accepted and detaches the current settings.
			var config = configuration as RS232PortConfiguration;
			if (config == null)
				throw new Exception("No or invalid configuration given!");
			this.RS232Settings = config.RS232Settings;
			_logger.Debug("Initing RS232 port " + this.Description);
        }

		protected override ComPortConfiguration GetConfigurationInternal()
		{
			// The same settings instance is handed out, so later edits by the caller raise
			// SettingsChanged on this port.
			var config = new RS232PortConfiguration()
			{
				RS232Settings = this.RS232Settings
			};
			return config;
		}

        protected override Result CloseInternal()
        {
			_logger.Debug("Closing RS232 port " + this.Description);
	        // The state becomes "Closed" even if Close or Dispose throws; in that case the
	        // exception still propagates after the finally block.
	        try
	        {
		        if (_port != null)
		        {
			        _port.Close();
			        _port.Dispose();
			        _port = null;
		        }
	        }
	        finally
	        {
		        LatestState = PortState.Error("Closed");
	        }
	        return Result.Success();
		}

		protected override PortState OpenInternal()
		{
			return EnsurePortOpened();
		}

		protected override PortState CheckInternal()
		{
			if (_disposed)
				return PortState.Error("Port disposed");
			return EnsurePortOpened();
		}

		#endregion

		/// <summary>
		/// A port that was never created returns an error result instead of throwing. A failed
		/// write marks the state as an error and rethrows to the caller.
		/// </summary>
		protected override Result SendInternal(byte[] bytes)
		{
			try
			{
				if (_port == null)
					return Result.Error("Port not initialized/enabled.");
				lock (_portLock)
				{
				    _port.Write(bytes, 0, bytes.Length);
				}
				return Result.Success();
			}
			catch (Exception ex)
			{
				Helper.HandleMessageBox(ex + "N0COMM: No response receiving from Connected port", false);
				// No answer, maybe because port is closed?
                LatestState = PortState.Error(ex, "N0COMM: No response receiving from Connected port", this);
				throw;
			}
		}

		/// <summary>
		/// Returns an error without touching the port when the base class says it should not be
		/// open. The wake probe is sent only for a freshly created port or after a state that was
		/// not OK. If opening failed, the probe write throws, and its error replaces the state from
		/// the helper.
		/// </summary>
		private PortState EnsurePortOpened()
		{
			if (!ShouldBeOpen)
				return PortState.Error("Closed");
			var isNew = false;
			if (_port == null)
			{
				// Make port!
				isNew = true;
				this._port = MakePort();
			}
			var state = RS232PortHelper.EnsurePortOpened(_port, RS232Settings);
			if (isNew || !LatestState.IsOK)
			{
				// Probe to wake the device
				try
				{
					var wakeMsg = Encoding.UTF8.GetBytes("AS"); //dummystring (charset is then only UTF-8)
					_port.Write(wakeMsg, 0, wakeMsg.Length);
				}
				catch (Exception ex)
				{
					Helper.HandleMessageBox(ex + ": N0COMM: No response receiving from Connected port", false);
					state = PortState.Error(ex, "N0COMM: No response receiving from Connected port", this);
				}
			}
			LatestState = state;
			return state;
		}

		private SerialPort MakePort()
		{
		    _logger.Debug("Creating RS232 port " + this.Description);
            
			var port = RS232PortHelper.MakePortWithDefaultSettings();
			
			port.ErrorReceived += PortErrorReceived;
			return port;
		}

		/// <summary>
		/// Only logs the event; serial errors do not change the port state here.
		/// </summary>
		private void PortErrorReceived(object sender, SerialErrorReceivedEventArgs e)
		{
			_logger.Debug(
				"RS232 " + this.Description + " port error: " + e);
			switch (e.EventType)
			{
				case SerialError.RXParity:
					break;
				case SerialError.TXFull:
					break;
			}
		}
		
		/// <summary>
		/// Called from InternalTick with null arguments. Each call reads at most 1000 bytes that
		/// are already waiting and returns early when the port is closed or empty.
		/// </summary>
		private void PortDataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			List<RawData> datas = new List<RawData>();
            int count;
			lock (_portLock)
			{
                // Could already been closed again!
			    if (_port == null || !_port.IsOpen)
			        return;
                // Just receive what we have (it can be less than we want or even zero)
			    if (_port.BytesToRead == 0)
                    return;
                count = _port.Read(_receiveBuffer, 0, 1000);
                if (count <= 0)
                    return;
                // Convert to string and add to existing ones
                var str = Encoding.ASCII.GetString(_receiveBuffer, 0, count);
				_receiveAccumulator.Append(str);
                // Split the content in one or length packets.
                // Packets are defined as being terminated by \n or \r\n, or \r 
                // This handling is a little tricky: I had the rule that \r ends the string, but it came out that this is not true: some devices send a \r without terminating!
				// But as a result, it can be that e.g. a single packet is split in two and one returned with each split part.
                var receivedStr = _receiveAccumulator.ToString();
                while (true)
                {
                    int idxStart;
                    int termLength;
                    var idxCRLF = receivedStr.IndexOf("\r\n", StringComparison.Ordinal);
                    var idxCR = receivedStr.IndexOf("\r", StringComparison.Ordinal);
                    var idxLF = receivedStr.IndexOf("\n", StringComparison.Ordinal);
                    // The earliest terminator wins, and CRLF beats a CR at the same position. For
                    // example, "12.5 g\r\nST" yields "12.5 g\r\n" and keeps "ST". If one read ends
                    // in "\r" and the next starts with "\n", the CR ends one message and the lone
                    // LF becomes a message of its own.
                    if (idxCRLF >= 0 && (idxCR < 0 || idxCRLF <= idxCR) && (idxLF < 0 || idxCRLF <= idxLF))
                    {
                        idxStart = idxCRLF;
                        termLength = 2;
                    }
                    else if (idxCR >= 0 && (idxLF < 0 || idxCR <= idxLF))
                    {
                        idxStart = idxCR;
                        termLength = 1;
                    }
                    else if (idxLF >= 0)
                    {
                        idxStart = idxLF;
                        termLength = 1;
                    }
                    else
                    {
                        // No terminator found, back to receiving
                        break;
                    }

                    // Each message keeps its terminator bytes.
                    var part = receivedStr.Substring(0, idxStart + termLength);
                    if (!String.IsNullOrEmpty(part))
                    {
                        var data = Encoding.ASCII.GetBytes(part);
                        datas.Add(new RawData(data));
                    }

                    // Continue with rest
                    receivedStr = receivedStr.Substring(idxStart + termLength);
                }
                // Only the unterminated remainder stays in the accumulator for the next read.
                _receiveAccumulator.Clear();
				_receiveAccumulator.Append(receivedStr);
			} // End lock

			// Do all data events outside of lock!!!
		    if (count > 0)
		    {
		        foreach (var data in datas)
		        {
		            _logger.Debug("RS232 " + this.Description + " received: " + data.ToEncodedString());
		            OnDataReceived(data);
		        }
		    }
		}

		public override string ToString()
		{
			return this.Description;
		}

		/// <summary>
		/// The comparison is exact and case-sensitive against the upper-cased stored name, so
		/// "com3" does not match "COM3".
		/// </summary>
		public bool HasPortName(string portName)
		{
			if (this.RS232Settings == null)
				return false;
			return this.RS232Settings.PortName == portName;
		}

		/// <summary>
		/// Polls for received data on every tick while the port is open. Exceptions are logged
		/// here, not passed to the tick caller.
		/// </summary>
		protected override void InternalTick(long tickCnt)
		{
			if (_port == null || !_port.IsOpen) return;
			try 
			{
				PortDataReceived(null, null);
			}
			catch(Exception ex)
			{
				_logger.Error("InternalTick error: " + ex.Message);
			}
		}

		
	}
}
