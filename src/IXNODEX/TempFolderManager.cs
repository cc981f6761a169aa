/*
 * Builds file paths inside a per-session folder below a configurable base temp folder. The session
 * key is computed once, in the static constructor, from the application start date and the user
 * name, made valid as a directory name. The shorter GetSessionFilePath overloads forward to the
 * four-argument one with a null root directory and an empty suffix. BaseTempFolder must be set
 * before any of them is called.
 */
using System.IO;

namespace IXNODEX
{
    /// <summary>
    /// Stellt einen Session-spezifischen Ordner im Temp-Folder des Users bereit.
    /// Das Session-spezifische Verzeichnis setzt sich dabei aus dem
    /// Startdatum der aktuellen Programmsession und dem Usernamen zusammen.
    /// </summary>
    public static class TempFolderManager
    {
        public static DirectoryInfo BaseTempFolder { get; set; }

        /// <summary>
        /// Session-spezifischer Suffix. Setzt sich zusammen aus dem Zeitstempel
        /// und dem Username.
        /// </summary>
        public static string SessionKey { get; private set; }

        static TempFolderManager()
        {
            TempFolderManager.SessionKey = Helper.Files.EnsureValidDirectoryName(Constants.ApplicationStartDate.ToStringSortable() + "_" + System.Environment.UserName);
        }

        public static FileInfo GetSessionFilePath(string presetFileName)
        {
            return TempFolderManager.GetSessionFilePath(presetFileName, "");
        }

        public static FileInfo GetSessionFilePath(string presetFileName, string suffix)
        {
            return TempFolderManager.GetSessionFilePath(null, presetFileName, suffix);
        }

        public static FileInfo GetSessionFilePath(string subDirectory, string presetFileName, string suffix)
        {
            return TempFolderManager.GetSessionFilePath(null, subDirectory, presetFileName, suffix);
        }

        public static FileInfo GetSessionFilePath(string rootDirectory, string subDirectory, string presetFileName, string suffix)
        {
            if (TempFolderManager.BaseTempFolder == null)
                throw new IXNODEXInconsistentDataException("TempFolderManager: Base temp folder not set.");

            // The resulting layout is BaseTempFolder, then the optional root directory, then
            // SessionKey, then the optional sub directory; null or whitespace names are skipped.
            var path = TempFolderManager.BaseTempFolder;

            if (!rootDirectory.IsNullOrWhitespace())
                path = path.CombineDirectory(rootDirectory);
            
            path = path.CombineDirectory(TempFolderManager.SessionKey);
            
            if (!subDirectory.IsNullOrWhitespace())
                path = path.CombineDirectory(subDirectory);

            // The folder is passed to EnsureFolder before the file name and suffix are combined
            // with it.
            Helper.Files.EnsureFolder(path);

            return Helper.Files.GetFilePathWithSuffix(path.Combine(presetFileName), suffix);
        }
    }
}
