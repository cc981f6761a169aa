/*
 * Wraps a connection the caller already created, so CreateDBConnection only checks that it is
 * present and never opens or rebuilds one, and CanReopen reports false.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace IXNODEX
{
    [Serializable]
    public abstract class DBConnectionFromExistingConnection : DBConnectionBase
    {
        public DBConnectionFromExistingConnection(string shownDBName, DbConnection sqlCon) : base(shownDBName)
        {
            _sqlCon = sqlCon;
        }

        /// <summary>
        /// Yields null when no connection was passed.
        /// </summary>
        public override string ConnectionString => _sqlCon?.ConnectionString;
        public override bool CanReopen => false;

        protected override void CreateDBConnection()
        {
            if (_sqlCon == null)
                throw new IXNODEXException("DBConnectionFromExistingConnection lost connection");
        }
    }
}
