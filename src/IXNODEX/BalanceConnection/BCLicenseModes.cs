/*
 * License tiers numbered 0 to 3, where a higher value compares greater.
 */
namespace IXNODEX.BalanceConnection
{
    public enum BCLicenseModes
    {
        Demo = 0,
        Lite = 1,
        Standard = 2,
        Pro = 3,
    }
}
