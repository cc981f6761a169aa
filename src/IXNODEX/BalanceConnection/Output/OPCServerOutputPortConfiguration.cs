/*
 * Saved settings for the OPC server port, serialized as XML: whether output is formatted and which
 * pattern formats it. Each setter goes through SetProperty. OPCServerOutputPort reads both values
 * in InitInternal and writes them back in FillConfigurationInternal.
 */
using System;
using System.Configuration;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Declares configuration for the OPC server output port
    /// </summary>
    [Serializable]
    [SettingsSerializeAs(System.Configuration.SettingsSerializeAs.Xml)]
    public class OPCServerOutputPortConfiguration : OutputConfiguration, IPatternOutputPortConfiguration
    {
        private bool _formattedOutput;
        /// <summary>
        /// Becomes the port's Pattern on load. It is stored independently of FormattedOutput, so it
        /// survives while the flag is false.
        /// </summary>
        private OutputPattern _simpleOutputPattern;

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
