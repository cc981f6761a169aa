/*
 * Runs the OPUS 20 request/answer protocol over a transport that subclasses supply through
 * ConnectInternal, SendInternal and ReadInternal. Each query connects if needed, clears the
 * receive buffer, sends the request bytes, then reads and parses the request's expected answer
 * every 5 ms for up to a second. DoRequest returns null if it cannot connect, gets no matching
 * answer in time or the answer is marked as an error, and the getters map each measurement to a
 * channel number.
 */
using IXNODEX.Com.Environment.OPUS20Protocol;
using log4net;
using System;
using System.Text;
using System.Threading;

namespace IXNODEX.Com.Environment
{
	public abstract class OPUS20Reader : SensorReader
	{
		public abstract bool Connected { get; }
		protected abstract void ConnectInternal();
		protected abstract void ReadInternal();
		protected abstract void SendInternal(byte[] bytes);

		protected int BufferLength { get { return this.ReceiveBuffer.Length; } }

		protected void AddToBuffer(byte[] data)
		{
			this.ReceiveBuffer.Add(data, data.Length);
		}

		protected void AddToBuffer(byte[] data, int receivedCount)
		{
			this.ReceiveBuffer.Add(data, receivedCount);
		}

		protected IXNODEX.Com.ReceiveBuffer ReceiveBuffer = new IXNODEX.Com.ReceiveBuffer();

		public OPUS20Reader()
		{

		}

		/// <summary>
		/// Returns the Answer object that the request carries, filled in by Parse, rather than a
		/// new one.
		/// </summary>
		private Answer DoRequest(Request req)
		{
			if (!EnsureConnected())
			{
				LogError("Not connected, cannot send request.");
				return null;
			}

			_logger.Debug("Going to send request: " + req);

			SendRequest(req);

			_logger.Debug("Send request, waiting for answer to request: " + req);

			var expectedAnswer = req.ExpectedAnswer.ThrowIfNull("No expected answer set!");
			WaitForAnswer(expectedAnswer);

			// Set on timeout by WaitForAnswer.
			if (expectedAnswer.IsError)
			{
				_logger.Error("Received ERRORNEOUS answer: " + expectedAnswer);
				LogError(expectedAnswer.Message);
				return null;
			}
			_logger.Debug("Received answer: " + expectedAnswer);
			return expectedAnswer;
		}

		/// <summary>
		/// Tries one connect per request; Connect logs and swallows failures, so the Connected
		/// check decides.
		/// </summary>
		private bool EnsureConnected()
		{
			if (Connected)
				return true;

			Connect();
			return Connected;
		}

		public void Connect()
		{
			try
			{
				ConnectInternal();
			}
			catch (Exception ex)
			{
				LogError("Cannot connect to OPUS20: " + ex.Message);
			}
		}

		private void SendRequest(Request req)
		{
			// Cleared before sending so that bytes left from an earlier answer are not parsed as
			// this one.
			ReceiveBuffer.Clear();
			var bytes = req.GetBytes();
			Send(bytes);
		}

		private void Read()
		{
			ReadInternal();
		}

		private void Send(byte[] bytes)
		{
			SendInternal(bytes);
		}

		/// <summary>
		/// OK, a device-stated error and unexpected content end the wait; any other status keeps
		/// polling until the timeout.
		/// </summary>
		private void WaitForAnswer(Answer deviceInfoAnswer, int timeoutMs = 1000)
		{
			var now = DateTime.Now;
			var end = now.AddMilliseconds(timeoutMs);
			while (DateTime.Now < end)
			{
				Read();

				// Parsed under the buffer's SyncRoot so the data is not read while it is being
				// added to.
				lock (ReceiveBuffer.SyncRoot)
				{
					var status = deviceInfoAnswer.Parse(ReceiveBuffer.Data);
					if (status == Answer.ParserStatus.OK)
						return;
					if (status == Answer.ParserStatus.DeviceStatedError)
						return;
					if (status == Answer.ParserStatus.UnexpectedContent)
						return;
				}
				Thread.Sleep(5);
			}

			deviceInfoAnswer.IsError = true;
			deviceInfoAnswer.Message = "No matching answer received within time.";
		}

		public class DeviceInfo
		{
			public string DeviceName { get; set; }
			public string Serial { get; set; }
			public string MAC { get; set; }
		}

		/// <summary>
		/// Sends three requests in turn (MAC, device name, version info); a failed request or
		/// missing field returns null and skips the rest.
		/// </summary>
		public DeviceInfo GetDeviceInfo()
		{
			var device = new DeviceInfo();

			Request req;

			// MAC
			req = DeviceInfoRequest.ForMAC();
			var macAnswer = DoRequest(req) as DeviceInfoAnswer;
			if (macAnswer == null)
				return null;
			var mac = macAnswer.MAC;
			if (mac == null)
				return null;
			device.MAC = mac;

			// Device name
			req = DeviceInfoRequest.ForDeviceName();
			var deviceNameAnswer = DoRequest(req) as DeviceInfoAnswer;
			if (deviceNameAnswer == null)
				return null;
			var deviceName = deviceNameAnswer.DeviceName;
			if (deviceName == null)
				return null;
			device.DeviceName = deviceName;

			// Device version info = serial
			req = DeviceInfoRequest.ForDeviceVersionInfo();
			var versionAnswer = DoRequest(req) as DeviceInfoAnswer;
			if (versionAnswer == null)
				return null;
			var serial = versionAnswer.DeviceSerial;
			if (serial == null)
				return null;
			device.Serial = serial;

			return device;
		}

		public double? GetChannelValue(int channelNr)
		{
			// Channel numbers fit the ushort cast; 10020 is well below 65535.
			var req = ChannelValueRequest.ForChannel((ushort)channelNr);
			var deviceInfoAnswer = DoRequest(req) as ChannelValueAnswer;
			if (deviceInfoAnswer == null)
				return null;

			return deviceInfoAnswer.Value;
		}

		public override double? GetTemperature()
		{
			return GetChannelValue(100);
		}

		public override double? GetRelHumidity()
		{
			return GetChannelValue(200);
		}

		public override double? GetPressure()
		{
			throw new NotImplementedException();
		}

		public override double? GetAbsHumidity()
		{
			return GetChannelValue(205);
		}

		public override double? GetDewPoint()
		{
			return GetChannelValue(110);
		}

		public override double? GetBatteryVoltage()
		{
			return GetChannelValue(10020);
		}

		public override string SensorTypeName => "OPUS 20";

		/// <summary>
		/// Needs all three GetDeviceInfo answers, even though only the serial is used.
		/// </summary>
		public override string GetDeviceSerial()
		{
			var info = GetDeviceInfo();
			if (info == null)
				return null;
			return info.Serial;
		}

		private static ILog _logger = log4net.LogManager.GetLogger(typeof(OPUS20Reader));
	}
}
