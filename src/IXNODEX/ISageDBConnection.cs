namespace IXNODEX
{
	/// <summary>The database connection role of the Sage database (DBConnectionBase implements it).</summary>
	public interface ISageDBConnection
	{
	}
}
