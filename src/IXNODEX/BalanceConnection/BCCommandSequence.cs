using System.Collections.Generic;
using System.Linq;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// Commands that a trigger or an output runs one after another; kept as XML by BCCommandStuffFactory.
	/// </summary>
	public class BCCommandSequence : IBCCommandSequence
	{
		public string Name { get; set; }
		public List<BCCommandSequenceStep> Steps { get; set; } = new List<BCCommandSequenceStep>();

		IEnumerable<IBCCommandSequenceStep> IBCCommandSequence.Steps => Steps;
	}

	/// <summary>
	/// One step of a sequence: the name of the command to run and its arguments.
	/// </summary>
	public class BCCommandSequenceStep : IBCCommandSequenceStep
	{
		public int Index { get; set; }
		public string CommandName { get; set; }
		public List<BCCommandArgument> Arguments { get; set; } = new List<BCCommandArgument>();

		/// <summary>The text of the named argument; null when the step has none.</summary>
		public string GetArgumentValue(string name) => Arguments.FirstOrDefault(a => a.Name == name)?.Value?.Text;

		/// <summary>The named argument as an ID; Guid.Empty when the step has none.</summary>
		public System.Guid GetArgumentValueAsGuid(string name) => System.Guid.TryParse(GetArgumentValue(name), out var id) ? id : System.Guid.Empty;

		/// <summary>Sets the named argument to an ID; null clears its text.</summary>
		public void SetArgument(string name, System.Guid? value) => SetArgument(name, value?.ToString());

		/// <summary>Sets the named argument's text, adding the argument when the step has none.</summary>
		public void SetArgument(string name, string value)
		{
			var argument = Arguments.FirstOrDefault(a => a.Name == name);
			if (argument == null)
				Arguments.Add(argument = new BCCommandArgument(name, null));
			argument.Value = new BCArgumentValue(value);
		}

		public override string ToString()
		{
			return CommandName + "(" + Arguments.ToCommaSeparatedList(a => a.ToString(), false) + ")";
		}
	}
}
