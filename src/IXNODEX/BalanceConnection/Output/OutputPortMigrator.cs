namespace IXNODEX.BalanceConnection.Output
{
    public static class OutputPortMigrator
    {
        /// <summary>
        /// Conversion from AppGlobalOutputPort to KeyPressSimOutputPort.
        /// </summary>
        public static KeyPressSimOutputPort MigrateFromAppGlobal(AppGlobalOutputPort globalPort)
        {
            var newPort = new KeyPressSimOutputPort
            {
                Mode = KeyPressSimMode.Global,
                FormattedOutput = globalPort.FormattedOutput,
                SimpleOutputPattern = globalPort.Pattern
            };

            return newPort;
        }

        /// <summary>
        /// Conversion from AppPlainOutputPort to KeyPressSimOutputPort.
        /// </summary>
        public static KeyPressSimOutputPort MigrateFromAppPlain(AppPlainOutputPort plainPort)
        {
            var newPort = new KeyPressSimOutputPort
            {
                Mode = KeyPressSimMode.Directed,
                FormattedOutput = plainPort.FormattedOutput,
                SimpleOutputPattern = plainPort.SimpleOutputPattern,
                TypingStyle = plainPort.TypingStyle,
                CurrentWindow = plainPort.CurrentWindow
            };

            if (plainPort.WindowIdentification != null)
            {
                newPort.WindowIdentification = plainPort.WindowIdentification;
            }

            return newPort;
        }
    }
}
