/*
 * Holds a single named value passed to a command; the parameterless constructor lets command
 * sequences be loaded from XML.
 */
using System;
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection
{
	[Serializable]
	public class BCCommandArgument : IBCCommandArgument
	{
		public string Name { get; set; }
		public BCArgumentValue Value { get; set; }

		/// <summary>
		/// For the XML of command sequences.
		/// </summary>
		public BCCommandArgument()
		{
		}

		public BCCommandArgument(string name, BCArgumentValue value)
		{
			Name = name;
			Value = value;
		}

		public override string ToString()
		{
			// Converts the value to a string for display and shortens it to 20 characters.
			string s = Value;
			if (s != null) s = s.Truncate(20);
			return Name + " = " + s;
		}

		public IBCCommandArgument DeepClone() 
		{
			// Clones Value as well, so the copy does not share the value object; Value must not be
			// null here.
			var clone = (BCCommandArgument)MemberwiseClone();
			clone.Value = clone.Value.Clone();
			return clone;
		}
	}

}
