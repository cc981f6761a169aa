/*
 * Turns a path pattern into the concrete log file path to write to. Subclasses supply GetFileName,
 * usually by passing their pattern through FillVariables, which fills date, time, machine and user
 * placeholders, and then through GetNextFreeFileName, which can append a running number. Callers
 * ask TakeNewFilePath for the path before writing. It reads FilePath again only when the subclass
 * says the name may change while open, when nothing was taken yet, on a reopen, or after Reopen
 * set ForceTakeNewFilePath. Otherwise it hands back LatestFilePathTaken.
 */
using System;
using System.IO;
using IXNODEX;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Implements strategies for rolling file names for device output files
    /// </summary>
    [Serializable]
    public abstract partial class FileRollingStrategy
    {
        /// <summary>
        /// Holds the last result of GetFileName as returned by FilePath; it is null until FilePath
        /// is first read.
        /// </summary>
        protected string _lastFileName;

        /// <summary>
        /// Starts at DateTime.MinValue, so the age test in FilePath exceeds one second on the first
        /// read and GetFileName always runs then.
        /// </summary>
        protected DateTime _lastFileNameCalculation = DateTime.MinValue;

        /// <summary>
        /// Constructs a file rolling strategy.
        /// </summary>
        public FileRollingStrategy()
        {
            // The base default is true, but both shown subclasses set it back to false in their
            // constructors, so they only get running numbers when a caller turns it on.
            IncrementNumber = true;
        }

        /// <summary>
        /// Gets or sets whether to add an incremental number to the filename, if not constant on purpose.
        /// </summary>
        public bool IncrementNumber { get; set; }

        /// <summary>
        /// Retrieves the file path to use - which may have changed since the last time.
        /// </summary>
        public string FilePath
        {
            get
            {
                // only call the costly GetFileName when the cache is too old.
                var age = DateTime.Now - _lastFileNameCalculation;
                // GetFileName runs only when more than one second has passed since
                // _lastFileNameCalculation; otherwise the stored _lastFileName is returned as is.
                if (age > TimeSpan.FromSeconds(1))
                    _lastFileName = GetFileName();

                return _lastFileName;
            }
        }

        /// <summary>
        /// Queries the file name to use when taking a new file path to write to.
        /// </summary>
        /// <param name="isReopen"></param>
        /// <returns></returns>
        public string TakeNewFilePath( bool isReopen)
        {
            // We calculate a new file path if the strategy allows to change it while open 
            // or no fle path has been taken so far.
            if (MayChangeWhileOpen ||
                LatestFilePathTaken.IsNullOrWhitespace() ||
                isReopen ||
                ForceTakeNewFilePath)
            {
                // Clearing the flag here makes a Reopen apply to exactly one take; later calls
                // fall back to the normal rules.
                ForceTakeNewFilePath = false; // it's been taken now.
                // The chained assignment stores the path as LatestFilePathTaken before returning
                // it, so a strategy whose name may not change while open keeps handing out this
                // value on later calls. A null from GetFileName is stored as well.
                var path = LatestFilePathTaken = FilePath;
                return path;
            }

            // In case, we don't allow to change the file name while open, we return the one that results from when we 
            // first time we checked for a new data receive.
            return LatestFilePathTaken;
        }

        /// <summary>
        /// Returns the file path with variables fill where needed.
        /// </summary>
        /// <param name="filePath">The filepath to manipulate.</param>
        /// <returns></returns>
        protected string FillVariables(string filePath)
        {
            // The clock is read once and that value is used for every placeholder, so {DATE} and
            // {TIME} cannot straddle a second or midnight boundary between replacements.
            var date = DateTime.Now;


            // Replace is ordinal and case-sensitive, so only these exact upper-case tokens are
            // filled and any other braces stay in the path; {DATE} yields year-month-day with
            // dashes.
            filePath = filePath.Replace("{DATE}", date.ToString("yyyy-MM-dd"));
            // The time uses dots instead of colons because a colon is not allowed in a Windows
            // file name.
            filePath = filePath.Replace("{TIME}", date.ToString("HH.mm.ss"));
            filePath = filePath.Replace("{YEAR}", date.ToString("yyyy"));
            filePath = filePath.Replace("{MONTH}", date.ToString("MM"));
            filePath = filePath.Replace("{DAY}", date.ToString("dd"));
            filePath = filePath.Replace("{HOUR}", date.ToString("HH"));
            filePath = filePath.Replace("{MINUTE}", date.ToString("mm"));
            filePath = filePath.Replace("{SECOND}", date.ToString("ss"));
            filePath = filePath.Replace("{COMPUTERID}", System.Environment.MachineName);

            // When Helper.IsWindowsService is true the name comes from Helper.CurrentUsername
            // instead of Environment.UserName, which in a service process is the service account.
            filePath = filePath.Replace("{USERNAME}", Helper.IsWindowsService ? Helper.CurrentUsername : System.Environment.UserName);
            
            return filePath;
        }

        /// <summary>
        /// Uses angle brackets rather than braces, so IsPattern does not count a path holding only
        /// this token as a pattern.
        /// </summary>
        const string NumberVariableString = "<NR>";

        /// <summary>
        /// returns the next file free to write to based on given filepath.
        /// </summary>
        /// <param name="filePath">filename file name with or without number variable.</param>
        /// <returns>A file path with a number that does not yet exist in the system.</returns>
        protected string GetNextFreeFileName(string filePath)
        {
            // With numbering off, the filled path is returned unchanged, even if it contains <NR>
            // or the file already exists.
            if (!IncrementNumber)
                return filePath;

            if (!filePath.Contains(NumberVariableString))
            {
                // Without an explicit <NR>, the token is placed before the extension: Logs\BC.log
                // becomes Logs\BC-<NR>.log.
                filePath = InjectNumberVariableString(filePath);
            }

            // Every number from 1 to 999 is probed and the highest existing one is kept, so gaps
            // are not reused: with only BC-2.log and BC-5.log on disk the result is BC-6.log.
            int highestNumber = -1;
            for (int n = 1; n < 1000; n++)
            {
                string substituted = filePath.Replace(NumberVariableString, n.ToString());
                if (File.Exists(substituted))
                    highestNumber = n;
            }

            // If no numbered file is found the result is 1; if BC-999.log exists the result is
            // 1000, a number the loop never checked.
            var nextNumber = highestNumber > 0 ? highestNumber + 1 : 1;
            return filePath.Replace(NumberVariableString, nextNumber.ToString());
        }

        /// <summary>
        /// Tries to create a pattern similar to the given file path by injecting the number variable into the file name.
        /// </summary>
        /// <param name="filePath">The file path to use to create the number pattern.</param>
        /// <returns></returns>
        private static string InjectNumberVariableString(string filePath)
        {
            // Rebuilds the path from the directory, the name without extension, a dash, the token
            // and the original extension, which keeps its leading dot.
            return Path.Combine(Path.GetDirectoryName(filePath) ?? string.Empty, Path.GetFileNameWithoutExtension(filePath) + "-") + NumberVariableString +
                   Path.GetExtension(filePath);
        }

        #region static

        /// <summary>
        /// Retrieves a file rolling strategy which generates a new file on connect and adds a number counter at the end of the file name in case the name is already taken.
        /// </summary>
        public static FileRollingStrategy IXNODEXDefault
        {
            get
            {
                // A new strategy object is built on every read, each with its own
                // LatestFilePathTaken. The constructor used leaves IncrementNumber false. Because
                // that strategy may change while open, the path switches to a new file whenever
                // the filled {DATE} changes.
                var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                    + Path.DirectorySeparatorChar + "BC-" + "{DATE}" + ".log";

                return new NewOnReceiveFileRollingStrategy(path);
            }
        }

        #endregion

        #region Reopen

        /// <summary>
        /// Internal flag pertaining to whether the filename which says are rolling strategy already generated (and therefore is fix)
        /// should be newly regenerated again next time.
        /// </summary>
        public bool ForceTakeNewFilePath { get; set; }

        /// <summary>
        /// The full path that was taken latest. Can also be a simple fix path on read loops.
        /// </summary>
        public string LatestFilePathTaken { get; set; }

        /// <summary>
        /// forces the port to generate a new file name the next time it writes.
        /// </summary>
        public void Reopen()
        {
            // Only sets the flag; the new name is computed on the next TakeNewFilePath call, which
            // also clears it.
            ForceTakeNewFilePath = true;
        }

        public bool IsLatestFilePathTaken(string actualFileName)
        {
            return LatestFilePathTaken.EqualsCaseInsensitive(actualFileName);
        }
        #endregion

        #region File rolling strategy API

        /// <summary>
        /// Computes the concrete path; FilePath calls it, and the shown subclasses return null when
        /// they have no pattern.
        /// </summary>
        protected abstract string GetFileName();

        /// <summary>
        /// Returns TRUE if after this is called the next call to GetFilePath() might change.
        /// </summary>
        public abstract bool MayChangeWhileOpen { get; }

        public abstract bool HasPattern { get; }

        public static bool IsPattern(string filePathPattern)
        {
            // Any path containing both '{' and '}' counts, in any order; null, or a path with only
            // <NR>, does not.
            return filePathPattern != null && filePathPattern.Contains("{") && filePathPattern.Contains("}");
        }

        public static bool IsPatternValid(string filePathPattern)
        {
            // Accepts every input, including null and empty.
            return true; // currently, no errors can happen for null or empty patterns.
        }

        public abstract bool MatchesPattern(string actualFileName);
        #endregion
    }
}
