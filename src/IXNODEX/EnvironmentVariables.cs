namespace IXNODEX
{
    public static class EnvironmentVariables
    {
        /// <summary>
        /// Temporary folder (Linux/Mac)
        /// </summary>
        public const string TMP = "TMP";

        /// <summary>
        /// Temporary folder (Windows)
        /// </summary>
        public const string TEMP = "TEMP";

        /// <summary>
        /// Users login name (Windows)
        /// </summary>
        public const string USERNAME = "USERNAME";

        /// <summary>
        /// Users domain (Windows)
        /// </summary>
        public const string USERDOMAIN = "USERDOMAIN";

        /// <summary>
        /// Users login name (Linux/Mac)
        /// </summary>
        public const string USER = "USER";

        /// <summary>
        /// Hostname (Windows &amp; Linux)
        /// </summary>
        public const string HOSTNAME = "HOSTNAME";
    }
}
