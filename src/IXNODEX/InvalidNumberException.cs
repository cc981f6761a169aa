namespace IXNODEX
{
	/// <summary>A text that is no number of the expected form (ExponentialFloat.FromSimpleString).</summary>
	public class InvalidNumberException : IXNODEXException
	{
	}
}
