/*
 * Sorts ProductDataFieldQuality values into likely correct, likely wrong and uncertain groups, and
 * ranks them on a numeric level so that two grades can be compared. GetLevel maps each value to a
 * score from 5 to 90. IsWorse compares those scores, and GetWorse uses IsWorse to return the
 * lower-ranked value.
 */
namespace IXNODEX
{
    public static class ProductDataFieldQualityExtensions
    {
        /// <summary>
        /// Calculated counts as correct only when calculatedIsAlsoOk is true; DeemedCorrect and
        /// Verified always count.
        /// </summary>
        public static bool IsLikelyCorrect(this ProductDataFieldQuality q, bool calculatedIsAlsoOk)
        {
            return q == ProductDataFieldQuality.DeemedCorrect ||
                q == ProductDataFieldQuality.Verified ||
                (calculatedIsAlsoOk && q == ProductDataFieldQuality.Calculated);
        }

        public static bool IsLikelyWrong(this ProductDataFieldQuality q)
        {
            return q == ProductDataFieldQuality.Missing ||
                q == ProductDataFieldQuality.Incorrect ||
                q == ProductDataFieldQuality.DeemedIncorrect;
        }

        public static bool IsUncertain(this ProductDataFieldQuality q)
        {
            return q == ProductDataFieldQuality.Guess ||
                q == ProductDataFieldQuality.Questionable ||
                q == ProductDataFieldQuality.Unknown;
        }

        public static int GetLevel(this ProductDataFieldQuality q)
        {
            // Higher numbers mean better quality; Calculated (85) ranks between DeemedCorrect (80)
            // and Verified (90).
            switch (q)
            {
                case ProductDataFieldQuality.Unknown: return 50;
                case ProductDataFieldQuality.Incorrect: return 5;
                case ProductDataFieldQuality.Missing: return 10;
                case ProductDataFieldQuality.DeemedIncorrect: return 15;
                case ProductDataFieldQuality.Questionable: return 40;
                case ProductDataFieldQuality.Guess: return 60;
                case ProductDataFieldQuality.DeemedCorrect: return 80;
                case ProductDataFieldQuality.Verified: return 90;
                case ProductDataFieldQuality.Calculated: return 85;
            }
            // Any value not listed above gets 50, the same level as Unknown.
            return 50;
        }

        public static bool IsWorse(this ProductDataFieldQuality a, ProductDataFieldQuality b)
        {
            if (a == b)
                return false;

            int levA = a.GetLevel();
            int levB = b.GetLevel();
            // Equal levels give false, so neither value is worse than the other.
            return levA < levB;
        }

        public static ProductDataFieldQuality GetWorse(this ProductDataFieldQuality a, ProductDataFieldQuality b)
        {
            if (a == b)
                return a;

            // Returns the lower-ranked value; e.g. Guess (60) against Questionable (40) gives
            // Questionable, and on equal levels b is returned.
            return a.IsWorse(b) ? a : b;
        }
    }
}
