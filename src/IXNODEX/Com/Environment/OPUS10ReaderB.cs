/*
 * Reads an OPUS 10 over a serial line in plain text. Request wakes the device with blank and "!"
 * lines, waits for an "OPUS10: n" line, sends DAT, waits for "1: n", sends an empty line and waits
 * for "2: n". OnDataReceived parses incoming text into the three nullable fields, which
 * WaitForReceive polls. The result is cached for two seconds, so the three getters called one
 * after another share one exchange, and _lock keeps their exchanges from interleaving.
 */
using log4net;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace IXNODEX.Com.Environment
{
	public class OPUS10ReaderB : SerialSensorReader 
	{
		private const int DefaultTimeoutSeconds = 5;
		private const string OpusPrefix = "OPUS10";
		private const string Channel1Prefix = "1";
		private const string Channel2Prefix = "2";

		double? _opusID = null;
		double? _val1 = null;
		double? _val2 = null;

		DateTime _lastRequest;
		Values _lastValues;

		object _lock = new object();

		protected class Values
		{
			public int OpusID { get; set; }
			public double T { get; set; }
			public double H  { get; set; }
		}

		public OPUS10ReaderB(IXNODEX.SerialComPort port) : base(port)
		{
		}

		public override string SensorTypeName => "OPUS 10B";

		/// <summary>
		/// Finds at most one line per call, checking the ID prefix, then channel 1, then channel 2,
		/// and returns the index just past the match in the decoded text, or 0 if no complete line
		/// is present.
		/// </summary>
		protected override int OnDataReceived(byte[] dataBufferBytes, byte[] newData)
		{
			string data = _encoding.GetString(dataBufferBytes);
			_logger.Debug("Received[" + data.Length + "]: " + data);

			int endIndex;
			_opusID = TryExtractValue(data, OpusPrefix, out endIndex);
			if (_opusID.HasValue)
				return endIndex;

			_val1 = TryExtractValue(data, Channel1Prefix, out endIndex);
			if (_val1.HasValue)
				return endIndex;

			_val2 = TryExtractValue(data, Channel2Prefix, out endIndex);
			if (_val2.HasValue)
				return endIndex;

			return 0;
		}

		private double? TryExtractValue(string data, string prefix, out int endIndex)
		{
			// Accepts only digits after the prefix, so no sign or decimal point; "1: 235\r\n"
			// gives 235 and endIndex = m.Index + 8.
			string rx = prefix + ": (?<val>\\d+)[\\r]?\\n";
			Regex r = new Regex(rx);
			Match m = r.Match(data);
			if (m != null && m.Success)
			{
				string valstr = m.Groups["val"].Value;
				double val;
				if (double.TryParse(valstr, out val))
				{
					endIndex = m.Index + m.Length;
					return val;
				}
			}

			endIndex = 0;
			return null;
		}

		protected Values Request()
		{
			// _lastRequest only moves on success, so a failed exchange is retried on the very next
			// call.
			if (DateTime.Now - _lastRequest <= TimeSpan.FromSeconds(2))
				return _lastValues;

			if (!StartPacket(true)) return null;

			// Spam CR LF to make OPUS10 listen to us
			if (!SendString(" \r\n"))
				return null;

			// With three pauses of 900 ms, the wake-up alone takes about 2.7 s before any reply is
			// awaited.
			Thread.Sleep(900);
			if (!SendString(" \r\n"))
				return null;

			Thread.Sleep(900);
			if (!SendString("!\r\n"))
				return null;

			Thread.Sleep(900);
			if (!SendString("!\r\n"))
				return null;

			// Should receive "OPUS10"
			double? opusID = WaitForReceive(OpusPrefix);
			if (!opusID.HasValue) return null;

			// Send DAT CR LF
			SendString("DAT\r\n");

			// Should receive "1: ..."
			double? t = WaitForReceive(Channel1Prefix);
			if (!t.HasValue)
			{
				_logger.Warn("No answer on DAT 1");
				return null;
			}

			SendString("\r\n");

			// Should receive "2: ...."
			double? h = WaitForReceive(Channel2Prefix);
			if (!h.HasValue)
			{
				_logger.Warn("No answer on DAT 2");
				return null;
			}

			// The device sends tenths, so 235 becomes 23.5.
			_lastValues = new Values
			{
				OpusID = (int)opusID,
				T = ((double)t)/10.0,
				H = ((double)h)/10.0
			};
			_lastRequest = DateTime.Now;
			return _lastValues;
		}

		private double? WaitForReceive(string prefix)
		{
			// All three fields are cleared so that a value from an earlier step cannot satisfy
			// this wait.
			_opusID = _val1 = _val2 = null;
			var end = DateTime.Now.AddSeconds(DefaultTimeoutSeconds);
			// Checks every 100 ms for up to DefaultTimeoutSeconds, returning null on timeout.
			while (DateTime.Now < end)
			{
				if (prefix == OpusPrefix && _opusID.HasValue) return _opusID;
				if (prefix == Channel1Prefix && _val1.HasValue) return _val1;
				if (prefix == Channel2Prefix && _val2.HasValue) return _val2;

				Thread.Sleep(100);
			}

			return null;
		}

		public override double? GetTemperature()
		{
			lock (_lock)
			{
				var data = Request();
				if (data == null)
					return null;

				return data.T;
			}
		}

		public override double? GetRelHumidity()
		{
			lock (_lock)
			{
				var data = Request();
				if (data == null)
					return null;

				return data.H;
			}
		}

		/// <summary>
		/// This reader offers no pressure, absolute humidity, dew point or battery value; these
		/// throw.
		/// </summary>
		public override double? GetPressure()
		{
			throw new NotImplementedException();
		}

		public override string GetDeviceSerial()
		{
			lock (_lock)
			{
				var data = Request();
				if (data == null)
					return null;
				return data.OpusID.ToString();
			}
		}

		public override double? GetAbsHumidity()
		{
			throw new NotImplementedException();
		}

		public override double? GetDewPoint()
		{
			throw new NotImplementedException();
		}

		public override double? GetBatteryVoltage()
		{
			throw new NotImplementedException();
		}

		private static ILog _logger = log4net.LogManager.GetLogger(typeof(OPUS10ReaderB));
	}
}
