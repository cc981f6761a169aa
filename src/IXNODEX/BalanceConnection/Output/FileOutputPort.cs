using System;
using System.IO;
using System.Linq;
using IXNODEX.BalanceConnection.Output.Properties;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Writes each package to the file its FileRollingStrategy names, appending. With
    /// FormattedOutput a parsed package is written as its pattern applied to its data; without,
    /// a raw package's bytes are written as they came. The strategy decides when a new file is
    /// taken: NewOnOpen keeps one file from the first write until the port is closed (or a package
    /// forces a reopen), NewOnReceive works the name out again for every package, and Batch fills
    /// {NR} in its pattern with the batch number, which goes up when a package forces a reopen or
    /// the day changes; it starts at the highest batch file already there, or 1.
    /// </summary>
    public class FileOutputPort : OutputPort<FileOutputPortConfiguration>, IPatternOutputPort
    {
        private const string BatchNumberVariable = "{NR}";

        public FileRollingStrategy FileRollingStrategy { get; set; }
        public bool FormattedOutput { get; set; }
        public OutputPattern SimpleOutputPattern { get; set; }

        private readonly object _fileLock = new object();
        private bool _reopenPending;
        private bool _newBatchPending;
        private FileOutputPortState _batchState;

        public FileOutputPort()
            : this(FileRollingStrategy.IXNODEXDefault, OutputPattern.IXNODEXDefault)
        {
        }

        /// <summary>
        /// Formatted output is on when a pattern is given.
        /// </summary>
        public FileOutputPort(FileRollingStrategy fileRollingStrategy, OutputPattern pattern)
        {
            FileRollingStrategy = fileRollingStrategy;
            SimpleOutputPattern = pattern;
            FormattedOutput = pattern != null;
        }

        public override string Description
        {
            get
            {
                var pattern = (FileRollingStrategy as IPatternFileRollingStrategy)?.FilePathPattern;
                return pattern.IsNullOrWhitespace() ? Resources.FileOutput : Resources.FileOutput + " - " + pattern;
            }
        }

        /// <summary>
        /// The file written to last; null before the first write.
        /// </summary>
        public string LatestFilePath { get; private set; }

        protected override Result ProcessPackageInternal(PipelinePackage package)
        {
            byte[] bytes;
            if (FormattedOutput)
            {
                if (!package.IsParsed)
                    return Result.Waiting();
                if (SimpleOutputPattern == null)
                    return Result.Error("Pattern not configured.");
                bytes = EncodingFB.GetBytes(SimpleOutputPattern.ApplyTo(package.Data));
            }
            else
            {
                if (package.IsParsed)
                    return Result.Waiting("Parsed data.");
                bytes = package.RawData?.AsArray ?? new byte[0];
            }

            lock (_fileLock)
            {
                var path = TakeFilePath();
                if (path.IsNullOrWhitespace())
                    return Result.Error(Resources.NoTargetFileDefined);

                var directory = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!directory.IsNullOrWhitespace())
                    Directory.CreateDirectory(directory);
                using (var stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    stream.Write(bytes, 0, bytes.Length);

                LatestFilePath = path;
                if (_batchState != null)
                {
                    _batchState.CurrentMeasurementCount++;
                    _batchState.LastSaveUtc = DateTime.UtcNow.Date;
                }
            }
            return Result.Success();
        }

        private string TakeFilePath()
        {
            if (FileRollingStrategy == null)
                return null;

            var isReopen = _reopenPending;
            _reopenPending = false;
            var path = FileRollingStrategy.TakeNewFilePath(isReopen);

            if (FileRollingStrategy is BatchFileRollingStrategy && path != null)
            {
                if (_batchState == null)
                {
                    _batchState = new FileOutputPortState { LastBatchFileNumber = Math.Max(1, HighestBatchNumber(path)) };
                }
                else if (_newBatchPending || _batchState.LastSaveUtc < DateTime.UtcNow.Date)
                {
                    _batchState.LastBatchFileNumber++;
                    _batchState.CurrentMeasurementCount = 0;
                }
                _newBatchPending = false;
                path = path.Replace(BatchNumberVariable, _batchState.LastBatchFileNumber.ToString());
            }
            return path;
        }

        private static int HighestBatchNumber(string pathWithNumberVariable)
        {
            int highest = 0;
            for (int n = 1; n < 1000; n++)
            {
                if (File.Exists(pathWithNumberVariable.Replace(BatchNumberVariable, n.ToString())))
                    highest = n;
            }
            return highest;
        }

        protected override void OnForcedReopen(PipelinePackage package)
        {
            base.OnForcedReopen(package);
            lock (_fileLock)
            {
                FileRollingStrategy?.Reopen();
                _newBatchPending = true;
            }
        }

        protected override Result CloseInternal()
        {
            lock (_fileLock)
            {
                _reopenPending = true;
                _newBatchPending = true;
            }
            return Result.Success();
        }

        protected override PortState CheckInternal()
        {
            if (FileRollingStrategy == null)
                return PortState.ConfigurationError(Resources.NoTargetFileDefined);
            if (FileRollingStrategy is IPatternFileRollingStrategy patternStrategy && patternStrategy.FilePathPattern.IsNullOrWhitespace())
                return PortState.ConfigurationError(Resources.NoTargetFileDefined);
            return PortState.OK();
        }

        protected override void WaitTillNonPendingInternal()
        {
            lock (_fileLock) { }
        }

        protected override void InitInternal(FileOutputPortConfiguration cfg)
        {
            FileRollingStrategy = cfg.FileRollingStrategy;
            FormattedOutput = cfg.FormattedOutput;
            SimpleOutputPattern = cfg.SimpleOutputPattern;
        }

        protected override void FillConfigurationInternal(FileOutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);
            cfg.FileRollingStrategy = FileRollingStrategy;
            cfg.FormattedOutput = FormattedOutput;
            cfg.SimpleOutputPattern = SimpleOutputPattern;
        }
    }
}
