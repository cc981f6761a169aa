namespace IXNODEX
{
	/// <summary>The database connection the DKD translator (DBTranslator) calls.</summary>
	public interface IDKDDBConnection
	{
		object CallSingle(string q, params object[] par);
	}
}
