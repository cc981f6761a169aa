/*
 * Accepts pipeline packages and reports success for each one without sending or writing anything,
 * so it never holds a package back. Its formatting flag and pattern round-trip through
 * OPCServerOutputPortConfiguration via InitInternal and FillConfigurationInternal. It also offers
 * the same file write probe as the HTTP port.
 */
using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Output port for an OPC server.
    /// </summary>
    public class OPCServerOutputPort : OutputPort<OPCServerOutputPortConfiguration>
    {
        #region Private fields

        /// <summary>
        /// The constructor sets this true only when a pattern is passed, so a port built with the
        /// parameterless constructor starts unformatted.
        /// </summary>
        private bool _formattedOutput;

        private OutputPattern _pattern;

        #endregion Private fields

        /// <summary>
        /// Gets whether output should be formatted with pattern
        /// </summary>
        /// <remarks>
        /// HINT: If FormattedOutput is false, Pattern is disabled and output file will contain the raw pipeline pacakges data as they are.
        /// </remarks>
        public bool FormattedOutput
        {
            get { return _formattedOutput; }
            set
            {
                SetProperty(ref _formattedOutput, value);
            }
        }

        /// <summary>
        /// Gets formatter for the output messages
        /// </summary>
        public OutputPattern Pattern
        {
            get { return _pattern; }
            set { SetProperty(ref _pattern, value); }
        }

        public string CurrentFilePath { get; private set; }

        /// <summary>
        /// Initializes a new instance of the OPCServerOutputPort class.
        /// </summary>
        public OPCServerOutputPort() : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OPCServerOutputPort class.
        /// </summary>
        public OPCServerOutputPort(FileRollingStrategy fileRollingStrategy, OutputPattern pattern)
        {
            FormattedOutput = pattern != null;
            Pattern = pattern;
        }

        #region IDisposable Support

        private bool _disposed = false;

        #region Protected section
        /// <summary>
        /// A repeat call returns at once through the flag; base disposal runs in finally even if
        /// local cleanup throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            try
            {
                if (disposing)
                {
                }

                _disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion Protected section

        #endregion IDisposable Support

        #region OutputPortBaseApi implementation

        public override string Description
        {
            get { return Properties.Resources.OPCServerOutputPortDescription; }
        }

        #endregion OutputPortBaseApi implementation

        #region OutputPort implementation

        protected override Result CloseInternal()
        {
            // nothing to do
            return Result.Success();
        }

        protected override IXNODEX.Com.PortState CheckInternal()
        {
            return IXNODEX.Com.PortState.OK();
        }

        /// <summary>
        /// OpenOrCreate creates the file if it is missing. Only access-denied errors become an
        /// error state; other IO exceptions reach the caller.
        /// </summary>
        public static IXNODEX.Com.PortState CheckFileState(String filePath)
        {
            try
            {
                using (var fileStr = System.IO.File.Open(filePath, 
                    System.IO.FileMode.OpenOrCreate, 
                    System.IO.FileAccess.Write, 
                    System.IO.FileShare.Read))
                {
                    return IXNODEX.Com.PortState.OK();
                }
            }
            catch (System.UnauthorizedAccessException e)
            {
                return IXNODEX.Com.PortState.Error(e, BalanceConnection.Output.Properties.Resources.CannotOpenFile, filePath);
            }
        }

        #endregion OutputPort implementation

        #region OutputPort class implementation

        protected override void WaitTillNonPendingInternal()
        {
            // nothing need
        }

        /// <summary>
        /// Every package, parsed or not, is reported as handled; nothing is read from it and
        /// nothing waits.
        /// </summary>
        protected override Result ProcessPackageInternal(PipelinePackage package)
        {
            return Result.Success();
        }

        #endregion OutputPort class implementation

        #region OutputPort class configuration

        /// <summary>
        /// Takes Pattern from the saved SimpleOutputPattern and then the flag. The pattern is
        /// applied even when the flag is false.
        /// </summary>
        protected override void InitInternal(OPCServerOutputPortConfiguration cfg)
        {
            Pattern = cfg.SimpleOutputPattern;
            FormattedOutput = cfg.FormattedOutput;
        }

        /// <summary>
        /// Base fields are filled first, then the same two values that InitInternal reads, so
        /// saving and reloading restores them.
        /// </summary>
        protected override void FillConfigurationInternal(OPCServerOutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);

            cfg.SimpleOutputPattern = Pattern;
            cfg.FormattedOutput = FormattedOutput;
        }

        #endregion OutputPort class configuration

        /// <summary>
        /// One logger shared by all instances of this port type.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(OPCServerOutputPort));
    }
}
