using System;
using System.IO;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    public class BatchFileRollingStrategy : FileRollingStrategy, IPatternFileRollingStrategy
    {
        public string FilePathPattern { get; set; }
        public override bool MayChangeWhileOpen => true;
        public override bool HasPattern => true;

        public BatchFileRollingStrategy() : this(null)
        {

        }

        public BatchFileRollingStrategy(string filePathPattern=null)
        {
            // Without a pattern, the default is BatchData_{NR}.txt in the user's documents folder.
            FilePathPattern = filePathPattern ??
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BatchData_{NR}.txt");
        }

        public override bool MatchesPattern(string actualFileName)
        {
            // Matches by containment of the pattern's file name without extension, up to the
            // "{NR}" placeholder; a null pattern makes
            // Path.GetFileNameWithoutExtension return null and the lookup throw.
            string stem = Path.GetFileNameWithoutExtension(FilePathPattern);
            int nr = stem.IndexOf("{NR}", StringComparison.Ordinal);
            if (nr >= 0) stem = stem.Substring(0, nr);
            return actualFileName != null && actualFileName.Contains(stem);
        }

        protected override string GetFileName()
        {
            return FillVariables(FilePathPattern);
        }
    }
}
