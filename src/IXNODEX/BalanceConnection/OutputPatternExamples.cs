/*
 * Yields four sample output placeholders, for value, unit, date and time; each enumeration reruns
 * the iterator rather than reading a stored list.
 */
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection
{
    public static class OutputPatternExamples
    {
        public static IEnumerable<string> List
        {
            get
            {
                yield return "<<<value>>>";
                yield return "<<<unit>>>";
                yield return "<<<pcdate>>>";
                yield return "<<<pctime>>>";
            }
        }
    }
}
