using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Configuration;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.BalanceConnection.Parser.Protocol;
using IXNODEX.BalanceConnection.Triggers;
using log4net;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// Runs what the user configured: the inputs (a port and its parser each), the outputs and
	/// filters, and the triggers. Each package an input's parser makes goes on to the outputs
	/// linked to that input; each output hands it on to its own sinks.
	/// </summary>
	public class Coordinator : IComPortHaverRepository
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(Coordinator));

		private readonly List<Input> _inputs = new List<Input>();
		private readonly List<IOutputPipelineElement> _outputs = new List<IOutputPipelineElement>();
		private readonly List<BCTriggerBase> _triggers = new List<BCTriggerBase>();

		public event Action InputPortsChanged;
		public event Action OutputsChanged;
		public event Action TriggersChanged;

		public UserInstanceConfiguration InstanceConfiguration { get; }

		/// <summary>
		/// While paused, parsed packages are counted but not handed on.
		/// </summary>
		public bool Paused { get; set; }

		public static bool DemoExpired => BCCoreAssemblyConfiguration.DemoExpired;

		public List<string> IdOfCreatedOSDDiagrams { get; set; } = new List<string>();

		public IEnumerable<IInput> Inputs => _inputs.ToList();
		public IEnumerable<IOutputPipelineElement> Outputs => _outputs.ToList();
		public IEnumerable<BCTriggerBase> Triggers => _triggers.ToList();

		/// <param name="beforeOutputs">Runs before the outputs are made: the start sets there the OSD
		/// window repository, which the OSD outputs need as they are made and which needs this Coordinator.</param>
		public Coordinator(UserInstanceConfiguration instanceConfiguration, Action<Coordinator> beforeOutputs = null)
		{
			InstanceConfiguration = instanceConfiguration;
			instanceConfiguration.Coordinator = this;
			ComPortHaver.Repository = this;
			beforeOutputs?.Invoke(this);

			foreach (var cfg in instanceConfiguration.Inputs)
			{
				try { AddInput(CreateInput(cfg), false); }
				catch (Exception ex) { _logger.Error("Could not create input " + cfg.UserDescription, ex); }
			}
			foreach (var cfg in instanceConfiguration.Outputs)
			{
				try
				{
					var output = (IOutputPipelineElement)Activator.CreateInstance(Type.GetType(cfg.OutputTypeName, true));
					output.Init(cfg);
					_outputs.Add(MigrateOldKeyPressOutput(output, cfg));
				}
				catch (Exception ex) { _logger.Error("Could not create output " + cfg.OutputTypeName, ex); }
			}
			foreach (var output in _outputs)
			{
				foreach (var id in output.TmpSourceIDs ?? new List<Guid>())
				{
					var source = FindSource(id);
					if (source == null) continue;
					output.AddSource(source);
					source.AddSink(output);
				}
				if (output is OutputOnInputPort onInput) onInput.Input = GetByID(onInput.InputID); // the output's target, saved by its ID
				if (output is IOutputPort port && port.Enabled) port.Check(); // as AddInput checks an input: ports that open in Check (ODBC) open
			}
			foreach (var cfg in instanceConfiguration.Triggers.Where(t => t.Trigger != null))
				AddTrigger(cfg.Trigger, false);
		}

		#region inputs

		/// <summary>
		/// A port that the program knows: one that an input uses, or a serial port of this computer.
		/// </summary>
		public class KnownInputPort
		{
			public IBCComPort ComPort { get; set; }
			public List<IInput> Inputs { get; set; } = new List<IInput>();
			public bool IsConfigured => Inputs.Count > 0;
			public override string ToString() => ComPort.Description;
		}

		public IEnumerable<KnownInputPort> KnownInputPorts
		{
			get
			{
				var known = _inputs.GroupBy(i => i.Port)
					.Select(g => { var k = new KnownInputPort { ComPort = g.Key }; k.Inputs.AddRange(g); return k; })
					.ToList();
				var usedNames = known.Select(k => k.ComPort).OfType<RS232Port>().Select(p => p.PortName).ToList();
				foreach (var name in SerialPort.GetPortNames().Except(usedNames))
					known.Add(new KnownInputPort { ComPort = new RS232Port(new RS232Settings(name, 9600, 8, StopBits.One, Parity.None, Handshake.None)) });
				return known;
			}
		}

		public class Input : IInput
		{
			private readonly List<IPipelinePackageSink> _sinks = new List<IPipelinePackageSink>();

			public Guid ID { get; set; } = Guid.NewGuid();
			public bool Enabled { get; set; } = true;
			public string UserDescription { get; set; }
			public IBCComPort Port { get; set; }
			public IComParser Parser { get; set; }
			public IDeviceInstance DeviceInstance { get; set; }
			public InputStatistics Statistics { get; } = new InputStatistics();
			public Encoding Encoding { get; set; }
			public int? ParserBufferTime { get; set; }
			public int? ResponseTimeoutMs { get; set; }

			public string Description => Port?.Description;
			public string DescriptionWithUserDescription => UserDescription.IsNullOrWhitespace() ? Description : UserDescription + " (" + Description + ")";
			public IEnumerable<IPipelinePackageSink> PackageSinks => _sinks.ToList();

			public bool AddSink(IPipelinePackageSink sink)
			{
				if (_sinks.Contains(sink)) return false;
				_sinks.Add(sink);
				return true;
			}

			public bool RemoveSink(IPipelinePackageSink sink) => _sinks.Remove(sink);

			public InputConfiguration GetConfiguration()
			{
				return new InputConfiguration
				{
					ID = ID,
					Enabled = Enabled,
					UserDescription = UserDescription,
					DeviceInstanceID = DeviceInstance?.ID,
					PortTypeName = Port.GetType().FullName,
					PortConfiguration = Port.GetConfiguration(),
					ParserTypeName = Parser?.GetType().FullName,
					ParserConfiguration = Parser?.GetConfiguration(),
					ParserBufferTime = ParserBufferTime,
					ResponseTimeoutMs = ResponseTimeoutMs,
					EncodingCodePage = Encoding?.CodePage,
				};
			}

			public override string ToString() => DescriptionWithUserDescription;
		}

		private Input CreateInput(InputConfiguration cfg)
		{
			var port = ComPortFactory.CreateOrGet(Type.GetType(cfg.PortTypeName, true), cfg.PortConfiguration);
			var input = new Input
			{
				ID = cfg.ID,
				Enabled = cfg.Enabled,
				UserDescription = cfg.UserDescription,
				Port = KnownPortOrNew(port),
				ParserBufferTime = cfg.ParserBufferTime,
				ResponseTimeoutMs = cfg.ResponseTimeoutMs,
				Encoding = cfg.EncodingCodePage.HasValue ? Encoding.GetEncoding(cfg.EncodingCodePage.Value) : null,
				DeviceInstance = cfg.DeviceInstanceID.HasValue ? InstanceConfiguration.GetDeviceInstanceByID(cfg.DeviceInstanceID.Value) : null,
			};
			input.Parser = CreateParser(cfg.ParserTypeName, input);
			if (cfg.ParserConfiguration != null) input.Parser.Init(cfg.ParserConfiguration);
			if (cfg.ParserBufferTime.HasValue) input.Parser.TimeBeforeParsing = cfg.ParserBufferTime.Value;
			SimulateDevice(input);
			return input;
		}

		/// <summary>
		/// A simulator port simulates the protocol of its input's device instance.
		/// </summary>
		private static void SimulateDevice(Input input)
		{
			if (input.Port is SimulatorPort simulator && input.DeviceInstance?.Protocol is TextComProtocol protocol)
				simulator.Simulate(protocol);
		}

		/// <summary>
		/// Two inputs on the same port share one port object.
		/// </summary>
		private IBCComPort KnownPortOrNew(IBCComPort port)
		{
			return _inputs.Select(i => i.Port).FirstOrDefault(p => p.Description == port.Description) ?? port;
		}

		/// <summary>
		/// The parser of the type chosen in the input settings, or the weight value parser.
		/// </summary>
		public static IComParser CreateParser(string parserTypeName, IPipelinePackageSource source)
		{
			var type = parserTypeName.IsNullOrWhitespace() ? typeof(SerialWeightValueParser) : Type.GetType(parserTypeName, true);
			if (type == typeof(TextComParser) && (source as Input)?.DeviceInstance?.Protocol is TextComProtocol protocol)
				return new TextComParser(source, protocol, PatternCommons.GetProtocolVariablePatternRepository()) { Source = source };
			if (type == typeof(TabularComParser))
				return new TabularComParser(source, PatternCommons.GetAutoVariablePatternRepository()) { Source = source };
			var withSource = type.GetConstructor(new[] { typeof(IPipelinePackageSource) });
			var parser = withSource != null
				? (IComParser)withSource.Invoke(new object[] { source })
				: (IComParser)Activator.CreateInstance(type);
			parser.Source = source;
			return parser;
		}

		public IInput AddInput(IBCComPort comPort)
		{
			var input = new Input { Port = KnownPortOrNew(comPort) };
			input.Parser = CreateParser(null, input);
			AddInput(input, true);
			return input;
		}

		private void AddInput(Input input, bool raise)
		{
			input.Port.DataReceived += Port_DataReceived;
			input.Port.DataSent += Port_DataSent;
			input.Parser.ParsedDataAvailable += Parser_ParsedDataAvailable;
			_inputs.Add(input);
			if (input.Enabled) { input.Port.SetOpen(true); input.Port.Check(); } // Check starts the port's polling thread, which reads
			if (raise) InputPortsChanged?.Invoke();
		}

		public void RemoveInput(IInput iinput)
		{
			var input = (Input)iinput;
			input.Parser.ParsedDataAvailable -= Parser_ParsedDataAvailable;
			_inputs.Remove(input);
			if (!_inputs.Any(i => i.Port == input.Port))
			{
				input.Port.DataReceived -= Port_DataReceived;
				input.Port.DataSent -= Port_DataSent;
				input.Port.Close();
			}
			foreach (var sink in input.PackageSinks.ToList())
				sink.RemoveSource(input);
			InputPortsChanged?.Invoke();
		}

		/// <summary>
		/// After the input settings were changed: gives the input a parser of the chosen type when it
		/// has another one, and tells the ports list.
		/// </summary>
		public void UpdateInput(IInput iinput, Type parserType)
		{
			var input = (Input)iinput;
			if (parserType != null && input.Parser?.GetType() != parserType)
			{
				input.Parser.ParsedDataAvailable -= Parser_ParsedDataAvailable;
				input.Parser = CreateParser(parserType.FullName, input);
				if (input.ParserBufferTime.HasValue) input.Parser.TimeBeforeParsing = input.ParserBufferTime.Value;
				input.Parser.ParsedDataAvailable += Parser_ParsedDataAvailable;
			}
			SimulateDevice(input);
			InputPortsChanged?.Invoke();
		}

		public IComPortHaver GetByID(Guid id) => _inputs.FirstOrDefault(i => i.ID == id);

		private int Port_DataReceived(Com.IComPort port, byte[] dataBuffer, RawData newData)
		{
			foreach (var input in _inputs.Where(i => i.Port == port && i.Enabled))
			{
				input.Statistics.BytesReceived += newData.Length;
				// the raw data goes to the outputs as an unparsed package (outputs in raw mode take it), then to the parser
				if (!Paused) HandToSinks(input, new PipelinePackage(input, newData));
				input.Parser.AppendData(newData);
			}
			return newData.Length;
		}

		private void Port_DataSent(Com.IComPort port, RawData data, string dataAsString)
		{
			foreach (var input in _inputs.Where(i => i.Port == port))
				input.Statistics.RecordSend(data);
		}

		private void Parser_ParsedDataAvailable(IPipelinePackageSource source, IComParser parser, ParsedData data)
		{
			var input = source as Input;
			if (input == null) return;
			input.DeviceInstance?.AppendDeviceVariablesToParsedData(data);
			var package = new PipelinePackage(input, data);
			input.Statistics.RecordPackage(package);
			Main.Ports.PortDataManager.AddReading(input, data);
			if (Paused) return;
			HandToSinks(input, package);
		}

		private static void HandToSinks(Input input, PipelinePackage package)
		{
			foreach (var sink in input.PackageSinks)
			{
				package.Dismiss = false; // one sink's filter must not stop the package for the next (as BaseOutputFilter hands on)
				try { sink.Process(package); }
				catch (Exception ex) { _logger.Error("Output failed on a package of " + input.Description, ex); }
			}
		}

		/// <summary>
		/// The Bluetooth device scan of the ports list, ended before an input's settings open.
		/// </summary>
		public BLEWatcher Watcher { get; set; }

		public void DisposeWatcher()
		{
			Watcher?.Dispose();
			Watcher = null;
		}

		#endregion

		#region outputs

		private IPipelinePackageSource FindSource(Guid id)
		{
			return (IPipelinePackageSource)_inputs.FirstOrDefault(i => i.ID == id) ?? _outputs.FirstOrDefault(o => o.ID == id);
		}

		/// <summary>
		/// An output of the old key-press kinds (AppGlobalOutputPort, AppPlainOutputPort) read from the
		/// settings becomes a KeyPressSimOutputPort (012 OutputPortMigrator), with the old one's ID, links
		/// and common settings, and for AppPlain its remembered window.
		/// </summary>
		private static IOutputPipelineElement MigrateOldKeyPressOutput(IOutputPipelineElement output, OutputConfiguration cfg)
		{
			var migrated = output is AppGlobalOutputPort global ? OutputPortMigrator.MigrateFromAppGlobal(global)
				: output is AppPlainOutputPort plain ? OutputPortMigrator.MigrateFromAppPlain(plain) : null;
			if (migrated == null) return output;
			var newCfg = (KeyPressSimOutputPortConfiguration)migrated.GetConfiguration();
			newCfg.ID = cfg.ID; newCfg.Enabled = cfg.Enabled; newCfg.UserDescription = cfg.UserDescription; newCfg.PlaySoundOnReceive = cfg.PlaySoundOnReceive;
			newCfg.SourceIDs = cfg.SourceIDs; newCfg.SinkIDs = cfg.SinkIDs; newCfg.FilterSourceModes = cfg.FilterSourceModes;
			if (cfg is AppPlainOutputPortConfiguration plainCfg)
			{
				newCfg.RememberedProcessName = plainCfg.RememberedProcessName;
				newCfg.RememberedWindowClass = plainCfg.RememberedWindowClass;
				newCfg.RememberedWindowTitle = plainCfg.RememberedWindowTitle;
			}
			migrated.Init(newCfg);
			(output as IDisposable)?.Dispose();
			return migrated;
		}

		public IOutputPipelineElement GetOutputByID(Guid id) => _outputs.FirstOrDefault(o => o.ID == id);

		public void AddOutput(IOutputPipelineElement output)
		{
			_outputs.Add(output);
			OutputsChanged?.Invoke();
		}

		public void RemoveOutput(IOutputPipelineElement output)
		{
			output.RemoveAllSources();
			output.RemoveFromAllSinks();
			_outputs.Remove(output);
			(output as IDisposable)?.Dispose();
			OutputsChanged?.Invoke();
		}

		#endregion

		#region triggers

		public void AddTrigger(BCTriggerBase trigger) => AddTrigger(trigger, true);

		private void AddTrigger(BCTriggerBase trigger, bool raise)
		{
			trigger.CommandContext.Coordinator = this;
			if (trigger.DeviceInstance == null && trigger.DeviceInstanceID.HasValue)
				trigger.DeviceInstance = InstanceConfiguration.GetDeviceInstanceByID(trigger.DeviceInstanceID.Value);
			trigger.Initialize();
			_triggers.Add(trigger);
			if (raise) TriggersChanged?.Invoke();
		}

		public void RemoveTrigger(IBCTrigger trigger)
		{
			trigger.Close();
			_triggers.Remove(trigger as BCTriggerBase);
			TriggersChanged?.Invoke();
		}

		#endregion

		/// <summary>
		/// Runs a device operation on the input of a device instance: the request of the protocol's
		/// client interaction named after the operation is sent on that input's port, with the
		/// arguments as variables of its pattern.
		/// </summary>
		public void ExecuteDeviceOperation(IDeviceInstance deviceInstance, IDeviceOperation operation, List<DeviceOperationArgumentSpec> arguments)
		{
			var input = _inputs.FirstOrDefault(i => i.DeviceInstance != null && i.DeviceInstance.ID == deviceInstance.ID);
			if (input == null) throw new Exception("No input for " + deviceInstance.Description);
			var interaction = (deviceInstance.Protocol as TextComProtocol)?.Interactions
				.FirstOrDefault(x => x.Initiator == TextComProtocol.Initiators.CLIENT && x.Name == operation.InternalName);
			if (interaction?.Request == null) throw new Exception("The protocol of " + deviceInstance.Description + " has no request for " + operation.InternalName);

			var data = new ParsedData();
			data.InitDefaultGlobals();
			deviceInstance.AppendDeviceVariablesToParsedData(data);
			foreach (var argument in arguments ?? new List<DeviceOperationArgumentSpec>())
				data.GlobalGroup.AddVariable(argument.ParameterName, new StringVariableData(argument.ValuePattern?.ApplyTo(data) ?? ""), ParsedData.VariableSources.Automatic);
			var encoding = input.Encoding ?? RawData.DefaultEncoding;
			input.Port.Send(new OutputPattern(interaction.Request.PatternString).ApplyToBytes(data, encoding));
		}

		public void SaveDockConfig(DockConfiguration dockConfiguration)
		{
			InstanceConfiguration.DockConfiguration = dockConfiguration;
		}

		/// <summary>
		/// Writes what runs now back into the instance configuration, to be saved.
		/// </summary>
		public void StoreConfiguration()
		{
			InstanceConfiguration.Inputs = _inputs.Select(i => i.GetConfiguration()).ToList();
			InstanceConfiguration.Outputs = _outputs.Select(o => o.GetConfiguration()).ToList();
			InstanceConfiguration.Triggers = _triggers.Select(t => new TriggerConfiguration { Trigger = t }).ToList();
		}
	}
}
