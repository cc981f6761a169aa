/*
 * Stores messages by calling the database routine Messages_Add with named from and message
 * arguments, using the constructor's sender when none is given.
 */
namespace IXNODEX
{
	public class DKDMessageWriter
	{
		IDBConnection _dbConnection;

		string _defaultFrom;

		public DKDMessageWriter(IDBConnection dbConnection, string defaultFrom)
		{
			_dbConnection = dbConnection;
			_defaultFrom = defaultFrom;
		}

		public void Write(string message)
		{
			Write(_defaultFrom, message);
		}

		public void Write(string from, string message)
		{
			_dbConnection.CallReturn("Messages_Add",
				"from", from,
				"message", message
				);
		}
	}
}
