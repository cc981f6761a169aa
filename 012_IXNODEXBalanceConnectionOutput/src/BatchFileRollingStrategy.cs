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

        public BatchFileRollingStrategy() 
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
            // Matches by containment of the pattern's file name without extension, so the literal
            // "{NR}" placeholder is part of what must appear; a null pattern makes
            // Path.GetFileNameWithoutExtension return null and Contains throw.
            return actualFileName != null && actualFileName.Contains(Path.GetFileNameWithoutExtension(FilePathPattern));
        }

        protected override string GetFileName()
        {
            string name= FillVariables(FilePathPattern);
            return name;
        }
    }
}
