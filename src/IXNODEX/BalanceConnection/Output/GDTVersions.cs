/*
 * Enumerates the GDT versions V3_0, V3_1 and V3_5 as named constants.
 */
namespace IXNODEX.BalanceConnection.Output
{
    public enum GDTVersions
    {
        V3_0,
        V3_1,
        V3_5
    }
}
