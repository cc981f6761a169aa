namespace IXNODEX
{
	/// <summary>The database connection role of the transfer database (DBConnectionBase implements it).</summary>
	public interface ITransferDBConnection
	{
	}
}
