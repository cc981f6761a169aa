/*
 * Reserved template names; the exact text, including the dashes and spaces, must match.
 */
namespace IXNODEX.BalanceConnection
{
    public static class TemplateNames
    {
        public const string Number = "--- number ---";
        public const string RawData = "--- raw data ---";
    }
}
