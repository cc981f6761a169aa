using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using IXNODEX;
using log4net;

namespace IXNODEX.ForceCal.ForceMeterReaders
{
	public abstract class BaseLineForceMeterProtocol : SerialForceMeterProtocol
	{
		private static readonly ILog _logger = log4net.LogManager.GetLogger(typeof(BaseLineForceMeterProtocol));

		public abstract ForceOrMVpVValue ParseLatestWholeLine(string line);

		public override ForceOrMVpVValue ParseBuffer(byte[] bytes, out int parsedBytes)
		{
			var s = Encoding.ASCII.GetString(bytes);
			_logger.Debug("Received: " + s);
			string lineSeparator = "\n";
			const string clReturn = "\r";
			var lines = s.Split(new[] {  lineSeparator, clReturn }, StringSplitOptions.None);

			//get latest non-empty line, not containing a "?" and not being an echo to e.g. "l\r\n"-Request
			if (lines.Length < 3) {
				//We have at least two \r\n
				parsedBytes = 0;
				return null;
			}
			//'- 2',  because last line is always empty, because we have a newline at the end.
			int lineIndex = 0;
			for (int i = lines.Length - 2; i >= 0; i--) {
				if (lines[i].Trim() != "" && lines[i] != "?") {
					lineIndex = i;
					break;
				}
			}

			if (lineIndex == 0) {
				//no line available at all
				parsedBytes = 0;
				return null;
			}

			string wholeLine = lines[lineIndex];
			var reading = ParseLatestWholeLine(wholeLine);
			if (reading == null)
				parsedBytes = 0;
			else
				parsedBytes = lines.Take(lineIndex + 1).Sum(l => l.Length + lineSeparator.Length);
			return reading;
		}
	}

	public class ClipXForceMeterProtocol : ForceMeterProtocol
	{
		public override string Name { get { return "ClipX"; } }
		public string Unit = "mV/V";

		public ClipXForceMeterProtocol()
		{
			RequestCommandString = "SDO? 0x44f0,5\r\n";
		}

		public override ForceOrMVpVValue ParseBuffer(byte[] bytes, out int parsedBytes)
		{
			var msg = Encoding.ASCII.GetString(bytes) ?? "";
			var lines = msg.SplitIntoLines();
			var lastLine = lines.LastOrDefault();
			if (lastLine.IsNullOrWhitespace()) {
				parsedBytes = 0;
				return null;
			}

			var readingValue = ForceOrMVpVValue.TryFromString(lastLine + " " + Unit);
			if (readingValue != null)
				parsedBytes = bytes.Length; //we need "complete" strings, so have to complete buffer. Only use the last line of that string
			else
				parsedBytes = 0;

			return readingValue;
		}
	}

	public class ClipXForceMeterReader : TCPIPForceMeterReader
	{
		private static readonly ILog _logger = log4net.LogManager.GetLogger(typeof(ClipXForceMeterReader));
		public ClipXForceMeterReader(string ipAddress, int requestIntervalMs)
			: this(IPAddress.Parse(ipAddress), requestIntervalMs)
		{}
		public ClipXForceMeterReader(IPAddress ipAddress, int requestIntervalMs)
			: base(ipAddress, 55000, new ClipXForceMeterProtocol(), requestIntervalMs)
		{ }

		public void Tare()
		{
			Send("SDO 0x4410,4,0\r\n");
		}

		public double ReadFloat(string addrString)
		{
			_requestsEnabled = false;
			try {
				ClearReceiveBuffer();
				Send("SDO? " + addrString + "\r\n");
				var answer = WaitForAnswerLine(2000);
				if (answer.IsNullOrWhitespace())
					throw new IXNODEXException("No answer to read command " + addrString);
				return Helper.Numbers.String2Double(answer);
			}
			finally {
				//in case of heavy exception usage after resume, we must ensure requestabled is enabled again
				_requestsEnabled = true;
			}
		}

		public void CorrectSensitivityError(WeightValue[,] adjustmentMeasurments)
		{
			var eOld10 = adjustmentMeasurments[0, 0].g; //electric value in g
			var eNew10 = adjustmentMeasurments[0, 1].g;
			var eOld20 = adjustmentMeasurments[1, 0].g;
			var eNew20 = adjustmentMeasurments[1, 1].g;
			var A = (eNew20 - eNew10) / (eOld20 - eOld10);

			var eo1 = ReadFloat("0x4416,1");
			var eo2 = ReadFloat("0x4416,3");
			var ed1 = ReadFloat("0x4416,2");
			var ed2 = ReadFloat("0x4416,4");
			var Nd = (eo2 - eo1) / (ed2 - ed1);

			var a = A * (ed1 - ed2) + eNew10;
			var b = A * (ed2 - eOld10) + eNew10;
			var neO = (b - ed1) * Nd + eo1;

			Send("SDO 0x4416,3," + ((float) neO).ToString().Replace(",", ".") + "\r\n");
			_logger.InfoFormat("Adjustment: changed electric value for {0} ({1} -> {2})", ed2, eo2, neO);
		}
	}

	public class FCForceMeterProtocol : SerialForceMeterProtocol
	{
		public override string Name { get { return "FC"; } }

		public override SerialComPortSettings DefaultSettings
		{
			get {
				const string comString = "COM1"; 
				var settings = new SerialComPortSettings(comString);
				settings.BaudRate = 38400;
				settings.DataBits = 8;
				settings.Parity = Parity.None;
				settings.StopBits = StopBits.One;
				return settings;
			}
		}

		public FCForceMeterProtocol()
		{
			RequestCommandString = "?";
		}

		public override ForceOrMVpVValue ParseBuffer(byte[] bytes, out int parsedBytes)
		{
			var msg = Encoding.ASCII.GetString(bytes) ?? "";
			var lines = msg.SplitIntoLines();
			//use the last valid line
			var lastLine = lines.LastOrDefault();
			if (lastLine.IsNullOrWhitespace()) {
				parsedBytes = 0;
				return null;
			}
			//E.g. "?-10.022kN"
			var readingForce = ForceValue.TryFromString(lastLine);
			if (readingForce != null)
				parsedBytes = bytes.Length; //we need "complete" strings, so have to complete buffer. Only use the last line of that string
			else
				parsedBytes = 0;
			return ForceOrMVpVValue.Try(readingForce);
		}
	}

	public class FHForceMeterProtocol : SerialForceMeterProtocol
	{
		public override string Name { get { return "FH"; } }

		public override SerialComPortSettings DefaultSettings
		{
			//default of IXNODEX
			get { return SerialComPortSettings.DefaultIXNODEX; }
		}

		public FHForceMeterProtocol()
		{
			RequestCommandString = "9";
		}

		public override ForceOrMVpVValue ParseBuffer(byte[] bytes, out int parsedBytes)
		{
			if (bytes.Length < 7) {
				//1 for direction ("1" for negative force), 6 for value
				parsedBytes = 0;
				return null;
			}

			parsedBytes = int.MaxValue; //just simple, large number
			if (bytes.Length == 7) {
				//E.g. contains: "1010614" = -101.0614g
				//we can parse this better as string
				var s = Encoding.ASCII.GetString(bytes);
				bool isNegative = s[0] == '1';
				var valueString = s.Substring(1);
				double? value = (isNegative ? -1 : 1) * Helper.Numbers.TryString2Double(valueString, false);
				if (value == null)
					return null;
				
				//this way, print "4.5 kN" or "4500 N" exactly
				if (ReadingsUnit == ForceUnit.kN)
					return ForceOrMVpVValue.Try(ForceValue.FromkN(value.Value));

				return ForceOrMVpVValue.Try(ForceValue.FromN(value.Value));
			}

			return null;
		}
	}

	public class FLForceMeterProtocol : BaseLineForceMeterProtocol
	{
		public override string Name { get { return "FL"; } }
		public override SerialComPortSettings DefaultSettings
		{
			//default of IXNODEX
			get { return SerialComPortSettings.DefaultIXNODEX; }
		}

		public FLForceMeterProtocol()
		{
			//Output "C:<Value>". Alias 'C' then means GetCurrentMeasurement
			RequestCommandString = "l";
		}

		public override ForceOrMVpVValue ParseLatestWholeLine(String line)
		{
			//hack: a typical line would be "C:0.48 T:0.48 kN", but we don't care about other values apart from current measurement
			var s = line.RemoveAnyOf("C:", "T:");
			var forceValue = ForceValue.TryFromString(s);
			return ForceOrMVpVValue.Try(forceValue);
		}
	}
}
