/*
 * Contract for pausing the caller for a random interval; callers pass the lower millisecond bound
 * first and the upper bound second, both as int.
 */
namespace IXNODEX.BalanceConnection
{
    public interface IRandomWaiter
    {
        /// <summary>
        /// Waits for a random duration - for the specified number of milliseconds.
        /// </summary>
        /// <param name="fromMs">The number of milliseconds   to wait for at least.</param>
        /// <param name="toMs">The number of milliseconds at most to wait for.</param>
        void WaitRandom(int fromMs, int toMs);
    }
}
