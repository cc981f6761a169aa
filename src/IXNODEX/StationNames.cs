/*
 * Holds station name strings as compile-time constants.
 */
namespace IXNODEX{
    public static class StationNames{
        public const string Labor1 = "Labor1";
        public const string Labor1Backup = "Labor1Backup";
    }
}
