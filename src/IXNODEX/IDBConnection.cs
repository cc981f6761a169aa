/*
 * Database connection contract. TryConnect returns a bool, and LastErrorMessage and
 * GetExceptionText supply error text. SQL text runs through Execute, Query, QueryTable and
 * QuerySingle, and routines are called by name through the Call… members, optionally inside
 * explicit transactions. The connection also bulk-inserts DataTables and reads a table's column
 * schema.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;


namespace IXNODEX
{
	public interface IDBConnection : IDisposable
	{
		string Name { get; }
		string ConnectionString { get; }
		int DefaultCmdTimeoutMs { get; set; }
		string LastErrorMessage { get; }
		bool IsConnected { get; }

		void Close();
		bool TryConnect();

		DbCommand Command();
		DbCommand Command(string q);

		int Execute(string q);
		int Execute(string q, params object[] par);

		DbDataReader Query(string q, params object[] par);
		DataTable QueryTable(string q, params object[] par);
		DataTable QueryTableFromGuidList(IEnumerable<Guid> lst, string query);
		object QuerySingle(string q, params object[] par);
		T QuerySingle<T>(string q, params object[] par);
		IList<T> QuerySingleList<T>(string q, params object[] par);
		IList<T> QuerySingleList<T>(bool ignoreNulls, string q, params object[] par);

		DbCommand CommandCall(string f, params object[] par);

		/// <summary>
		/// The overloads with timeoutMs take a per-call timeout, next to the settable
		/// DefaultCmdTimeoutMs.
		/// </summary>
		object CallSingle(string q, params object[] par);
		object CallSingle(int timeoutMs, string q, params object[] par);
		int CallReturn(string f, params object[] par);
		int CallReturn(int timeoutMs, string f, params object[] par);
		DbDataReader CallReader(string f, params object[] par);
		DbDataReader CallReader(int timeoutMs, string f, params object[] par);
		DataTable CallTable(string f, params object[] par);

		bool HasOpenTransaction { get; }
		
		/// <summary>
		/// Begin, roll back and commit are separate calls, and HasOpenTransaction reports whether
		/// one is open.
		/// </summary>
		void BeginTransaction( );
		void RollbackTransaction( );
		void CommitTransaction( );
		
		void BulkInsertDataTable(DataTable dataTable, string tableName, IReadOnlyDictionary< string, string > columnMapping);
		void BulkInsertDataTable(DataTable dataTable, string targetTableName, bool ensureColumnsAvailableInTargetTable, bool convertBetweenDataTypes);
		List<DBConnectionBase.ColumnInfo> GetSchema(string tableName);
		
		string GetExceptionText(string action, Exception e);
	}
}
