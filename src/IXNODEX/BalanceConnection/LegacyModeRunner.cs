using System;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Text;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.BalanceConnection.Querier;
using IXNODEX.BalanceConnection.Remote;
using IXNODEX.Com;
using ManagedWinapi.Windows;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// The work of the simple (legacy) mode that LegacyConfiguration describes: one serial balance
	/// read through an RS232Port and the serial weight parser, its command sent on the command key
	/// (SendCommand) or every TimerInterval (RegularQuerier), and each weight typed per OutputFlag
	/// into the remembered target window or, without one, the focused window.
	/// </summary>
	public class LegacyModeRunner : IDisposable
	{
		private readonly SerialWeightValueParser _parser = new SerialWeightValueParser(null);
		private readonly WindowInputSimulator _typist = new WindowInputSimulator(WindowInputSimulator.TypingStyles.FireAndForget);
		private readonly bool _ownsPort;
		private RegularQuerier _querier;

		public LegacyConfiguration Configuration { get; }
		public Com.IComPort Port { get; }
		public string LastValue { get; private set; }

		/// <summary>Raised with the value and unit of each weight read.</summary>
		public event Action<string, string> WeightReceived;

		/// <summary>A port given here (e.g. a DummyInputPort) is used instead of the RS232Port of the settings.</summary>
		public LegacyModeRunner(LegacyConfiguration configuration, Com.IComPort port = null)
		{
			Configuration = configuration;
			_ownsPort = port == null;
			Port = port ?? new RS232Port(configuration.GetRS232Settings());
			_parser.ParsedDataAvailable += OnParsed;
		}

		/// <summary>Opens the port and, in the timer mode, starts sending the command every TimerInterval.</summary>
		public PortState Start()
		{
			Port.DataReceived += OnDataReceived;
			var state = Port.Open();
			Port.Check(); // starts the port's polling thread
			if ((LegacyTransmitMode)Configuration.TransmitMode == LegacyTransmitMode.TRANSMIT_TIMER)
			{
				var interval = TimeSpan.Parse(Configuration.TimerInterval, CultureInfo.InvariantCulture);
				_querier = new RegularQuerier(Port, CommandFor((LegacyCommandMode)Configuration.CommandMode), Math.Max(100, (int)interval.TotalMilliseconds));
				_querier.Active = true;
			}
			return state;
		}

		/// <summary>Sends the command of the command mode once (the command key).</summary>
		public Result SendCommand() => Port.Send(CommandFor((LegacyCommandMode)Configuration.CommandMode));

		/// <summary>The balance command of a command mode: send stable value, send immediate value, tare.</summary>
		public static RawData CommandFor(LegacyCommandMode mode)
		{
			var command = mode == LegacyCommandMode.CMD_SSIV ? "SI" : mode == LegacyCommandMode.CMD_TARE ? "T" : "S";
			return new RawData(command + "\r\n", Encoding.ASCII);
		}

		/// <summary>The SendKeys text typed for a weight: the parts OutputFlag selects, in the flag order.</summary>
		public static string TextFor(LegacyConfiguration configuration, string value, string unit, DateTime time)
		{
			var escaper = SendKeysEscaper.Instance;
			var flag = configuration.OutputFlag;
			var text = new StringBuilder();
			if (flag.HasFlag(LegacyConfiguration.OutputTypes.Value)) text.Append(escaper.escape(value));
			if (flag.HasFlag(LegacyConfiguration.OutputTypes.Macro1)) text.Append(configuration.DeviceMacro1);
			if (flag.HasFlag(LegacyConfiguration.OutputTypes.Unit)) text.Append(escaper.escape(unit));
			if (flag.HasFlag(LegacyConfiguration.OutputTypes.Macro2)) text.Append(configuration.DeviceMacro2);
			if (flag.HasFlag(LegacyConfiguration.OutputTypes.Date)) text.Append(escaper.escape(time.ToShortDateString()));
			if (flag.HasFlag(LegacyConfiguration.OutputTypes.Macro3)) text.Append(configuration.DeviceMacro3);
			if (flag.HasFlag(LegacyConfiguration.OutputTypes.Time)) text.Append(escaper.escape(time.ToLongTimeString()));
			if (flag.HasFlag(LegacyConfiguration.OutputTypes.Macro4)) text.Append(configuration.DeviceMacro4);
			return text.ToString();
		}

		/// <summary>The remembered target window, or null when none is remembered or it is not found.</summary>
		public SystemWindow TargetWindow()
		{
			var parts = new[]
			{
				string.IsNullOrEmpty(Configuration.RememberProcessName) ? null : WindowIdentification.FromProcessName(Configuration.RememberProcessName),
				string.IsNullOrEmpty(Configuration.RememberWindowClass) ? null : WindowIdentification.FromClassNamePart(Configuration.RememberWindowClass),
				string.IsNullOrEmpty(Configuration.RememberWindowTitle) ? null : WindowIdentification.FromTitlePart(Configuration.RememberWindowTitle),
			}.Where(p => p != null).ToList();
			return parts.Count == 0 ? null : parts.Aggregate(WindowIdentification.And).GetMatchingWindow();
		}

		private int OnDataReceived(Com.IComPort port, byte[] dataBuffer, RawData data)
		{
			_parser.AppendData(data);
			return 0;
		}

		private void OnParsed(IPipelinePackageSource source, IComParser parser, ParsedData data)
		{
			if (!(data.GlobalGroup.Variables["weight"]?.Value is UnitValueVariableData weight))
				return;
			var value = weight.Value; // with the decimal separator of the DecimalDot setting
			LastValue = value + " " + weight.Unit;
			WeightReceived?.Invoke(value, weight.Unit);
			var text = TextFor(Configuration, value, weight.Unit, DateTime.Now);
			if (BCCoreAssemblyConfiguration.IsDemo) text = "[Demo] " + text;
			var window = TargetWindow();
			if (window != null) _typist.SendToWindow(window, text);
			else _typist.SendToCurrent(text);
			if (Configuration.Beep) SystemSounds.Beep.Play();
		}

		public void Dispose()
		{
			if (_querier != null) _querier.Active = false;
			Port.DataReceived -= OnDataReceived;
			Port.Close();
			if (_ownsPort) Port.Dispose();
		}
	}
}
