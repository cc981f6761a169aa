/*
 * Describes one parameter of an output pattern function: its name, its default text, whether the
 * piped-in variable fills it, and whether call-string generation may omit it.
 */
namespace IXNODEX.BalanceConnection.OutputPatterns
{
	public class OutputPatternFunctionParameter
	{
		public string Name { get; private set; }
		public bool IsMainVariable { get; private set; }
		public string DefaultValue { get; private set; }
		public bool Optional { get; set; }

		public OutputPatternFunctionParameter(string name, string defaultValue, bool isMainVariable = false, bool optional = false)
		{
			Name = name;
			DefaultValue = defaultValue;
			IsMainVariable = isMainVariable;
			Optional = optional;
		}

	}
}
