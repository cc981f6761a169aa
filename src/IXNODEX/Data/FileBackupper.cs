/*
 * Copies a source file into a backup directory and caps how many files that directory holds.
 * FileRollingBackupper does the work: DoBackup first deletes the oldest files, then copies the
 * source through Helper.Files.BackupFile. The two regular variants only supply the target
 * directory through GetBackupPath. One returns a fixed DirectoryInfo. The other returns a
 * subdirectory on the preferred USB stick's root, or null when there is no stick.
 */
using System;
using System.Linq;
using System.IO;
using IXNODEX;
using log4net;

namespace IXNODEX.Data
{
    /// <summary>
    /// Backup a certain file regularily and automatically create fileRolling backup files in the given interval.
    /// </summary>
    public class RegularFileRollingBackupper : BaseRegularFileRollingBackupper
    {
        public DirectoryInfo BackupPath { get; set; }

        public RegularFileRollingBackupper(FileInfo sourceFilePath, DirectoryInfo backupPath, int maxBackups, TimeSpan backupInterval)
            : base(sourceFilePath, maxBackups, backupInterval)
        {
            BackupPath = backupPath;
        }

        public override DirectoryInfo GetBackupPath() => BackupPath;
    }

    /// <summary>
    /// Backup a certain file regularily and automatically create fileRolling backup files in the given interval.
    /// </summary>
    public class RegularUSBStickFileRollingBackupper : BaseRegularFileRollingBackupper
    {
        public string SubDirectory { get; set; }

        /// <param name="subDirectory">Subdirectory on USB Stick drive root</param>
        public RegularUSBStickFileRollingBackupper(FileInfo sourceFilePath, string subDirectory, int maxBackups, TimeSpan backupInterval)
            : base(sourceFilePath, maxBackups, backupInterval)
        {
            SubDirectory = subDirectory;
        }

        public override DirectoryInfo GetBackupPath()
        {
            var preferredUsb = Helper.Files.GetPreferredUSBStick();
            // Without a USB stick there is no target, so null is returned instead of a path.
            if (preferredUsb == null) return null;

            var backupPath = preferredUsb.RootDirectory.CombineDirectory(SubDirectory);
            return backupPath;
        }
    }

    /// <summary>
    /// Backups a file to a certain path, keeping at most MaxBackups copies.
    /// </summary>
    public class FileRollingBackupper : IFileBackupper
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(FileRollingBackupper));

        public FileInfo SourceFilePath { get; set; }
        public DirectoryInfo BackupPath { get; set; }
        public int MaxBackups { get; set; }

        public FileRollingBackupper(FileInfo sourceFilePath, DirectoryInfo backupPath, int maxBackups)
        {
            SourceFilePath = sourceFilePath;
            BackupPath = backupPath;
            MaxBackups = maxBackups;
        }

        /// <summary>
        /// Old files are deleted before the copy, so the new file is never counted or deleted. A
        /// copy failure is rethrown as IXNODEXException with the original as inner exception.
        /// </summary>
        public virtual FileInfo DoBackup()
        {
            ValidateBackupPath();

            if (BackupPath == null) throw new IXNODEXException("BackupPath not set");

            DeleteExceedingFiles();

            try
            {
                return Helper.Files.BackupFile(SourceFilePath, BackupPath);
            }
            catch (Exception ex)
            {
                throw new IXNODEXException("Backup konnte nicht erstellt werden.", ex);
            }
        }

        /// <summary>
        /// True only while BackupPath is set. It does not check that the directory exists.
        /// </summary>
        public bool CanBackup {
            get {
                ValidateBackupPath();
                return BackupPath != null;
            }
        }

        protected void ValidateBackupPath()
        {
        }

        private void DeleteExceedingFiles()
        {
            if (BackupPath == null || !BackupPath.Exists) return;

            // Every file in the directory counts, not only files made here, ordered oldest
            // creation time first.
            var files = (from x in BackupPath.GetFiles()
                         orderby x.CreationTime
                         select x).ToList();

            // One extra slot is freed for the backup about to be written. With 5 files and
            // MaxBackups 3, 5 - 3 + 1 = 3 of the oldest are deleted, leaving 2, and the copy
            // brings the count back to 3. With MaxBackups 0 or less, every file is deleted.
            var filesToDelete = files.Count - MaxBackups + 1;

            if (filesToDelete > 0)
            {
                var deleteFiles = files.Take(filesToDelete);

                foreach (var file in deleteFiles)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception ex) {
                        // A file that cannot be deleted is logged and skipped, so the directory
                        // can stay above MaxBackups.
                        _logger.Error("Backup konnte nicht gelöscht werden: " + file, ex);
                    }
                }
            }
        }
    }

}
