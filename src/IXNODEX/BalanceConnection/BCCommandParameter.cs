namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// One named parameter of a BCCommand; an optional one takes DefaultValue when no argument is given.
	/// </summary>
	public class BCCommandParameter
	{
		public string Name { get; set; }
		public bool Optional { get; set; }
		public BCArgumentValue DefaultValue { get; set; } = BCArgumentValue.Null;

		public override string ToString() => Name;
	}
}
