namespace IXNODEX
{

	/// <summary>
	/// A singleton that represents the dummy data type "DummyType.Instance".
	/// </summary>
	public class DummyType
	{
		private DummyType() { }
		public static DummyType Instance = new DummyType();
	}

}
