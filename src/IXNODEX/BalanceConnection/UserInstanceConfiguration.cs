using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Configuration;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.BalanceConnection.Triggers;
using log4net;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// All the user's settings, kept as one XML file in the user's application-data folder: the
	/// main settings, the simple mode, the device library, the device instances and what the
	/// Coordinator runs (inputs, outputs, triggers).
	/// </summary>
	public class UserInstanceConfiguration
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(UserInstanceConfiguration));

		public MainUserConfiguration Main { get; set; } = new MainUserConfiguration();
		public LegacyConfiguration Legacy { get; set; } = new LegacyConfiguration();
		public UserConfiguration UserConfiguration { get; set; } = new UserConfiguration();
		public List<DeviceInstance> DeviceInstances { get; set; } = new List<DeviceInstance>();
		public List<InputConfiguration> Inputs { get; set; } = new List<InputConfiguration>();
		public List<OutputConfiguration> Outputs { get; set; } = new List<OutputConfiguration>();
		public List<TriggerConfiguration> Triggers { get; set; } = new List<TriggerConfiguration>();
		public DockConfiguration DockConfiguration { get; set; }
		public string CommonServiceAccountJson { get; set; }
		public List<string> CommonGoogleAccountIDs { get; set; } = new List<string>();

		[XmlIgnore]
		public Coordinator Coordinator { get; set; }

		public DeviceInstance GetDeviceInstanceByID(Guid id)
		{
			return DeviceInstances.FirstOrDefault(d => d.ID == id);
		}

		public static string DefaultPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			"IXNODEX", "BalanceConnection", "UserConfiguration.xml");

		/// <summary>
		/// The derived settings classes that the file may hold: port, parser and output settings,
		/// protocols and triggers of every kind the program has. Found once, before the serializer
		/// adds assemblies of its own.
		/// </summary>
		private static readonly Lazy<Type[]> _extraTypes = new Lazy<Type[]>(() =>
			new[] { typeof(ComPortConfiguration), typeof(ParserConfiguration), typeof(OutputConfiguration), typeof(ComProtocol), typeof(BCTriggerBase) }
				.SelectMany(t => Helper.Reflection.GetIXNODEXTypesWithBaseClass(t, true))
				.Distinct().ToArray());

		private static Type[] ExtraTypes() => _extraTypes.Value;

		public void Save(string path = null)
		{
			path = path ?? DefaultPath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			Coordinator?.StoreConfiguration();
			var settings = new XmlWriterSettings { Indent = true, CheckCharacters = false };
			using (var writer = XmlWriter.Create(path, settings))
				new XmlSerializer(typeof(UserInstanceConfiguration), ExtraTypes()).Serialize(writer, this);
		}

		/// <summary>
		/// The saved settings, or new ones when there are none yet or they cannot be read.
		/// </summary>
		public static UserInstanceConfiguration Load(string path = null)
		{
			path = path ?? DefaultPath;
			if (!File.Exists(path)) return new UserInstanceConfiguration();
			try
			{
				ComProtocol.LockRegister += 1;
				var settings = new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true, CheckCharacters = false };
				using (var reader = XmlReader.Create(path, settings))
					return (UserInstanceConfiguration)new XmlSerializerWithCallbacks(typeof(UserInstanceConfiguration), ExtraTypes()).Deserialize(reader);
			}
			catch (Exception ex)
			{
				_logger.Error("Could not read the user configuration " + path, ex);
				return new UserInstanceConfiguration();
			}
			finally
			{
				ComProtocol.LockRegister -= 1;
			}
		}
	}
}
