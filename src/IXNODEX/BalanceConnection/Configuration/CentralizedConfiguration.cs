namespace IXNODEX.BalanceConnection.Configuration
{
    /// <summary>
    /// Settings that an administrator shares from a network folder: when activated, the user
    /// configuration is read from SharePathFileLocation. Kept as XML in the registry, for the
    /// current user only or for all users.
    /// </summary>
    public class CentralizedConfiguration
    {
        public string SharePathFileLocation { get; set; }
        public bool IsActivated { get; set; }
        public bool CurrentUserOnly { get; set; }
        /// <summary>
        /// Users who are no administrators get the settings for all users and may not change them.
        /// </summary>
        public bool IsRestrictedUserAccess { get; set; }
        /// <summary>
        /// The SID of the user who stored the settings for all users.
        /// </summary>
        public string UserIDofAllUserSettings { get; set; }
    }
}
