/*
 * Holds the IP address and signal name of a QuantumX connection, stored as one string of the form
 * "address, signal".
 */
using System;
using System.Linq;

namespace IXNODEX.ForceCal
{
	public class QuantumXSettings
	{
		public string IPAddress { get; set; }
		public string SignalName { get; set; }

		public QuantumXSettings() { }

		/// <summary>
		/// Parses the string from "ToString()".
		/// </summary>
		public static QuantumXSettings FromString(string s)
		{
			if (s.IsNullOrWhitespace())
				return null;
			var splits = s.SplitIntoLines(", ");
			// ToString joins with ", ", so a signal name that contains ", " yields more than two
			// parts and returns null.
			if (splits.Count() != 2)
				return null;
			var ip = splits[0];
			var signalName = splits[1];
			var settings = new QuantumXSettings();
			settings.IPAddress = ip;
			settings.SignalName = signalName;
			return settings;
		}
		public override string ToString()
		{
			return IPAddress + ", " + SignalName;
		}
	}
}
