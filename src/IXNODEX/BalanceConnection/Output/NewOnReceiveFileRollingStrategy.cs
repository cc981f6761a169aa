/*
 * Produces a log path from a pattern and lets it change with every receive. Because
 * MayChangeWhileOpen is true, each TakeNewFilePath call recomputes the name, so a date placeholder
 * moves output to a new file when the date changes. Numbering is off by default, so repeated
 * receives get the same path while the filled name stays the same.
 */
using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// A file rolling strategy which takes a new file path for each receive.
    /// </summary>
    [Serializable]
    public class NewOnReceiveFileRollingStrategy : FileRollingStrategy, IPatternFileRollingStrategy
    {
        public string FilePathPattern { get; set; }

        /// <summary>
        /// Constructs a rolling file name strategy which generates a new file on receive without adding a number counter.
        /// </summary>
        public NewOnReceiveFileRollingStrategy()
        {
            IncrementNumber = false;
        }

        /// <summary>
        /// Constructs a rolling file name strategy given the file name to use with optional placeholder variables.
        /// </summary>
        /// <param name="filePathPattern"></param>
        public NewOnReceiveFileRollingStrategy(string filePathPattern)
            : this()
        {
            FilePathPattern = filePathPattern;
        }

        protected override string GetFileName()
        {
            // Without a pattern there is no file name, and the null is passed on through FilePath.
            if (FilePathPattern == null)
                return null;

            var filePath = FillVariables(FilePathPattern);
            return GetNextFreeFileName(filePath);
        }

        public override bool MayChangeWhileOpen
        {
            // Because of this, TakeNewFilePath reads FilePath on every call, and FilePath
            // recomputes when more than a second has passed since _lastFileNameCalculation.
            get { return true; /* every time we call GetFilePath, which we do after all receives, the name may change. */ }
        }

        public override bool HasPattern
        {
            get { return IsPattern(FilePathPattern); }
        }

        public override bool MatchesPattern(string actualFileName)
        {
            return DoesFileNameMatchPattern(FilePathPattern, actualFileName);
        }
    }
}
