/*
 * Records who generated a license key; None (0) is the default value.
 */
namespace IXNODEX.BalanceConnection
{
    public enum LicenseKeyGeneratedBy
    {
        None = 0,
        Customer = 1,
        Admin = 2,
    }
}
