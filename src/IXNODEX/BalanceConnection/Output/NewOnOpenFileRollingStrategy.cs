/*
 * Produces a log path from a pattern and keeps it for the whole connection. Because
 * MayChangeWhileOpen is false, TakeNewFilePath reuses the first path taken until a reopen, or
 * until Reopen forces a new one. GetFileName fills the placeholders and then runs the
 * running-number lookup, which does nothing unless IncrementNumber is switched on, because the
 * constructor turns it off.
 */
using System;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// A file rolling strategy which takes a new file path for each established connection.
    /// </summary>
    [Serializable]
    public class NewOnOpenFileRollingStrategy : FileRollingStrategy, IPatternFileRollingStrategy
    {
        public string FilePathPattern { get; set; }


        /// <summary>
        /// Constructs a rolling file name strategy which generates a new file on open without adding a number counter.
        /// </summary>
        public NewOnOpenFileRollingStrategy()
        {
            IncrementNumber = false;
        }

        /// <summary>
        /// Constructs a rolling file name strategy given the file name to use with optional placeholder variables.
        /// </summary>
        /// <param name="filePathPattern"></param>
        public NewOnOpenFileRollingStrategy(string filePathPattern)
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
            get { return false; /* the filename won't change while open */ }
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
