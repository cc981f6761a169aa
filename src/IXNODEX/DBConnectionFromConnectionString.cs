/*
 * Opens SQL Server connections from a stored connection string and turns flat argument arrays into
 * named SqlParameters on commands. The string is kept exactly as given, so a new SqlConnection can
 * be built from it whenever a reopen is needed. CreateDBConnection, CreateCommand and
 * PushParameters are the hooks overridden from DBConnectionBase.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

/// <summary>Connects to a Microsoft SQL Server using ADO.NET.</summary>

namespace IXNODEX
{
    [Serializable]
    public class DBConnectionFromConnectionString : DBConnectionBase
    {
        private string _connectionString;
        public override string ConnectionString { get { return _connectionString; } }

        public override bool CanReopen { get { return true; } }

        public DBConnectionFromConnectionString(string shownDBName, string connectionString)
            : base(shownDBName)
        {
            _connectionString = connectionString;
        }

        protected override void CreateDBConnection()
        {
            _sqlCon = new SqlConnection(_connectionString);
            if (_sqlCon == null) throw new IXNODEXException("Could not create SqlConnection. It returned null?");
        }

        protected override DbCommand CreateCommand(string q)
        {
            // A blank query still yields a command, with no text set.
            if (string.IsNullOrWhiteSpace(q)) return new SqlCommand();
            return new SqlCommand(q);
        }

        protected override void PushParameters(DbCommand cmd, object[] par)
        {
            // The array is read as name/value pairs or as name/type/value triples, and a triple
            // moves i one extra step so it lands on the next name. Example: {"id", SqlDbType.Int,
            // 5, "n", "x"} gives @id (Int, 5) at i=0 and i becomes 1, then the loop adds 2, so i=3
            // gives @n = "x".
            for (int i = 0; i < par.Length; i += 2)
            {
                SqlParameter param;
                object val;
                if (par[i + 1] is SqlDbType)
                {
                    // passed in: parname, partype, parvalue, ...
                    // used by the ORM-code...
                    val = par[i + 2];
                    param = new SqlParameter("@" + (string)par[i], val);
                    param.SqlDbType = (SqlDbType)par[i + 1];
                    i++;
                }
                else
                {
                    // passed in: parname, parvalue, ...
                    val = par[i + 1];
                    param = new SqlParameter("@" + (string)par[i], val);
                }
                // A null value is sent as DBNull.Value, because a parameter whose Value is null
                // counts as not supplied in ADO.NET.
                if (val == null)
                {
                    param.IsNullable = true;
                    param.Value = DBNull.Value;
                }
                cmd.Parameters.Add(param);
            }
        }

    }

}
