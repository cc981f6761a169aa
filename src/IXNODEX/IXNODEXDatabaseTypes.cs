/*
 * Lists two database engine kinds: SQL Server and SQLite.
 */
namespace IXNODEX {
    public enum IXNODEXDatabaseTypes {
        SQLServer,
        SQLite
    }
}
