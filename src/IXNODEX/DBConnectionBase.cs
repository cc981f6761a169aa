using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Collections.Generic;

namespace IXNODEX
{
    /// <summary>
    /// We have a function for the DB command having RETURN VALUE:
    /// CREATE PROCEDURE sp_MyTestSP (@InputParameter int)
    /// AS
    ///    DECLARE	@Return_Value int = 100
    ///    RETURN  @Return_Value
    ///  GO
    /// </summary>
    [Serializable]
    public abstract class DBConnectionBase : IDBConnection, IDisposable, IDKDDBConnection, ISageDBConnection, ITransferDBConnection
    {
        /// <summary>How to retry command when SqlException and reconnect happened</summary>
        public const int MaxRetries = 1;
        public const String ReturnParameterName = "@Return_Value";


        /// <summary>
        /// The connection string to use. Different in Web and test scenario.
        /// </summary>
        public abstract string ConnectionString { get; }
        public abstract bool CanReopen { get; }



        /// Create command for target database.
        protected abstract DbCommand CreateCommand(String q);
        protected abstract void PushParameters(DbCommand cmd, Object[] par);
        protected abstract void CreateDBConnection();


        #region Ctor, fields, properties

        public string Name { get; private set; }
        public int DefaultCmdTimeoutMs { get; set; }

        [NonSerialized]
        protected DbConnection _sqlCon = null;
        /// <summary>Transaction. Only whilst a transaction is taking place, cannot work with more than one at a time.</summary>
        [NonSerialized]
        DbTransaction _sqlTrans = null;

        int _retryCount = 0;

        public DBConnectionBase(string shownDBName)
        {
            Name = shownDBName;
            DefaultCmdTimeoutMs = 60 * 1000;
        }


        public string LastErrorMessage { get; protected set; }


        #endregion

        #region Close / Dispose / ToString / Flatten


        public void Dispose()
        {
            if (_sqlCon != null)
            {
                _sqlCon.Dispose();
                _sqlCon = null;
            }
        }

        public override string ToString()
        {
            return "DB connection '" + Name + "'";
        }

        #endregion

        #region Connection - Close / Reopen / Open / Reconnect

        /// <summary>Connected and open</summary>
        public bool IsConnected
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _sqlCon != null && _sqlCon.State != System.Data.ConnectionState.Closed && _sqlCon.State != System.Data.ConnectionState.Broken; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void Close()
        {
            if (!IsConnected)
                return;
            try
            {
                _sqlCon.Close();
            }
            catch (Exception) { }
        }

        /// <summary>Calls open but does not throw an exception if connection was not possible. Consult <see cref="LastErrorMessage"/></summary>
        [System.Diagnostics.DebuggerStepThrough]
        public bool TryConnect()
        {
            try
            {
                Open();
                return IsConnected;
            }
            catch (Exception e)
            {
                LastErrorMessage = e.Flatten();
                return false;
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        protected void Open()
        {
            if (IsConnected)
                return;
            // Create _dbconn:
            CreateDBConnection();
            if (_sqlCon == null)
                throw new IXNODEXException("Could not CreateDBConnection(). It returned null?");

            _sqlCon.Open();
            _retryCount = 0;

            ThrowNoConnException();
        }

        [System.Diagnostics.DebuggerStepThrough]
        protected void Reopen()
        {
            if (!CanReopen)
                throw new IXNODEXLogicException("DBConnection cannot be reopened.");
            int counter = _retryCount;
            Close();
            _sqlCon = null;
            Open();
            _retryCount = counter;
        }


        #endregion

        #region Query

        /// <summary>Builds important command</summary>
        [System.Diagnostics.DebuggerStepThrough]
        DbCommand BuildQueryCmd(String q, params Object[] par)
        {
            DbCommand cmd = Command(q);
            PushParameters(cmd, par);
            return cmd;
        }

        public int Execute(String q)
        {
            return Execute(q, new Object[] { });
        }

        public int Execute(String q, params Object[] par)
        {
            Open();
            return SafeExecuteNonQuery(BuildQueryCmd(q, par));
        }

        public DbDataReader Query(String q, params Object[] par)
        {
            Open();
            return SafeExecuteReader(BuildQueryCmd(q, par));
        }

        public DataTable QueryTable(String q, params Object[] par)
        {
            using (DbDataReader dr = Query(q, par))
            {
                var dt = new DataTable();
                LoadIntoTable(dr, dt);
                return dt;
            }
        }

        /// <summary>
        /// Executes the <paramref name="query"/> once for each guid in <paramref name="lst"/> and collects all rows into one table.
        /// "@guid" is appended to the query and bound to the current guid.
        /// </summary>
        public DataTable QueryTableFromGuidList(IEnumerable<Guid> lst, string query)
        {
            var dt = new DataTable();

            foreach (var guidEl in lst)
            {
                using (DbDataReader dr = Query(query + "@guid", "guid", guidEl))
                {
                    LoadIntoTable(dr, dt);
                }
            }
            return dt;
        }

        static void LoadIntoTable(DbDataReader dr, DataTable dt)
        {
            dt.Load(dr);
        }

        public object QuerySingle(String q, params Object[] par)
        {
            Open();
            return SafeExecuteScalar(BuildQueryCmd(q, par));
        }

        public T QuerySingle<T>(String q, params Object[] par)
        {
            var dbVal = QuerySingle(q, par);
            return ConvertToType<T>(dbVal, true);
        }

        static T ConvertToType<T>(object v, bool defaultIfNotCompatible)
        {
            var result = ConvertToType(typeof(T), v, defaultIfNotCompatible);
            if (result == null)
                return default(T);
            return (T)result;
        }

        static object ConvertToType(Type targetType, object v, bool defaultIfNotCompatible)
        { 
            if (Convert.IsDBNull(v))
            {
                return null;
            }
            else if (v != null && v.GetType().SafeEquals(targetType))
            {
                return v;
            }
            else // Different then.
            {
                if (targetType.SafeEquals(typeof(Guid)))
                {
                    var arr = v as byte[];
                    if (arr != null)
                        return new Guid(arr);
                }
                else if (targetType.SafeEquals(typeof(Boolean)))
                {
                    int? vAsInt = null;
                    if (v is int)
                        vAsInt = (int)v;
                    else if (v is short)
                        vAsInt = (short)v;
                    else if (v is decimal)
                        vAsInt = (int)(decimal)v;
                    else if (v is double)
                        vAsInt = (int)(double)v;
                    else if (v is long)
                        vAsInt = (int)(long)v;

                    if (vAsInt != null)
                        return vAsInt != 0;
                }
                else if (targetType.SafeEquals(typeof(int)))
                {
                    if (v is int)
                        return (int)v;
                    else if (v is short)
                        return (int)(short)v;
                    else if (v is decimal)
                        return (int)(decimal)v;
                    else if (v is double)
                        return (int)(double)v;
                    else if (v is long)
                        return (int)(long)v;
                }
                else if (targetType.SafeEquals(typeof(String)))
                {
                    return v as string;
                }
                else if (targetType.SafeEquals(typeof(DateTime)))
                {
                    if (v is string)
                    {
                        var d = Helper.Dates.TryParse((string)v, false);
                        if (d != null)
                            return d.Value;
                    }
                }
                else if (targetType.SafeEquals(typeof(char)))
                {
                    if (v is string)
                    {
                        if (((string)v).Length == 1)
                            return ((string)v)[0];
                    }
                }
                else if (targetType.SafeEquals(typeof(double)))
                {
                    if (v is float)
                        return (double)(float)v;
                    else if (v is double)
                        return (double)v;
                }
            }

            if (defaultIfNotCompatible)
                return null;

            throw new IXNODEXInconsistentDataException($"Cannot convert value '{v}' to type {targetType}.");
        }

        /// <summary>The first returned column listing each value with default=null for NULLs.</summary>
        public IList<T> QuerySingleList<T>(String q, params Object[] par)
        {
            return QuerySingleList<T>(false, q, par);
        }
        /// <summary>The first returned column listing each value.</summary>
        public IList<T> QuerySingleList<T>(bool ignoreNulls, String q, params Object[] par)
        {
            Open();
            List<T> l = new List<T>();
            using (var dr = Query(q, par))
            {
                while (dr.Read())
                {
                    object dbValue = dr[0];
                    if (Convert.IsDBNull(dbValue))
                    {
                        if (ignoreNulls)
                            continue;
                        dbValue = DBNull.Value;
                    }
                    T value = ConvertToType<T>(dbValue, false);

                    l.Add(value);
                }
            }
            return l;
        }

        #endregion

        #region Call SP

        public DbCommand CommandCall(String f, params Object[] par)
        {
            return CommandCall(DefaultCmdTimeoutMs, f, par);
        }
        public DbCommand CommandCall(int timeoutMs, String f, params Object[] par)
        {
            DbCommand cmd = Command(timeoutMs, f);
            cmd.CommandType = CommandType.StoredProcedure;
            var returnParam = new SqlParameter() { ParameterName = ReturnParameterName, SqlDbType = SqlDbType.Int, Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(returnParam);
            PushParameters(cmd, par);
            return cmd;
        }

        /// <summary>The first returned column in the first row.</summary>
        public object CallSingle(String f, params Object[] par)
        {
            return CallSingle(DefaultCmdTimeoutMs, f, par);
        }
        public object CallSingle(int timeoutMs, String f, params Object[] par)
        {
            Open();
            return SafeExecuteScalar(CommandCall(timeoutMs, f, par));
        }

        /// <summary>Executes the parameter set stored procedure and returns its returned RETURN VALUE.</summary>
        public int CallReturn(String f, params Object[] par)
        {
            return CallReturn(DefaultCmdTimeoutMs, f, par);
        }
        public int CallReturn(int timeoutMs, String f, params Object[] par)
        {
            DbCommand cmd = CommandCall(timeoutMs, f, par);
            SafeExecuteNonQuery(cmd);
            return (int)cmd.Parameters[ReturnParameterName].Value;
        }

        /// <summary>Returns the DataReader for the executed SP.</summary>
        public DbDataReader CallReader(String f, params Object[] par)
        {
            return CallReader(DefaultCmdTimeoutMs, f, par);
        }
        public DbDataReader CallReader(int timeoutMs, String f, params Object[] par)
        {
            return SafeExecuteReader(CommandCall(timeoutMs, f, par));
        }

        /// <summary>Transfers the executed SP's data to a new System.Data.DataTable.</summary>
        public DataTable CallTable(String f, params Object[] par)
        {
            return CallTable(DefaultCmdTimeoutMs, f, par);
        }
        public DataTable CallTable(int timeoutMs, String f, params Object[] par)
        {
            using (DbDataReader dr = CallReader(timeoutMs, f, par))
            {
                DataTable dt = new DataTable();
                dt.Load(dr);
                return dt;
            }
        }

        #endregion

        #region Command

        [System.Diagnostics.DebuggerStepThrough]
        public DbCommand Command()
        {
            return Command(null);
        }

        public DbCommand Command(String q)
        {
            return Command(DefaultCmdTimeoutMs, q);
        }

        public DbCommand Command(int timeoutMs, String q)
        {
            Open();
            DbCommand cmd = CreateCommand(q);
            cmd.Connection = _sqlCon;
            cmd.CommandTimeout = (timeoutMs + 999) / 1000;
            if (_sqlTrans != null)
                cmd.Transaction = _sqlTrans;
            return cmd;
        }

        #endregion


        #region Basic helpers

        /// <summary>
        /// Easily throw your exception when no connection active!
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        protected void ThrowNoConnException()
        {
            if (IsConnected)
                return;

            LastErrorMessage = "Keine Verbindung zur Datenbank " + Name;
            throw new Exception(LastErrorMessage);
        }

        #endregion

        #region Transaction - Begin / Commit / Rollback

        public bool HasOpenTransaction
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _sqlTrans != null; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void BeginTransaction()
        {
            Open();
            if (HasOpenTransaction)
            {
                LastErrorMessage = "Transaktion bereits geöffnet!";
                throw new Exception(LastErrorMessage);
            }
            _sqlTrans = _sqlCon.BeginTransaction();
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void CommitTransaction()
        {
            _sqlTrans.Commit();
            _sqlTrans = null;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void RollbackTransaction()
        {
            if (_sqlTrans == null) // es wurde nie eine Transaktion geoeffnet
            {
                return;
            }
            try
            {
                _sqlTrans.Rollback();
            }
            catch
            { }
            _sqlTrans = null;
        }

        /// <summary>
        /// Return a common message for all kind of exceptions
        /// </summary>
        /// <param name="action">The action including parameters in quotes '123456', for example: 'Create Definition'</param>
        [System.Diagnostics.DebuggerStepThrough]
        public string GetExceptionText(string action, Exception e)
        {
            return action + " - Befehl auf " + Name + " Datenbank fehlgeschlagen:\n\n" + e.Message + "\n\n" + e.StackTrace;
        }

        #endregion


        /// <summary>Safe execute command when referring to Query family methods</summary>
        protected object SafeExecuteScalar(DbCommand cmd)
        {
            while (true)
            {
                try
                {
                    var result = cmd.ExecuteScalar();

                    _retryCount = 0;

                    return result;
                }
                catch (Exception ex)
                {
                    if (HasOpenTransaction || !CanReopen)
                        throw;
                    if (_retryCount++ >= MaxRetries)
                        throw;

                    // Wait a bit for the server to possibly recover
                    Thread.Sleep(1000);

                    // Reopen connection
                    TryReopenAfterException(ex);

                    // Update command
                    cmd.Connection = _sqlCon;
                }
            }
        }

        void TryReopenAfterException(Exception originalEx)
        {
            try
            {
                Reopen();
            }
            catch (Exception ex2)
            {
                throw new IXNODEXException("Could not reopen DBConnection:\n" + ex2.Flatten(), originalEx);
            }
        }

        protected DbDataReader SafeExecuteReader(DbCommand cmd)
        {
            while (true)
            {
                try
                {
                    var result = cmd.ExecuteReader();

                    _retryCount = 0;

                    return result;
                }
                catch (Exception ex)
                {
                    if (HasOpenTransaction || !CanReopen) // _sqlTrans should never be repaired!
                        throw;
                    if (_retryCount++ >= MaxRetries)
                        throw;

                    // Reopen connection
                    TryReopenAfterException(ex);

                    // Update command
                    cmd.Connection = _sqlCon;
                }
            }
        }

        protected int SafeExecuteNonQuery(DbCommand cmd)
        {
            while (true)
            {
                try
                {
                    var result = cmd.ExecuteNonQuery();

                    _retryCount = 0;

                    return result;
                }
                catch (Exception ex)
                {
                    if (HasOpenTransaction || !CanReopen)
                        throw;
                    if (_retryCount++ >= MaxRetries)
                        throw;

                    // Reopen connection
                    TryReopenAfterException(ex);

                    // Update command
                    cmd.Connection = _sqlCon;
                }
            }
        }

        /// <summary>
        /// An easy paradigm to write datatable(s) into database. dataTable columns must exist in tableName columns, same type.
        /// </summary>
        public void BulkInsertDataTable(DataTable dataTable, string targetTableName, bool ensureColumnsAvailableInTargetTable, bool convertBetweenDataTypes)
        {
            if (!ensureColumnsAvailableInTargetTable)
                BulkInsertDataTable(dataTable, targetTableName, null);
            else
            {
                var tableColumns = GetSchema(targetTableName);
                var tableColumnsList = tableColumns.ToList();

                var dataTableColumns = dataTable.Columns.Cast<DataColumn>().ToList();
                var columnMapping = new Dictionary<string, string>();

                foreach (var dataColumn in dataTableColumns)
                {
                    foreach (var tColumn in tableColumnsList)
                    {
                        if (tColumn.ColumnName.EqualsCaseInsensitive(dataColumn.ColumnName))
                        {
                            if (convertBetweenDataTypes)
                            {
                                if (dataColumn.DataType != tColumn.DataType)
                                    HelperDatabase.ConvertColumnType(dataTable, dataColumn.ColumnName, tColumn.DataType, val => ConvertToType(tColumn.DataType, val, false));
                            }

                            columnMapping.Add(dataColumn.ColumnName, tColumn.ColumnName);
                        }
                    }
                }

                BulkInsertDataTable(dataTable, targetTableName, columnMapping);
            }
        }

        public void BulkInsertDataTable(DataTable dataTable, string tableName, IReadOnlyDictionary<string, string> columnMapping)
        {
            if (!(_sqlCon is SqlConnection))
                throw new NotImplementedException("BulkInsertDataTable: Unsupported connection type, requires SQL connection.");
            var conn = (SqlConnection)_sqlCon;

            var copyOptions = SqlBulkCopyOptions.TableLock | SqlBulkCopyOptions.FireTriggers;
            if (!HasOpenTransaction) // When SqlBulkCopyOptions.UseInternalTransaction is used in a SqlTransaction, it will raise an exception.
                copyOptions |= SqlBulkCopyOptions.UseInternalTransaction;

            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn, copyOptions, (SqlTransaction)_sqlTrans))
            {
                bulkCopy.DestinationTableName = tableName;

                // Add your column mappings here
                if (columnMapping != null)
                {
                    foreach (var entry in columnMapping)
                    {
                        var bukMap = new SqlBulkCopyColumnMapping(entry.Key, entry.Value);
                        bulkCopy.ColumnMappings.Add(bukMap);
                    }
                }

                bulkCopy.WriteToServer(dataTable);
            }
        }


        /// <summary>
        /// Get schema information for the given database table.
        /// </summary>
        public List<ColumnInfo> GetSchema(string tableFullName)
        {
            /*  ------------- sp_columns -------------
             * TABLE_QUALIFIER   sysname   Qualifier of the table name. The name differs based on the DBMS product: SQL Server returns the database name.
             * TABLE_OWNER       sysname   Name of the schema to which table belongs.
             * TABLE_NAME        sysname   Table name. This column contains values derived from the DBMS-specific TABLE_NAME column, for processing by an application.
             * COLUMN_NAME       sysname   Column name. 
             * DATA_TYPE         smallint  SQL data type.
             * TYPE_NAME         sysname   Data source – dependent data type name. For a UDT, the type name is fully qualified.
             * COLUMN_SIZE       int       The size of the columnM. 256 returns for an NVARCHAR(MAX).
             * BUFFER_LENGTH     int       The length, in bytes, of data transferred on fetch or, with a numeric data type, the precision for that data type.
             * DECIMAL_DIGITS	 smallint  The total number of significant digits to the right of the decimal point.
             * RADIX             smallint  NULL or 10 (decimal), or 2 (approximate numeric data types).
             * NULLABLE          smallint  'Must return one of the following values: SQL_NO_NULLS (0); SQL_NULLABLE (1); SQL_NULLABLE_UNKNOWN (2).
             * REMARKS           varchar   A localization-dependent description of the column.
             * COLUMN_DEF        nvarchar  The default value for the column.
             * SQL_DATA_TYPE     smallint  The value of the SQL data type as it appears in the SQL_DESC_TYPE field.
             * SQL_DATETIME_SUB  smallint  Subtype code for datetime and interval data types.
             * CHAR_OCTET_LENGTH int       The maximum length, in bytes, of the column. Null is returned for data types where the character octet length is not applicable.
             * ORDINAL_POSITION  int       The ordinal position of the column in the table.
             * IS_NULLABLE       varchar   Indicates whether the column is nullable.  Can contain YES, NO or empty string.
             * SS_IS_SPARSE      bit       1 if the column is a SPARSE column. 0 if it is not.
             * SS_IS_COLUMN_SET  bit       1 if the column is an XML COLUMN_SET column. 0 if it is not.
             * SS_IS_COMPUTED    bit       1 if the column is computed. 0 if it is not. If sys.columns.is_computed is NULL, this returns 0.
             * SS_IS_IDENTITY    bit       1 if the column is an identity column. 0 if it is not.
             * SS_UDT_CATALOG_NAME sysname Catalog of the CLR UDT. null = column is not a UDT or is defined in a different database.
             * SS_UDT_SCHEMA_NAME  sysname Schema name of the CLR UDT.
             * SS_UDT_ASSEMBLY_TYPE_NAME nvarchar(450)  Assembly-qualified name of the System.Type type that represents the CLR type.
             * SS_XML_SCHEMACOLLECTION_CATALOG_NAME   sysname null = column is not XML or typed as XML in an invalid schema.
             * SS_XML_SCHEMACOLLECTION_SCHEMA_NAME    sysname null = column is not XML or typed as XML in an invalid schema.
             * SS_XML_SCHEMACOLLECTION_NAME   sysname  null = column is not XML or typed as XML in an invalid schema.
             * SS_DATA_TYPE      tinyint    System data type ID.
             */

            List<ColumnInfo> columns = new List<ColumnInfo>();

            string tableName, tableOwner = "dbo";

            // Handle an optional owner specification:
            if (tableFullName.Contains("."))
            {
                var parts = tableFullName.Split('.');
                tableName = parts[1];
                tableOwner = parts[0];
            }
            else
            {
                tableName = tableFullName;
            }

            var con = this;

            using (var colGetReader = con.Query("sp_columns @table_name, @table_owner",
                    "table_name", tableName,
                    "table_owner", tableOwner))
            {
                while (colGetReader.Read())
                {
                    var column = new ColumnInfo();
                    column.ColumnName = (string)colGetReader["column_name"];
                    column.DataType = GetTypeByDBType((string)colGetReader["type_name"], (int)colGetReader["length"]);

                    columns.Add(column);
                }
            }

            return columns;
        }

        static Type GetTypeByDBType(string dbTypeName, int length)
        {
            switch (dbTypeName)
            {
                case "text":
                case "ntext":
                case "varchar":
                case "nvarchar":
                    return typeof(string);
                case "int":
                case "integer":
                case "int identity":
                    return typeof(int);
                case "bigint":
                case "bigint identity":
                    return typeof(long);
                case "decimal":
                    return typeof(decimal);
                case "smallint":
                    return typeof(short);
                case "uniqueidentifier":
                    return typeof(Guid);
                case "datetime":
                    return typeof(DateTime);
                case "float":
                    return typeof(double);
                case "geography":
                    return typeof(byte[]); // Just in case, but not expected to be used (geopgraphy would require sqlGeography).
                case "char":
                    if (length == 1)
                        return typeof(char);
                    else
                        throw new IXNODEXNotImplementedException($"Type: {dbTypeName} with length: {length}.");
                case "bit":
                    return typeof(bool);
                default:
                    throw new IXNODEXNotImplementedException($"Type: {dbTypeName}.");
            }
        }

        public class ColumnInfo
        {
            public string ColumnName { get; set; }
            public Type DataType { get; set; }
        }
    }
}
