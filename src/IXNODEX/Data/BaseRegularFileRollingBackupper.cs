/*
 * Backs up a source file on a background thread through a FileRollingBackupper, sleeping
 * BackupInterval between attempts. Before each backup the abstract GetBackupPath is called to
 * refresh the target directory, and a null result is reported as an error. Each scheduled run
 * stores its outcome in LastBackupStatus and raises BackupSuccessful or ErrorOccured. Start
 * launches the thread and can be called only once, since a Thread cannot be restarted; Enabled
 * pauses or resumes the work without ending the loop.
 */
using System;
using System.Threading;
using System.IO;
using IXNODEX;
using log4net;

namespace IXNODEX.Data
{
    /// <summary>
    /// Backup a certain file regularily and automatically create fileRolling backup files in the given interval.
    /// </summary>
    public abstract class BaseRegularFileRollingBackupper
    {
        static readonly ILog _logger = LogManager.GetLogger(typeof(BaseRegularFileRollingBackupper));

        Thread _thread;

        FileRollingBackupper _backupper;

        public FileInfo SourceFilePath { get { return _backupper.SourceFilePath; } }
        public int MaxBackups { get { return _backupper.MaxBackups; } }

        public TimeSpan BackupInterval { get; set; }

        /// <summary>
        /// Refreshes the backup path first, so the answer reflects what GetBackupPath returns at
        /// the moment of the call.
        /// </summary>
        public bool CanBackup
        {
            get
            {
                ValidateBackupPath();
                return _backupper.CanBackup;
            }
        }

        public GeneralActionResult<FileInfo> LastBackupStatus { get; set; }

        public event EventHandler BackupSuccessful;
        public event ErrorEventHandler ErrorOccured;

        public bool Enabled { get; set; }

        public BaseRegularFileRollingBackupper(FileInfo sourceFilePath, int maxBackups, TimeSpan backupInterval)
        {
            // The backup path starts as null and is filled in by ValidateBackupPath before each
            // backup.
            _backupper = new FileRollingBackupper(sourceFilePath, null, maxBackups);
            BackupInterval = backupInterval;

            _thread = new Thread(ThreadMain);
            _thread.Name = "MACOSFileRollingBackupperThread";
            // Being a background thread, the endless loop does not keep the process alive on
            // shutdown.
            _thread.IsBackground = true;
        }

        public void Start()
        {
            Enabled = true;
            _thread.Start();
        }

        /// <summary>
        /// Runs on the caller's thread without a catch, so exceptions reach the caller and neither
        /// LastBackupStatus nor the events are updated.
        /// </summary>
        public void BackupNow()
        {
            ValidateBackupPath();
            _backupper.DoBackup();
        }

        void ThreadMain()
        {
            while (true)
            {
                if (Enabled) {
                    DoBackup();
                }

                // Sleeps even while disabled, so re-enabling takes effect up to one interval
                // later; BackupInterval is read again on each pass.
                Thread.Sleep(BackupInterval);
            }
        }

        void DoBackup()
        {
            ValidateBackupPath();

            // A null path from GetBackupPath means the destination is unavailable, so no backup is
            // attempted.
            if (_backupper.BackupPath == null)
            {
                var stdText = "Backup path not found (removable drive not connected?)";
                _logger.Error(stdText);
                LastBackupStatus = GeneralActionResult.ForError<FileInfo>(stdText);
                ErrorOccured?.Invoke(this, new ErrorEventArgs(new Exception(stdText)));
            }
            else
            {
                try
                {
                    var result = _backupper.DoBackup();
                    LastBackupStatus = GeneralActionResult.ForSuccess(result);
                    BackupSuccessful?.Invoke(this, new EventArgs());
                }
                catch (Exception ex)
                {
                    _logger.Error("Backup error", ex);
                    LastBackupStatus = GeneralActionResult.ForError<FileInfo>(ex.Message);
                    ErrorOccured?.Invoke(this, new ErrorEventArgs(ex));
                }
            }
        }

        protected void ValidateBackupPath()
        {
            _backupper.BackupPath = GetBackupPath();
        }

        /// <summary>
        /// Method is invoked before every backup to set the current backup path.
        /// </summary>
        public abstract DirectoryInfo GetBackupPath();
    }
}
