/*
 * Keeps a registry, built on first use, of one instance of each ForceMeterProtocol subtype that
 * the reflection helper finds, and hands out copies of them by name. Callers then set IsmVpV or
 * ReadingsUnit on their own copy without changing the shared prototype. Subclasses supply Name,
 * ParseBuffer and the request commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXNODEX;
using IXNODEX.ForceCal.ForceMeterReaders;

namespace IXNODEX.ForceCal
{
	public abstract class SerialForceMeterProtocol : ForceMeterProtocol
	{
		public abstract SerialComPortSettings DefaultSettings { get; }
	}

	public abstract class ForceMeterProtocol
	{
		private static List<ForceMeterProtocol> _availableProtocols = null;
		public abstract string Name { get; }
		/// <summary>
		/// Implementations set parsedBytes to the bytes they consumed and return null with
		/// parsedBytes 0 when no usable reading is present yet.
		/// </summary>
		public abstract ForceOrMVpVValue ParseBuffer(byte[] bytes, out int parsedBytes);


		public bool IsmVpV { get; set; }
		public ForceUnit ReadingsUnit { get; set; }

		public byte[] RequestCommandBytes { get; protected set; }
		public string RequestCommandString { get; protected set; }

		public string InitCommandString { get; protected set; }

		/// <summary>
		/// Factory method that instantiates prebuilt forcemeters according to description.
		/// </summary>
		public static ForceMeterProtocol CreateProtocolByName(string protocolName)
		{
			// The match ignores case and the first hit wins, so a later protocol with the same
			// name is never returned.
			var proto = AvailableProtocols.FirstOrDefault(p => p.Name.EqualsCaseInsensitive(protocolName));
			if (proto == null)
				return null;
			//clone it
			return (ForceMeterProtocol) proto.MemberwiseClone();
		}

		public static List<ForceMeterProtocol> AvailableProtocols
		{
			get {
				if (_availableProtocols == null) {
					_availableProtocols = new List<ForceMeterProtocol>();
					// MemberwiseClone in CreateProtocolByName copies shallowly, so a clone shares
					// RequestCommandBytes with the prototype built here.
					var protocolTypes = Helper.Reflection.GetIXNODEXTypesWithBaseClass(typeof (ForceMeterProtocol), true);
					foreach (var protocolType in protocolTypes) {
						var cal = (ForceMeterProtocol) Activator.CreateInstance(protocolType);
						_availableProtocols.Add(cal);
					}
				}
				return _availableProtocols;
			}
		}
	}
}
