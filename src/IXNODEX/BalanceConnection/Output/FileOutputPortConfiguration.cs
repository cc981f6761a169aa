/*
 * Saved settings for a file output port, serialized as XML. They hold the file rolling strategy,
 * whether output is formatted, and the pattern used when it is. Every setter goes through
 * SetProperty, as in the OPC server configuration.
 */
using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Declares configuration for the file output port
    /// </summary>
    [Serializable]
    [System.Configuration.SettingsSerializeAs(System.Configuration.SettingsSerializeAs.Xml)]
    public class FileOutputPortConfiguration : OutputConfiguration, IPatternOutputPortConfiguration
    {
        /// <summary>
        /// Null until it is set. This class applies no default and no check, and stores and returns
        /// the value as it is.
        /// </summary>
        private FileRollingStrategy _fileRollingStrategy;

        /// <summary>
        /// Defaults to false, so a new configuration describes raw, unformatted output until the
        /// flag is set, even if a pattern is stored.
        /// </summary>
        private bool _formattedOutput;
        private OutputPattern _simpleOutputPattern;

        public FileRollingStrategy FileRollingStrategy
        {
            get { return _fileRollingStrategy; }
            set { SetProperty(ref _fileRollingStrategy, value); }
        }

        /// <summary>
        /// Gets whether output should be formatted with pattern
        /// </summary>
        /// <remarks>
        /// HINT: If FormattedOutput is false, Pattern is disabled and output file will contain the raw pipeline pacakges data as they are.
        /// </remarks>
        public bool FormattedOutput
        {
            get { return _formattedOutput; }
            set { SetProperty(ref _formattedOutput, value); }
        }

        /// <summary>
        /// Gets formatter for the output messages
        /// </summary>
        public OutputPattern SimpleOutputPattern
        {
            get { return _simpleOutputPattern; }
            set { SetProperty(ref _simpleOutputPattern, value); }
        }
    }
}
