/*
 * The three database kinds, as returned by ICoreSessionManager.DatabaseType.
 */
namespace IXNODEX
{
	public enum IXNODEXDatabaseTypes {
		otKZMP,
		otHK,
		otMAWA,	// MAWA: workname for KZBP
	}
}
